/*
 * Runs the story task sequence. SetMode installs a task provider. NextTask and LoadCurrentTask
 * then swap the active task: they deactivate the old one and activate the provider's current one.
 * Saving and loading are passed straight to that provider. Tasks report back through the
 * taskUpdated delegate, which TaskBase.OnTaskUpdated invokes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.tasks.mode;
using meldenex.tasks.task;
using meldenex.ui;

namespace meldenex.tasks
{
	public class TaskControl : meldenex.serialize.ISerializable
	{
		public TaskUpdated taskUpdated;

		public TaskBase currentTask;

		public MetropolisQuests quests;

		internal ITaskProvider tasksProvider;
		internal meldenex.control.GameSparksControl gameSparks;
		internal meldenex.ui.UIGameControl uiControl;
		internal meldenex.assets.Values assets;
		
		/// <summary>
		/// Reads shared services from GameControl.game, so that game object must exist before a
		/// TaskControl is constructed.
		/// </summary>
		public TaskControl()
		{
			gameSparks = meldenex.control.GameControl.game.gameSparks;
			assets = meldenex.control.GameControl.game.values;
			uiControl = meldenex.control.GameControl.game.uiGame;

			quests = new MetropolisQuests(this);
		}

		/// <summary>
		/// Only the Story case assigns tasksProvider, and NextTask, LoadCurrentTask, Serialize and
		/// Deserialize all call into it, so a provider must be set first.
		/// </summary>
		public void SetMode(meldenex.data.MapType type)
		{
			switch (type)
			{
				case meldenex.data.MapType.Story:
					tasksProvider = new StoryMode(this);
					break;

				case meldenex.data.MapType.FreePlay:
					break;

				case meldenex.data.MapType.Unlimited:
					break;
			}
		}

		public void LogTaskStart(string name)
		{
			gameSparks.LogEvent("Task", new Dictionary<string, object>()
			{
				{"Name", name }
			});
		}


		public void NextTask()
		{
			tasksProvider.NextTask();
			LoadCurrentTask();
		}

		public void LoadCurrentTask()
		{
			try
			{
				// Errors during deactivation are logged and swallowed so that the next task still
				// loads and activates.
				if(currentTask != null)
				{
					currentTask.Deactivate();
					currentTask = null;
				}
			}
			catch(Exception ex)
			{
				Debug.LogError("Error in task deactivation.");
				Debug.LogError(ex.Message);
				Debug.LogError(ex.StackTrace);
			}

			currentTask = tasksProvider.GetCurrentTask();

			if (currentTask != null)
				currentTask.Activate();
		}

		#region Serialize
		public Dictionary<string, object> Serialize()
		{
			return tasksProvider.Serialize();
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			tasksProvider.Deserialize(data);
		}
		#endregion

		#region Delegates
		public delegate void TaskUpdated(TaskBase task);
		#endregion
	}
}

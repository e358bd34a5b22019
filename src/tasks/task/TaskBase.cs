/*
 * Base class for tasks. It holds goal and reward entries, reports done when every goal is done,
 * and notifies TaskControl through its taskUpdated delegate on completion. Subclasses override
 * Activate and Deactivate for setup and cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;

namespace meldenex.tasks.task
{
	public class TaskBase
	{
		public string title;

		public TaskType type;

		public List<TaskEntry> goals;
		public List<TaskEntry> rewards;

		protected TaskControl control;

		public TaskBase(TaskControl control)
		{
			this.control = control;

			goals = new List<TaskEntry>();
			rewards = new List<TaskEntry>();
		}


		/// <summary>
		/// True when the goal list is null or empty, or when no goal has done set to false.
		/// </summary>
		public bool done
		{
			get
			{
				if (goals != null)
					for (var i = goals.Count - 1; i >= 0; i--)
					{
						if (!goals[i].done)
							return false;
					}

				return true;
			}
		}

		public bool hasReward
		{
			get
			{
				return rewards != null && rewards.Count > 0;
			}
		}

		public virtual void Activate()
		{
		}

		public virtual void Deactivate()
		{
		}

		/// <summary>
		/// Calls Complete on every call while done holds, not only the first time.
		/// </summary>
		public virtual void CheckProgress()
		{
			if (done)
				Complete();
		}

		public virtual void Complete()
		{
			OnTaskUpdated();
		}

		public TaskEntry AddGoal(string description)
		{
			TaskEntry entry = new TaskEntry(TaskEntryType.Goal);
			entry.description = description;
			entry.done = false;

			goals.Add(entry);

			return entry;
		}

		public TaskEntry AddReward(Sprite icon, string description, TaskRewardType rewardType, long amount)
		{
			TaskEntry entry = new TaskEntry(TaskEntryType.Reward);
			entry.description = description;
			entry.icon = icon;
			entry.rewardType = rewardType;
			entry.amount = amount;

			rewards.Add(entry);

			return entry;
		}

		/// <summary>
		/// control.taskUpdated must have a handler, since it is invoked without a null check.
		/// </summary>
		public void OnTaskUpdated()
		{
			control.taskUpdated(this);
		}
	}
}

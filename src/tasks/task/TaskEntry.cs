/*
 * A goal or reward row, with a static pool of entries shared by every task.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;

namespace meldenex.tasks.task
{
	public class TaskEntry
	{
		public TaskEntryType type;

		public string description;
		public Sprite icon;
		public bool done;

		public TaskRewardType rewardType;
		public long amount;

		static List<TaskEntry> _pool = new List<TaskEntry>();

		public TaskEntry(TaskEntryType type)
		{
			this.type = type;
		}

		public static TaskEntry GetEntry(TaskEntryType type)
		{
			TaskEntry entry;
			if(_pool.Count > 0)
			{
				// A reused entry only gets a new type; its description, icon, done, rewardType and
				// amount keep their old values.
				entry = _pool[0];
				_pool.RemoveAt(0);
				entry.type = type;
			}
			else
			{
				entry = new TaskEntry(type);
			}

			return entry;
		}

		public static void StoreEntry(TaskEntry entry)
		{
			// Contains skips entries that are already pooled.
			if(!_pool.Contains(entry))
				_pool.Add(entry);
		}
	}
}

/*
 * A TaskType.Map task that stores a MapTaskType; its Complete only raises the task update.
 */
using meldenex.data;

namespace meldenex.tasks.task
{
	public class MapTask : TaskBase
	{
		public MapTaskType taskMapType;

		public MapTask(MapTaskType taskMapType, TaskControl control) : base(control)
		{
			this.taskMapType = taskMapType;
			type = TaskType.Map;
		}

		public override void Complete()
		{
			OnTaskUpdated();
		}
	}
}

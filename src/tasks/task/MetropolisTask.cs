/*
 * A TaskType.Metropolis task carrying a resource, a quantity, XP and cash rewards and its
 * Metropolis; its Complete only raises the task update.
 */
using meldenex.data;
using meldenex.industry;

namespace meldenex.tasks.task
{
	public class MetropolisTask : TaskBase
	{
		public ResourceType resourceType;
		public long quantity;
		public long xpReward;
		public double cashReward;
		public Metropolis metropolis;

		public MetropolisTask(TaskControl control) : base(control)
		{
			type = TaskType.Metropolis;
		}

		public override void Complete()
		{
			OnTaskUpdated();
		}
	}
}

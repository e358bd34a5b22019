/*
 * Completes as soon as the player confirms a time travel. Activate hooks the Time Machine confirm
 * button, the first press calls Complete, and Deactivate removes the hook.
 */
using UnityEngine;
using meldenex.data;
using meldenex.tasks.task;

namespace meldenex.tasks.quests
{

	public class TimeMachineTutorial : TaskBase
	{
		public TimeMachineTutorial(TaskControl control) : base(control)
		{
			title = "Hop on the Time Machine and use your Time Crystal to travel forward 1 hour into the future! Your production will be increased as if you've worked for 1 hour.";
			type = TaskType.Task;
		}

		public override void Activate()
		{
			control.uiControl.timeMachine.confirm.onClick.AddListener(OnTimeTravel);
		}

		public override void Deactivate()
		{
			control.uiControl.timeMachine.confirm.onClick.RemoveListener(OnTimeTravel);
		}

		private void OnTimeTravel()
		{
			Complete();
		}
	}
}

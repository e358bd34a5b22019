/*
 * Guides the player through the Tech Tree as a fixed sequence of highlight panels and texts.
 * Activate shows a start hint and waits for the button that opens the Tech Tree. From then on each
 * handler removes itself from its button and adds the next one. TapClick advances five text pages,
 * then the player must tap the Wood entry, and one more TapClick completes the task. Skip
 * completes from any step after the Tech Tree opens. Deactivate hides all six Tech_ panels and
 * removes every listener the steps can add.
 */
using TMPro;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.tasks.task;
using meldenex.ui;
using meldenex.ui.overlays;

namespace meldenex.tasks.quests
{

	public class TechTutorial : TaskBase
	{
		private const string TextString1 = "Study the Tech Tree carefully - it will show you in which order you'll need to gather, process and combine your materials.";
		private const string TextString2 = "Technologies that have been unlocked have their resource icon.";
		private const string TextString3 = "Newly unlocked technologies are indicated by a (!) icon.";
		private const string TextString4 = "To unlock a technology you need to produce all its required resources.";
		private const string TextString5 = "For example, to unlock the Carbon Factory, you will need to have a Water Extractor and a Coal Extractor.";
		private const string TextString6 = "You can also get more info about resources.";
		private const string TextString6Action = "Tap on Wood to continue";
		private const string TextString7 = "In this panel you can see how much the Wood Factory costs, the required resources to produce and the sell value of created products.";



		private UITaskOverlays overlays;
		private int ClickTimes;
		private TextMeshProUGUI overlayText;

		public TechTutorial(TaskControl control) : base(control)
		{
			title = "The Raw Wood Extractor needs upgrading!";
			type = TaskType.Tutorial;

			overlays = control.uiControl.taskOverlays;
		}

		public override void Activate()
		{
			//show info box
			overlays.Tutorial.Tech_Start.SetActive(true);
			control.LogTaskStart("TechTutorial");

			overlays.Tutorial.Tech_Start.SetActive(true);

			// The walkthrough proper starts only when the player opens the Tech Tree with this
			// button.
			control.uiControl.openTech.onClick.AddListener(OnStep0);
		}

		public override void Deactivate()
		{
			overlays.Show(TaskOverlayType.None);

			overlays.Tutorial.MapBlock.gameObject.SetActive(false);
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			overlays.Tutorial.TapClick.onClick.RemoveAllListeners();




			overlays.Tutorial.Tech_Carbon.SetActive(false);
			overlays.Tutorial.Tech_CoalWater.SetActive(false);
			overlays.Tutorial.Tech_New.SetActive(false);
			overlays.Tutorial.Tech_Start.SetActive(false);
			overlays.Tutorial.Tech_Unlocked.SetActive(false);
			overlays.Tutorial.Tech_Wood.SetActive(false);


			// Still subscribed if the task ends before the Tech Tree was ever opened. Removing it
			// when OnStep0 already did has no effect.
			control.uiControl.openTech.onClick.RemoveListener(OnStep0);

			// Only attached between OnStep5 and OnStep6. Removal is a no-op at any other step.
			overlays.Tutorial.UITech_Wood.onClick.RemoveListener(OnStep6);
			overlays.Tutorial.Skip.onClick.RemoveAllListeners();

		}

		private void OnSkip()
		{
			Complete();
		}

		private void OnStep0()
		{
			// Removed first, so opening the Tech Tree again later does not restart the
			// walkthrough.
			control.uiControl.openTech.onClick.RemoveListener(OnStep0);

			//show overlay
			overlays.Show(TaskOverlayType.Tutorial);
			overlays.Tutorial.Tech_Start.SetActive(false);


			//show descriptions
			overlays.Tutorial.Skip.gameObject.SetActive(true);
			overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
			overlays.Tutorial.SetTutorial(TextString1);
			overlays.Tutorial.MapBlock.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep1);
		}

		private void OnStep1()
		{

			// Every TapClick step drops its own handler before adding the next. Otherwise a single
			// tap would rerun all earlier pages.
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep1);
			overlays.Tutorial.Tech_Unlocked.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString2);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep2);
		}


		private void OnStep2()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep2);

			// Each page switches off the previous highlight before showing its own, so only one
			// Tech_ panel is visible at a time.
			overlays.Tutorial.Tech_Unlocked.SetActive(false);

			overlays.Tutorial.Tech_New.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString3);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep3);
		}


		private void OnStep3()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep3);

			overlays.Tutorial.Tech_New.SetActive(false);


			overlays.Tutorial.Tech_Carbon.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString4);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep4);

		}

		private void OnStep4()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep4);

			overlays.Tutorial.Tech_Carbon.SetActive(false);


			overlays.Tutorial.Tech_CoalWater.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString5);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep5);

		}

		private void OnStep5()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep5);

			// TapClick is hidden here, so this page can only be left by tapping the Wood entry
			// named in the action text.
			overlays.Tutorial.TapClick.gameObject.SetActive(false);

			overlays.Tutorial.Tech_CoalWater.SetActive(false);
			overlays.Tutorial.Tech_Wood.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString6, TextString6Action);
			// This step waits on UITech_Wood rather than TapClick. OnStep6 removes the listener
			// again.
			overlays.Tutorial.UITech_Wood.onClick.AddListener(OnStep6);
		}


		private void OnStep6()
		{
			overlays.Tutorial.UITech_Wood.onClick.RemoveListener(OnStep6);

			overlays.Tutorial.Tech_Wood.SetActive(false);

			overlays.Tutorial.SetTutorial(TextString7);
			// TapClick comes back for the final page, and its tap leads straight to Complete.
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep7);
		}

		private void OnStep7()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep7);

			Complete();
		}
	}
}

/*
 * Walks the player through a Factory at map row 2, column 0 as a chain of steps. Each handler
 * unsubscribes itself from its trigger and subscribes the next one, so only one step listens at a
 * time. Activate completes at once when that tile holds no Factory. Otherwise a tap on the tile
 * opens the tutorial overlay, TapClick pages through the texts, ten presses of the factory upgrade
 * button pass the counting step, and two more taps finish. Skip completes from any step after the
 * first, and Deactivate hides every panel and removes every listener the steps can add.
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

	public class FactoryTutorial : TaskBase
	{
		private const string TextString1 = "Factories produce based on how many resources they have stored and their level.";
		private const string TextString2 = "The production storage holds raw wood resources that are ready to be processed by the Wood Factory.";
		private const string TextString3 = "When you increase the Factory level, the required resources are also increased!";
		private const string TextString3Action = "Upgrade your Factory 10 times";
		private const string TextString4 = "The required resources have been increased. When any of your storages are full, you can upgrade their capacity.";
		private const string TextString5 = "If at any time you want to remove the Factory, use the destroy button.";

		private UITaskOverlays overlays;
		/// <summary>
		/// Upgrade presses still needed before the tutorial moves on. OnStep2 sets it to 10 and
		/// OnStep3 counts it down.
		/// </summary>
		private int ClickTimes;
		/// <summary>
		/// Label inside the upgrade highlight that shows the remaining presses. OnStep2 looks it
		/// up, so it is null until that step has run.
		/// </summary>
		private TextMeshProUGUI overlayText;

		public FactoryTutorial(TaskControl control) : base(control)
		{
			title = "The Wood Factory needs upgrading!";
			type = TaskType.Tutorial;

			overlays = control.uiControl.taskOverlays;
		}

		public override void Activate()
		{

			// The tutorial needs a Factory on this tile. With no building, or any other building
			// type, it ends here before any listener is added.
			if (!GameControl.game.map.GetTile(2, 0).hasBuilding || GameControl.game.map.GetTile(2, 0).building.type != BuildingType.Factory)
			{
				Complete();
				return;
			}

			// Nothing else happens until the player taps a tile. OnStep0 filters those taps down
			// to the Factory tile.
			GameControl.game.touchCamera.tileSelected += OnStep0;
			overlays.Tutorial.Tutorial_FactoryStart.SetActive(true);
			control.LogTaskStart("FactoryTutorial1");
		}

		public override void Deactivate()
		{
			overlays.Show(TaskOverlayType.None);
			overlays.Tutorial.MapBlock.gameObject.SetActive(false);
			overlays.Tutorial.TapClick.gameObject.SetActive(false);
			// Clears whichever TapClick step handler is still attached, so Deactivate works no
			// matter which step the task ends at.
			overlays.Tutorial.TapClick.onClick.RemoveAllListeners();
			overlays.Tutorial.Tutorial_FactoryCraftStorage.SetActive(false);
			overlays.Tutorial.Tutorial_FactoryDestroy.SetActive(false);
			overlays.Tutorial.Tutorial_FactoryStart.SetActive(false);
			overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(false);
			GameControl.game.touchCamera.tileSelected -= OnStep0;
			// Removing a listener that was never added has no effect, so this line is harmless
			// when the task ends before OnStep2.
			control.uiControl.controls.factory.buttonUpdate.onClick.RemoveListener(OnStep3);
			overlays.Tutorial.Skip.onClick.RemoveAllListeners();
		}

		private void OnSkip()
		{
			Complete();
		}

		private void OnStep0(Tile tile)
		{
			// Taps on any other tile are ignored, and the handler stays subscribed until the
			// Factory tile is picked.
			if (tile.coords.row != 2 || tile.coords.col != 0)
			{
				return;
			}

			// Unsubscribed first, so later taps on the Factory tile do not restart the tutorial.
			GameControl.game.touchCamera.tileSelected -= OnStep0;

			overlays.Show(TaskOverlayType.Tutorial);
			overlays.Tutorial.Tutorial_FactoryStart.SetActive(false);

			overlays.Tutorial.Skip.gameObject.SetActive(true);
			overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
			overlays.Tutorial.SetTutorial(TextString1);
			overlays.Tutorial.MapBlock.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep1);
		}

		private void OnStep1()
		{

			// Each TapClick step removes its own handler before adding the next. Otherwise one tap
			// would also run the earlier steps again.
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep1);
			overlays.Tutorial.Tutorial_FactoryCraftStorage.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString2);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep2);
		}

		private void OnStep2()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep2);
			// TapClick is hidden during the counting step, so the only way forward is the real
			// factory upgrade button.
			overlays.Tutorial.TapClick.gameObject.SetActive(false);
			overlays.Tutorial.Tutorial_FactoryCraftStorage.SetActive(false);
			overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString3, TextString3Action);
			overlayText = overlays.Tutorial.Tutorial_ExtractorUpgrade.GetComponentInChildren<TextMeshProUGUI>();
			overlayText.text = "10";
			ClickTimes = 10;
			control.uiControl.controls.factory.buttonUpdate.onClick.AddListener(OnStep3);
		}

		private void OnStep3()
		{
			// Pre-decrement: from 10, the first press leaves 9 and shows "9". The tenth press
			// reaches 0 and falls through to the next step.
			if (--ClickTimes > 0)
			{
				overlayText.text = ClickTimes.ToString();
				return;
			}
			// Unhooked once the count reaches zero, so further upgrades no longer touch the
			// tutorial.
			control.uiControl.controls.factory.buttonUpdate.onClick.RemoveListener(OnStep3);
			overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(false);
			overlays.Tutorial.Tutorial_FactoryCraftStorage.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString4);
			// TapClick was hidden in OnStep2 and comes back here for the remaining text pages.
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep4);

		}

		private void OnStep4()
		{
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep4);
			overlays.Tutorial.Tutorial_FactoryCraftStorage.SetActive(false);
			overlays.Tutorial.Tutorial_FactoryDestroy.SetActive(true);
			overlays.Tutorial.SetTutorial(TextString5);
			overlays.Tutorial.TapClick.gameObject.SetActive(true);
			overlays.Tutorial.TapClick.onClick.AddListener(OnStep5);
		}

		private void OnStep5()
		{
			overlays.Tutorial.Tutorial_FactoryDestroy.SetActive(false);
			overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep5);
			Complete();
		}
	}
}

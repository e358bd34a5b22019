/*
 * Runs the extractor tutorial as a chain of event handlers tied to the building on tile (2, -1),
 * and completes at once when that tile has no building. Selecting the tile opens the overlay, and
 * taps on TapClick advance the text steps. Two counted steps each need ten presses, first of the
 * extractor's upgrade button and then of its produce button. ClickTimes and overlayText are shared
 * by those two steps, and each step removes its own listener before attaching the next. Skip or
 * the last tap calls Complete, and Deactivate clears every panel and listener.
 */
using TMPro;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.tasks.task;
using meldenex.ui;
using meldenex.ui.overlays;
using meldenex.ui.panels;

namespace meldenex.tasks.quests
{
    public class ExtractorTutorial : TaskBase
    {
        const string TextString1 = "Extractors level affects how many resources can be extracted per second.";
        const string TextString2 = "This Slider controls if the produced resources are going to be sold or stored. " +
            "You can also turn the building off!";
        const string TextString3 = "You can upgrade the level to extract more resources each second.";
        const string TextString3Action = "Upgrade your extractor 10 times";
        const string TextString4 = "If you need to give a temporary boost you can tap the Boost Button repeatedly. " +
            "Each tap makes the extractor produce extra resources.";
        const string TextString4Action = "Boost extractor 10 times";
        const string TextString5 = "You can also Upgrade the storage to store more resources.";
        const string TextString6 = "Finally, if you want to purchase multiple upgrades, use the purchase multiplier toggles.";

        UITaskOverlays overlays;

        /// <summary>
        /// Presses still needed in the current counted step; set to 10 as each counted step begins.
        /// </summary>
        int ClickTimes = 0;

        /// <summary>
        /// Label inside the current counted panel, looked up again at the start of each counted
        /// step.
        /// </summary>
        TextMeshProUGUI overlayText;

        public ExtractorTutorial(TaskControl control) : base(control)
        {
            title = "The Raw Wood Extractor needs upgrading!";
            
            type = TaskType.Tutorial;
            overlays = control.uiControl.taskOverlays;
            
        }

        public override void Activate()
        {
            // Without a building on (2, -1), the tutorial ends before any listener is attached.
            if (!GameControl.game.map.GetTile(2, -1).hasBuilding){
                Complete();
                return;
            }

            // Waits for the player to pick the extractor tile while the start panel points to it.
            GameControl.game.touchCamera.tileSelected += OnStep0;
            overlays.Tutorial.Tutorial_ExtractorStart.SetActive(true);
            control.LogTaskStart("ExtractorTutorial1");
        }

        public override void Deactivate()
        {
            // Hides every extractor panel and removes all TapClick and Skip listeners added at
            // runtime. The upgrade and produce buttons belong to the extractor panel, so only this
            // tutorial's handlers are taken off them.
            overlays.Show(TaskOverlayType.None);
            overlays.Tutorial.MapBlock.gameObject.SetActive(false);
            overlays.Tutorial.TapClick.gameObject.SetActive(false);
            overlays.Tutorial.TapClick.onClick.RemoveAllListeners();

            overlays.Tutorial.Tutorial_ExtractorStart.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorLevel.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorSlider.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorBoost.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorStorage.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorMultiplier.SetActive(false);
            GameControl.game.touchCamera.tileSelected -= OnStep0;
            control.uiControl.controls.extractor.buttonUpdate.onClick.RemoveListener(OnStep3);
            control.uiControl.controls.extractor.buttonProduce.onClick.RemoveListener(OnStep4);
            overlays.Tutorial.Skip.onClick.RemoveAllListeners();
        }

        void OnSkip()
        {
            Complete();
        }

        void OnStep0(Tile tile)
        {
            // Other tiles are ignored and keep the subscription.
            if (tile.coords.row != 2 || tile.coords.col != -1)
                return;

            // Unsubscribes first, so further selections cannot restart the steps.
            GameControl.game.touchCamera.tileSelected -= OnStep0;
            overlays.Show(TaskOverlayType.Tutorial);            
            overlays.Tutorial.Tutorial_ExtractorStart.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorLevel.SetActive(true);
            overlays.Tutorial.Skip.gameObject.SetActive(true);
            overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
            overlays.Tutorial.SetTutorial(TextString1);
            overlays.Tutorial.MapBlock.gameObject.SetActive(true);
            overlays.Tutorial.TapClick.gameObject.SetActive(true);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep1);
        }

        void OnStep1()
        {
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep1);

            overlays.Tutorial.Tutorial_ExtractorLevel.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorSlider.SetActive(true);

            overlays.Tutorial.SetTutorial(TextString2);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep2);
        }
    
        void OnStep2()
        {
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep2);
            // TapClick is hidden because progress now comes from the upgrade button.
            overlays.Tutorial.TapClick.gameObject.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorSlider.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(true);

            overlays.Tutorial.SetTutorial(TextString3, TextString3Action);
            // GetComponentInChildren returns the first text component under the panel, and that
            // label shows the count.
            overlayText = overlays.Tutorial.Tutorial_ExtractorUpgrade.GetComponentInChildren<TextMeshProUGUI>();
            overlayText.text = "10"; 
            ClickTimes = 10;

            control.uiControl.controls.extractor.buttonUpdate.onClick.AddListener(OnStep3);
        }

        void OnStep3()
        {
            // Pre-decrement: starting from 10, the first press shows 9 and the tenth reaches 0 and
            // moves on. Exactly ten presses are needed, with 10 shown before any.
            if ( --ClickTimes > 0)
            {
                overlayText.text = ClickTimes.ToString();
            }
            else
            {
                control.uiControl.controls.extractor.buttonUpdate.onClick.RemoveListener(OnStep3);

                overlays.Tutorial.Tutorial_ExtractorUpgrade.SetActive(false);
                overlays.Tutorial.Tutorial_ExtractorBoost.SetActive(true);

                overlays.Tutorial.SetTutorial(TextString4, TextString4Action);
                // The counter and label are reset for the produce button step, which counts the
                // same way.
                overlayText = overlays.Tutorial.Tutorial_ExtractorBoost.GetComponentInChildren<TextMeshProUGUI>();
                overlayText.text = "10";
                ClickTimes = 10;

                control.uiControl.controls.extractor.buttonProduce.onClick.AddListener(OnStep4);
            }
        }

        void OnStep4()
        {
            // Same countdown as OnStep3, now for produce presses.
            if (--ClickTimes > 0)
            {
                overlayText.text = ClickTimes.ToString();
            }
            else
            {
                control.uiControl.controls.extractor.buttonProduce.onClick.RemoveListener(OnStep4);

                overlays.Tutorial.Tutorial_ExtractorBoost.SetActive(false);
                overlays.Tutorial.Tutorial_ExtractorStorage.SetActive(true);

                overlays.Tutorial.SetTutorial(TextString5);
                // TapClick comes back because the remaining steps advance by tap.
                overlays.Tutorial.TapClick.gameObject.SetActive(true);
                overlays.Tutorial.TapClick.onClick.AddListener(OnStep5);
            }
        }

        void OnStep5()
        {
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep5);

            overlays.Tutorial.Tutorial_ExtractorStorage.SetActive(false);
            overlays.Tutorial.Tutorial_ExtractorMultiplier.SetActive(true);

            overlays.Tutorial.SetTutorial(TextString6);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep6);
        }

        void OnStep6()
        {
            overlays.Tutorial.Tutorial_ExtractorMultiplier.SetActive(false);
            // Removes its own listener and hides the last panel before completing.
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep6);

            Complete();
        }
    }
}

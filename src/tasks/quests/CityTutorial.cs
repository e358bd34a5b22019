/*
 * Runs the city tutorial as a chain of event handlers. Activate gives the first city a wood
 * request and waits for a tile selection, and selecting tile (0, 0) opens the tutorial overlay.
 * From then on, each handler removes its own listener, swaps the highlighted panel and text, and
 * attaches the next handler. Steps advance by taps on TapClick, except step 3, which waits for the
 * city info button. The last tap or Skip calls Complete, and Deactivate clears every listener and
 * panel whatever step was reached.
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
    public class CityTutorial : TaskBase
    {        
        const string  TextString1 = "Welcome to our City! Life here can be very eventful, " +
            "so we will be needing your help!";
        const string TextString2 = "We will request resources and in exchange we will " +
            "reward you with Coins and city XP.";
        const string  TextString3 = "When you have enough XP you can upgrade the City, which " +
            "in turn will boost the whole Area!";
        const string TextString3Action = "Tap on City Info";
        const string TextString4 = "Also when you complete a City request, the Friendship " +
            "level increases, unlocking new resources in the Area.";
        const string TextString5 = "This is the total coin boost of the current Area. " +
            "Upgrade the City or use TechPoints to increase your earnings.";

        /// <summary>
        /// Taken from the task control's UI at construction and used by every step.
        /// </summary>
        UITaskOverlays overlays;

        public CityTutorial(TaskControl control) : base(control)
        {
            title = "Cities can help you earn Coins faster. Select the City to continue!";
            type = TaskType.Tutorial;
            overlays = control.uiControl.taskOverlays;
        }

        public override void Activate()
        {
            control.LogTaskStart("City");
            overlays.Tutorial.CityTutorial_Select.SetActive(true);
            // Area (0, 0) gets a request for 100 wood, and the map is refreshed so the request
            // shows before the player selects the city.
            GameControl.game.map.GetArea(0, 0).metropolis.SetTask(true, ResourceType.Wood, 100);
            GameControl.game.RefreshMap();
            // Stays subscribed until the right tile is picked; Deactivate also removes it.
            GameControl.game.touchCamera.tileSelected += OnStep1;
        }

        public override void Deactivate()
        {
            // Restores Buddy and hides Rubby, undoing the swap that OnStep1 makes.
            overlays.Tutorial.Buddy.gameObject.SetActive(true);
            overlays.Tutorial.Rubby.gameObject.SetActive(false);
            overlays.Show(TaskOverlayType.None);
            // RemoveAllListeners clears the tap and skip handlers added at runtime, including
            // OnStep6, which never removes itself.
            overlays.Tutorial.TapClick.onClick.RemoveAllListeners();
            overlays.Tutorial.Skip.onClick.RemoveAllListeners();
            // The city info button belongs to the game UI, so only OnStep4 is taken off it and its
            // other listeners stay.
            GameControl.game.uiGame.controls.metropolis.cityInfo.onClick.RemoveListener(OnStep4);
            GameControl.game.touchCamera.tileSelected -= OnStep1;
            overlays.Tutorial.TapClick.gameObject.SetActive(false); 
            overlays.Tutorial.CityTutorial_Request.SetActive(false);
            overlays.Tutorial.CityTutorial_Select.SetActive(false);
            overlays.Tutorial.CityTutorial_CityInfo.SetActive(false);
            overlays.Tutorial.CityTutorial_Friendship.SetActive(false);
            overlays.Tutorial.CityTutorial_Boost.SetActive(false);
            overlays.Tutorial.MapBlock.gameObject.SetActive(false);

        }

        void OnSkip()
        {
            Complete();
        }

        void OnStep1(Tile tile)
        {
            // Selections of any other tile are ignored and keep the subscription.
            if (tile.coords.row != 0 || tile.coords.col != 0)
                return;

            overlays.Show(TaskOverlayType.Tutorial);
            GameControl.game.touchCamera.MoveCameraTo(new Vector3(0,0));
            overlays.Tutorial.Skip.gameObject.SetActive(true);
            overlays.Tutorial.Skip.onClick.AddListener(OnSkip);
            overlays.Tutorial.MapBlock.gameObject.SetActive(true);
            // Unsubscribing here stops later tile selections from restarting the tutorial.
            GameControl.game.touchCamera.tileSelected -= OnStep1;
            overlays.Tutorial.Buddy.gameObject.SetActive(false);
            overlays.Tutorial.Rubby.gameObject.SetActive(true);
            overlays.Tutorial.SetTutorial(TextString1);
            overlays.Tutorial.CityTutorial_Select.SetActive(false);
            // TapClick drives steps 2, 3, 5 and 6, and its listener is swapped on each of them.
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep2);
            overlays.Tutorial.TapClick.gameObject.SetActive(true);
        }

        void OnStep2()
        {
            // Each tap handler removes itself before adding the next, so one tap runs only one
            // step.
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep2);
            overlays.Tutorial.SetTutorial(TextString2);
            overlays.Tutorial.CityTutorial_Request.SetActive(true);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep3);
        }

        void OnStep3()
        {
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep3);
            // TapClick is hidden, so pressing city info is the only way to go on.
            overlays.Tutorial.TapClick.gameObject.SetActive(false);
            overlays.Tutorial.CityTutorial_Request.SetActive(false);
            overlays.Tutorial.CityTutorial_CityInfo.SetActive(true);
            overlays.Tutorial.SetTutorial(TextString3, TextString3Action);
            GameControl.game.uiGame.controls.metropolis.cityInfo.onClick.AddListener(OnStep4);
        }

        void OnStep4()
        {
            GameControl.game.uiGame.controls.metropolis.cityInfo.onClick.RemoveListener(OnStep4);
            overlays.Tutorial.CityTutorial_CityInfo.SetActive(false);
            overlays.Tutorial.CityTutorial_Friendship.SetActive(true);
            overlays.Tutorial.SetTutorial(TextString4);
            // TapClick returns for the last two text steps.
            overlays.Tutorial.TapClick.gameObject.SetActive(true);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep5);
        }

        void OnStep5()
        {
            overlays.Tutorial.TapClick.onClick.RemoveListener(OnStep5);
            overlays.Tutorial.CityTutorial_Friendship.SetActive(false);
            overlays.Tutorial.CityTutorial_Boost.SetActive(true);
            overlays.Tutorial.SetTutorial(TextString5);
            overlays.Tutorial.TapClick.onClick.AddListener(OnStep6);
        }

        /// <summary>
        /// Reached on the final tap; Skip also calls Complete from step 1 onward.
        /// </summary>
        void OnStep6()
        {
            Complete();

        }
    }
}

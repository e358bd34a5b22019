/*
 * Holds the tutorial overlay: the bubble, images, tap and skip buttons, and public references to
 * the objects for each tutorial step. The two SetTutorial overloads fill the bubble. A call with
 * an action shows that action text, while a call without one shows the fixed tap prompt instead.
 * After either call, exactly one of the two action labels is visible.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.ui.panels;
using meldenex.utils;

namespace meldenex.ui.overlays
{
	public class UITutorial : MonoBehaviour
	{
		public Image Buddy;

		public Image Rubby;

		public Image Bubble;

		public TextMeshProUGUI TutorialText;

		public TextMeshProUGUI DefaultActionText;

		public TextMeshProUGUI ActionText;

		public Button TapClick;

		public Button MapBlock;

		public Button Skip;

		public GameObject Tutorial_SelectTileExtractor;

		public GameObject Tutorial_SelectExtractor;

		public GameObject Tutorial_SelectTileFactory;

		public GameObject Tutorial_SelectFactory;

		public GameObject Tutorial_SelectFactoryType;

		public GameObject Tutorial_Help;

		public GameObject Tutorial_ExtractorStart;

		public GameObject Tutorial_ExtractorLevel;

		public GameObject Tutorial_ExtractorSlider;

		public GameObject Tutorial_ExtractorUpgrade;

		public GameObject Tutorial_ExtractorBoost;

		public GameObject Tutorial_ExtractorStorage;

		public GameObject Tutorial_ExtractorMultiplier;

		public GameObject TrainTutorial_Start;

		public GameObject TrainTutorial_Station1TileSelect;

		public GameObject TrainTutorial_Station2TileSelect;

		public GameObject TrainTutorial_TracksTileSelect;

		public GameObject TrainTutorial_CreateStation;

		public GameObject TrainTutorial_Tracks;

		public GameObject TrainTutorial_CreateTrain;

		public GameObject CityTutorial_Request;

		public GameObject CityTutorial_Select;

		public GameObject CityTutorial_CityInfo;

		public GameObject CityTutorial_Friendship;

		public GameObject CityTutorial_Boost;

		public GameObject Tutorial_FactoryStart;

		public GameObject Tutorial_FactoryCraftStorage;

		public GameObject Tutorial_FactoryDestroy;

		public GameObject Tech_Start;

		public GameObject Tech_Unlocked;

		public GameObject Tech_New;

		public GameObject Tech_Carbon;

		public GameObject Tech_CoalWater;

		public GameObject Tech_Wood;

		public Button UITech_Wood;

		/// <summary>
		/// This prompt is shown by the single-argument SetTutorial.
		/// </summary>
		private const string TextTap = "TAP TO CONTINUE";

		/// <summary>
		/// Used when a step names its own action; the custom label replaces the default prompt.
		/// </summary>
		public void SetTutorial(string message, string action)
		{
			this.TutorialText.text = message;
			this.ActionText.text = action;
			this.ActionText.gameObject.SetActive(true);
			this.DefaultActionText.gameObject.SetActive(false);
		}

        /// <summary>
        /// Used when no action is given. The default label's text is rewritten to the tap prompt on
        /// every call, and the custom action label is hidden; its old text stays but is not shown.
        /// </summary>
        public void SetTutorial(string message)
        {
            this.TutorialText.text = message;
            this.DefaultActionText.text = TextTap;
            this.ActionText.gameObject.SetActive(false);
            this.DefaultActionText.gameObject.SetActive(true);
        }
	}
}

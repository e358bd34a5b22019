/*
 * Shows an area unlock offer. Setup binds an UnlockBuilding with a fixed one-key cost and the City
 * Area name, and either the unlock button or the NotEnough object is shown depending on the map's
 * key count. Pressing unlock checks the keys again before asking the game to unlock the area.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui
{
    public class UIUnlock : MonoBehaviour
    {
        public TextMeshProUGUI keyNum;
        public TextMeshProUGUI areaName;
        public Button unlock;
        public GameObject NotEnough;

        const string LaunchArea = "Rocket Launch Area";
        const string CityArea = "City Area";

        private int requiredKeys;
        industry.UnlockBuilding building;

        void Awake()
        {
            unlock.onClick.AddListener(OnUnlock);
        }

        void OnUnlock()
        {
            // Keys may have changed since Setup, so a shortfall only refreshes the buttons.
            if (GameControl.game.map.keys < requiredKeys)
            {
                // not enough button
                UpdateButtons();
                return;
            }

            GameControl.game.UnlockArea(building);
            // Dropping the reference means the panel needs a new Setup before another unlock.
            building = null;
        }
      
        public void Setup(industry.UnlockBuilding unlockBuilding)
        {   
            building = unlockBuilding;
            areaName.text = CityArea;
            keyNum.text = "x1";
            requiredKeys = 1;

            UpdateButtons();
        }

        void UpdateButtons()
        {
            if (GameControl.game.map.keys >= requiredKeys)
            {
                unlock.gameObject.SetActive(true);
                NotEnough.gameObject.SetActive(false);
            }
            else
            {
                unlock.gameObject.SetActive(false);
                NotEnough.gameObject.SetActive(true);
            }
        }
    }
}

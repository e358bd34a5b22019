/*
 * Lets the player spend crystals to skip time. The slider chooses how many crystals to spend, each
 * worth 3600 seconds of time travel. On every slider change, UpdateCrystalsCost redraws the cost
 * and digit labels and gates the confirm button. OnTravel applies the jump to the game and to
 * building timers, while the buy button opens the booster shop instead.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.panels
{
    public class UITimeMachine : UIWindow
    {
        public Slider timeAmount;

        public TextMeshProUGUI crystals;
        public TextMeshProUGUI time;
        public TextMeshProUGUI time2;
        public TextMeshProUGUI warning;

        public Button confirm;
        public Button buy;
        public Button close;

        private void Start()
        {
            timeAmount.onValueChanged.AddListener(OnChangeTime);
            confirm.onClick.AddListener(OnTravel);
            buy.onClick.AddListener(OnBuy);

            close.onClick.AddListener(() =>
            {
                CloseWindow();
            });
        }

        private void OnBuy()
        {
            GameControl.game.uiGame.OpenStore(ShopPage.Boosters);
            CloseWindow();
        }

        private void OnTravel()
        {
            // Nothing is logged or spent for a zero selection.
            if (timeAmount.value == 0)
            {
                 return;
            }

            GameControl.game.gameSparks.LogEvent("TimeTravel", new Dictionary<string, object>() { { "Crystals Used", timeAmount.value } });
            GameControl.game.gameData.ReduceCrystals((int)timeAmount.value);
            // Both calls get the same seconds: 5 crystals give 5 × 3600 = 18000 seconds.
            GameControl.game.TimeTravel((int)(3600 * timeAmount.value));
            GameControl.game.ReduceTimeBuildings((int)(3600 * timeAmount.value));

            CloseWindow();
        }

        private void OnChangeTime(float value)
        {
            UpdateCrystalsCost();
        }

        public void Open()
        {
            OpenWindow();
            // Every visit starts at zero crystals.
            timeAmount.value = 0;
            gameObject.SetActive(true);
            UpdateCrystalsCost();
        }

        void UpdateCrystalsCost()
        {
            crystals.text = timeAmount.value + "/" + GameControl.game.gameData.crystals;
            // time holds the ones digit and time2 the tens digit: a value of 23 shows "3" and "2".
            time.text = (timeAmount.value % 10).ToString();
            time2.text = Mathf.FloorToInt(timeAmount.value / 10).ToString();

            // Confirm is blocked when there are no crystals or the selection is above the balance;
            // the warning appears only in the no-crystals case.
            if (GameControl.game.gameData.crystals == 0 || timeAmount.value > GameControl.game.gameData.crystals)
            {
                confirm.interactable = false;
                warning.gameObject.SetActive(GameControl.game.gameData.crystals == 0);
            }
            else
            {
                confirm.interactable = true;
                warning.gameObject.SetActive(false);
            }
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
        }
    }
}

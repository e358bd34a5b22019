/*
 * Shows the daily reward calendar as a window. ShowDailyReward fills eight slots from their
 * position in the hierarchy, marking earlier days as collected and showing a gold bonus on today's
 * slot when that day gives gold. Collect reports the claim through the gameSparks component before
 * closing.
 */
using System.Collections.Generic;
using meldenex.control;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
    public class UIDailyReward : UIWindow
    {
        public Sprite RewardGold;
        public Sprite RewardCrystal;
        public Sprite RewardCola;

        public Button Close;
        public Button Collect;
        public UIDailyRewardSlot currentReward;
        [SerializeField]
        public List<UIDailyRewardSlot> rewards;

        public UIDailyReward()
        {
        }

        public void Awake()
        {
            Close.onClick.AddListener(CloseWindow);
            Collect.onClick.AddListener(OnCollect);
        }

        private void OnCollect()
        {
            // Reports the claim first, then closes, so the report happens even though the window
            // disappears right away.
            GameControl.game.gameSparks.CheckDailyReward(true);
            CloseWindow();
        }

        public void ShowDailyReward(int daysInARow)
        {
   
            OpenWindow();
            gameObject.SetActive(true);
            // Moves the current-day marker to the day's position among its siblings; this can
            // shift the sibling indices that the loop below reads.
            currentReward.transform.SetSiblingIndex(daysInARow);

            // The bonus is a fixed fraction of this session's cash, e.g. a session cash of 1000
            // gives 123.
            string goldBonus = Formater.FormatNumber(GameControl.game.map.cashSession * 0.123f, true);

            string display;
            Sprite icon;
            bool showAmount;
            UIDailyRewardSlot itemReward;
            // Expects rewards to hold at least eight slots; what each slot shows depends on its
            // sibling index, not its place in the list.
            for (int i = 0; i < 8; i += 1)
            {

                itemReward = rewards[i];

                int index = itemReward.transform.GetSiblingIndex();

                // Index 2 shows one crystal, index 5 two crystals and index 7 a cola amount; all
                // other indices are gold days.
                if (index == 2 || index == 5)
                {
                    icon = RewardCrystal;
                    display = index == 2 ? "x 1" : "x 2";
                    showAmount = false;
                } else
                if (index ==7)
                {
                    icon = RewardCola;
                    display = "10";
                    showAmount = false;

                }
                else
                {
                    icon = RewardGold;
                    display = "Bonus!";
                    showAmount = true;
                }

                string day = (index + 1).ToString();
                
                // With daysInARow 3, indices 0 to 2 read "Collected!", a gold slot at index 3
                // shows the computed bonus, and later slots show their default text.
                if (index < daysInARow)
                {
                    itemReward.Setup(icon, day, "Collected!");
                }
                else if (index == daysInARow && showAmount != false)
                {
                    itemReward.Setup(icon, day, goldBonus);
                }
                else
                {
                    itemReward.Setup(icon, day, display);
                }

            }

        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
        }
    }
}

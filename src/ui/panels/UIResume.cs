/*
 * Shows the welcome-back window with time away and offline earnings. Open formats both labels,
 * stores the amount, and enables the ad button only when something was earned and an ad is ready.
 * DoubleAmount then shows twice the stored amount, and CloseWindow hides the window.
 */
using DG.Tweening;
using GameSparks.Core;
using TMPro;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.utils;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIResume : UIWindow
    {
        public Button watchAd;
        public Button close;

        public TextMeshProUGUI TimeLabel;
        public TextMeshProUGUI EarningLabel;

        public double amount;

        public UIResume()
        {
        }

        /// <summary>
        /// Listeners are added in Start rather than Awake, so they exist only after the object's
        /// first frame.
        /// </summary>
        void Start()
        {
            close.onClick.AddListener(CloseWindow);
            watchAd.onClick.AddListener(OnDouble);
        }

        private void OnDouble()
        {
            if (AndroidAdsControl.ads.AdAvailable)
            {
                AndroidAdsControl.ads.ShowAd(AdRewardType.ResumePlay);
            }

            // Disabled after any press, whether or not an ad played, so it can be used once per
            // opening.
            watchAd.interactable = false;
        }

        public void Open(double seconds, double amount)
        {
            OpenWindow();

            // Whole minutes, at least two digits: 185 seconds gives "03", and 3725 seconds gives
            // "62".
            TimeLabel.text = "You were away for " + Mathf.Floor((float)seconds/60).ToString("00")+" minutes";
            EarningLabel.text = Formater.FormatNumber(amount);

            this.amount = amount;
            watchAd.interactable = amount > 0 && AndroidAdsControl.ads.AdAvailable;

            GameControl.game.PlayFantastic();

            gameObject.SetActive(true);
        }

        public void DoubleAmount()
        {
            // Reads the amount stored by Open without changing it, so repeated calls keep showing
            // twice the original.
            EarningLabel.text = Formater.FormatNumber(amount*2);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
            
        }
    }
}

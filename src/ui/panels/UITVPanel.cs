/*
 * Shows the TV boost panel. Open activates it and starts the boost view, TickUpdate keeps the
 * remaining boost time on screen, and CheckLabels picks the label to show and decides whether the
 * ad button works. The ad button asks AndroidAdsControl for a TVBoost reward, and the boost state
 * is read fresh from GameControl.game.gameData on every call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.panels
{
    public class UITVPanel : UIWindow, ITickable
    {
        public Button Close;
        public Button WatchAd;

        public bool visible;
        public Animator animator;

        public TextMeshProUGUI Time;
        public TextMeshProUGUI AddLabel;
        public TextMeshProUGUI MaxLabel;

        /// <summary>
        /// Boost time above this value counts as maxed: MaxLabel replaces AddLabel and no more ads
        /// can be watched.
        /// </summary>
        const int MAXLIMIT = 14400;

        void Awake()
        {
            Close.onClick.AddListener(OnCloseWindow);
            WatchAd.onClick.AddListener(OnWatchAd);
        }

        public void Open()
        {
            gameObject.SetActive(true);
            OpenWindow();
            visible = true;
            BoostTimer();
        }

        private void CheckLabels()
        {
            if (GameControl.game.gameData.tvBoost)
            {
                // The test is strictly greater, so a boostTVTime of exactly 14400 still allows
                // another ad.
                bool max = GameControl.game.gameData.boostTVTime > MAXLIMIT;
                AddLabel.gameObject.SetActive(!max);
                MaxLabel.gameObject.SetActive(max);
                WatchAd.interactable = !max && AndroidAdsControl.ads.AdAvailable;
            }
            else
            {
                AddLabel.gameObject.SetActive(false);
                MaxLabel.gameObject.SetActive(false);
                WatchAd.interactable = AndroidAdsControl.ads.AdAvailable;
            }
        }

        public void BoostTimer()
        {
            if (GameControl.game.gameData.tvBoost)
            {
                animator.SetBool("play", true);
                // Called at once so the time label is filled before the first tick arrives.
                TickUpdate();
            }

            CheckLabels();
        }

        protected void OnWatchAd()
        {
            // Disable Button until Ad is prepared
            WatchAd.interactable = false;
            // Within this class only CheckLabels turns the button back on, reached through
            // BoostTimer or through TickUpdate once the boost has ended.
            AndroidAdsControl.ads.ShowAd(AdRewardType.TVBoost);
        }

        public void TickUpdate()
        {
            if (GameControl.game.gameData.tvBoost)
            {
                Time.text = Formater.FormatTimeSingle(GameControl.game.gameData.boostTVTime);
            }
            else
            {
                // The boost has run out, so the animation stops and the labels refresh, which can
                // re-enable the ad button.
                animator.SetBool("play", false);
                CheckLabels();
            }
        }

        public void OnCloseWindow()
        {
            CloseWindow();
            gameObject.SetActive(false);
            visible = false;
            animator.SetBool("play", false);
        }
    }
}

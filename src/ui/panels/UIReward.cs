/*
 * Shows the reward popup for a finished task. Open fills the single reward slot from the task's
 * first reward, or clears it when there is none, then calls PlayFantastic and shows the panel.
 * Closing hides the panel and asks GameControl to load the current task. Subclasses can override
 * the ad button, Open and OnCloseWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.data;
using meldenex.control;
using meldenex.utils;
using meldenex.control.platforms;
using meldenex.ui.components;
using meldenex.tasks.task;

namespace meldenex.ui.panels
{
    public class UIReward : UIWindow
    {
        public Button Close;
        public Button Close2;

        public UITaskReward Reward1;
        public GameObject AdBG;

        public Button WatchAd;
        public TextMeshProUGUI WatchAdLabel;

        public virtual void Awake()
        {
            this.Close.onClick.AddListener(this.OnCloseWindow);
            // Close2 and WatchAd are optional in the scene, but Close is used without a check and
            // must be assigned.
            if(this.Close2 != null)
            {
                this.Close2.onClick.AddListener(this.OnCloseWindow);
            }
            if(this.WatchAd != null)
            {
                this.WatchAd.onClick.AddListener(this.OnWatchAd);
            }
        }

        /// <summary>
        /// Empty here, so the WatchAd button does nothing unless a subclass overrides this.
        /// </summary>
        protected virtual void OnWatchAd() { }

        public virtual void Open(TaskBase currentTask)
        {
            // A null task leaves the panel untouched and hidden.
            if (currentTask != null)
            {
                this.OpenWindow();

                if (currentTask.hasReward)
                {
                    // Only rewards[0] is shown, so hasReward must imply that the list has at least
                    // one entry.
                    this.Reward1.Setup(currentTask.rewards[0]);
                    this.AdBG.SetActive(false);
                }
                else
                {
                    this.Reward1.Setup(null);
                }

                GameControl.game.PlayFantastic();

                this.gameObject.SetActive(true);
            }
        }

        public virtual void OnCloseWindow()
        {
            CloseWindow();
            this.gameObject.SetActive(false);

            // Dismissing the popup is what triggers GameControl.LoadCurrentTask.
            GameControl.game.LoadCurrentTask();
        }

    }
}

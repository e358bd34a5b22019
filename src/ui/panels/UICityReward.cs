/*
 * Shows a reward popup after a metropolis task pays out: Open writes the formatted earnings, turns
 * on the popup animation, fills one icon and amount row, plays a sound cue and stores the amount.
 * The double button offers a rewarded ad of the metropolis type when one is ready, and
 * DoubleEarned redraws the cash label at twice the stored amount. CloseWindow reverses what Open
 * set up.
 */
using DG.Tweening;
using TMPro;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.tasks.task;
using meldenex.utils;

using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UICityReward : UIWindow
    {

        public Animator animator;
        public Button Close;
        public Button Double;
        public TextMeshProUGUI cash;
        public Image Icon1;
        public TextMeshProUGUI Amount1;

        public double earned;


        public UICityReward()
        {
        }

        public void Awake()
        {
            Close.onClick.AddListener(CloseWindow);
            Double.onClick.AddListener(OnDouble);
        }

        /// <summary>
        /// The button is disabled after any press, whether an ad was shown or not, so the doubling
        /// can be asked for only once per opening.
        /// </summary>
        private void OnDouble()
        {
            if (AndroidAdsControl.ads.AdAvailable)
            {
                AndroidAdsControl.ads.ShowAd(AdRewardType.MetropolisReward);
            }

            Double.interactable = false;
        }

        public void Open(double earned, MetropolisTask metropolisTask)
        {
            OpenWindow();
            gameObject.SetActive(true);

            cash.text = Formater.FormatNumber(earned,true);
            // The double button starts usable only if an ad is ready at the moment the popup
            // opens.
            Double.interactable = AndroidAdsControl.ads.AdAvailable;

            animator.SetBool("popup", true);
            // A task with a resource shows the first ingredient of the metropolis factory
            // resource; a NULL resource hides the icon and shows a completion message instead.
            if (metropolisTask.resourceType != ResourceType.NULL)
            {
                Icon1.gameObject.SetActive(true);
                Icon1.sprite = GameControl.game.values.resourceIcons.ResolveType(metropolisTask.metropolis.factoryResource.ingredient1.type);
                Amount1.text = Formater.FormatNumber(metropolisTask.metropolis.factoryResource.ingredient1.quantity, true);
            }
            else
            {
                Icon1.gameObject.SetActive(false);
                Amount1.text = "Quests Complete!";
            }

            GameControl.game.PlayFantastic();

            // Kept for DoubleEarned, which uses the amount from the most recent Open.
            this.earned = earned;
        }

        /// <summary>
        /// Displays twice the stored amount without changing it, e.g. earned 500 shows the
        /// formatted 1000; a second call shows 1000 again, not 2000.
        /// </summary>
        public void DoubleEarned()
        {
            cash.text = Formater.FormatNumber(earned * 2d, false);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            animator.SetBool("popup", false);
            gameObject.SetActive(false);
        }
    }
}

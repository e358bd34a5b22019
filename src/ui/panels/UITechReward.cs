/*
 * Reuses the reward popup to show a tech reward amount, optionally with an icon. It writes
 * straight to Reward1's label and image instead of calling Setup, and raises an animator's popup
 * flag.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.panels
{
    public class UITechReward : UIReward
    {
        public Animator animator;

        public void Open(string amount)
        {
            OpenWindow();

            Reward1.label.text = amount;

            GameControl.game.PlayFantastic();

            this.gameObject.SetActive(true);
            this.animator.SetBool("popup", true);
        }

        public void Open(Sprite icon, string amount)
        {
            OpenWindow();

            Reward1.icon.sprite = icon;

            Reward1.label.text = amount;

            GameControl.game.PlayFantastic();

            this.gameObject.SetActive(true);
            this.animator.SetBool("popup", true);
        }

        /// <summary>
        /// This override does not call the base OnCloseWindow, so closing this popup never reloads
        /// the current task.
        /// </summary>
        public override void OnCloseWindow()
        {
            base.CloseWindow();
            this.animator.SetBool("popup", false);
            this.gameObject.SetActive(false);
        }
    }
}

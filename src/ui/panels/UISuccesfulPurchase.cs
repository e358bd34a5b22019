/*
 * Shows a purchase confirmation popup that displays one of several prepared child objects, chosen
 * by booster type. The coin and special-pack variants also show an amount string passed in by the
 * caller. Open hides the child shown last time, activates the new one, calls PlayFantastic and
 * sets the animator's popup flag. CloseWindow clears the flag and hides the panel.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;

namespace meldenex.ui.panels
{
    public class UISuccesfulPurchase : UIWindow
    {
        public Animator animator;

        public Button Close;

        public GameObject TC2, TC24, PB, CR, RK, Gold1, Gold2, Gold3;
        public TextMeshProUGUI Gold1Amount, Gold2Amount, Gold3Amount;
        public GameObject Special, Special2;
        public TextMeshProUGUI SpecialGoldAmount, Special2GoldAmount;

        /// <summary>
        /// The child activated by the previous Open; it is hidden at the start of the next Open so
        /// only one variant is visible at a time.
        /// </summary>
        private GameObject previous;

        public void Awake()
        {
            this.Close.onClick.AddListener(CloseWindow);
        }

        public void Open(BoosterType type, string amount)
        {
            this.OpenWindow();

            if (previous != null)
            {
                this.previous.SetActive(false);
            }

            // Types without an amount only pick their object. The five coin and special-pack cases
            // also write the caller's already formatted amount into their label.
            switch (type)
            {
                case BoosterType.TimeCrystals2:
                    this.previous = this.TC2;
                    break;

                case BoosterType.TimeCrystals24:
                    this.previous = this.TC24;
                    break;

                case BoosterType.ProductionBoost:
                    this.previous = this.PB;
                    break;

                case BoosterType.ChangeTile:
                    this.previous = this.CR;
                    break;

                case BoosterType.ResetKeep:
                    this.previous = this.RK;
                    break;

                case BoosterType.Coins1:

                    this.previous = this.Gold1;

                    this.Gold1Amount.text = amount;

                    break;

                case BoosterType.Coins2:

                    this.previous = this.Gold2;

                    this.Gold2Amount.text = amount;

                    break;

                case BoosterType.Coins3:

                    this.previous = this.Gold3;

                    this.Gold3Amount.text = amount;

                    break;
                case BoosterType.SpecialPack1:

                    this.previous = this.Special;

                    this.SpecialGoldAmount.text = amount;

                    break;

                case BoosterType.SpecialPack2:

                    this.previous = this.Special2;

                    this.Special2GoldAmount.text = amount;

                    break;
            }

            this.previous.SetActive(true);

            GameControl.game.PlayFantastic();

            this.gameObject.SetActive(true);
            // The popup bool stays true only while the window is open; CloseWindow sets it back to
            // false.
            this.animator.SetBool("popup",true);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            this.gameObject.SetActive(false);
            this.animator.SetBool("popup",false);
        }
    }
}

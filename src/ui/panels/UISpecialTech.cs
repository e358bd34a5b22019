/*
 * Drives the tech-point exchange panel. Reset becomes available once the session's cash reaches
 * the map's lastSpecialLimit, and four buttons spend tech points through
 * GameControl.TechSpecialBoost on a boost, gold, keys or colonists. TickUpdate refreshes the
 * progress bar on every call. It rebuilds the cost labels and button states only when the tech
 * point total or GameControl's buy amount differs from the values cached at the last rebuild. Open
 * resets that cache so the first TickUpdate rebuilds. A reset goes through the resetConfirm dialog
 * before GameControl.ResetGame runs.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
    public class UISpecialTech : UIVisible
    {
        public Button close;
        public TextMeshProUGUI techPoints;

        public TextMeshProUGUI requirements;
        public Image fill;
        public TextMeshProUGUI percent;
        public TextMeshProUGUI earned;

        public UITapButton watchVideo;
        public UITapButton reset;
        
        public TextMeshProUGUI boostAmount;

        public TextMeshProUGUI boostBuy, boostCost;
        public UITapButton boost;

        public TextMeshProUGUI goldCost, goldAmount;
        public UITapButton gold;

        public TextMeshProUGUI keyCost, keyAmount;
        public UITapButton key;

        public TextMeshProUGUI colonistsCost, colonistsAmount;
        public UITapButton colonists;

        public UIConfirm resetConfirm;
        /// <summary>
        /// Buy amount used for the last rebuild, raised to at least 1, and compared with
        /// GameControl.buyAmount to detect a change.
        /// </summary>
        private int buyAmount;
        /// <summary>
        /// Tech points at the last rebuild; Open sets it to -1 so the next TickUpdate rebuilds the
        /// labels.
        /// </summary>
        private double techPointsOld;

        void Awake()
        {
            this.close.onClick.AddListener(CloseWindow);
            this.reset.onClick.AddListener(OnResetStart);
            this.watchVideo.onClick.AddListener(OnWatchVideo);
            // OnResetGame runs only when the confirm dialog raises confirmed; the dialog starts
            // hidden.
            this.resetConfirm.confirmed += OnResetGame;
            resetConfirm.gameObject.SetActive(false);

            // Each button only forwards its TechSpecialType, and the labels here refresh on a
            // later TickUpdate once the tech point total changes.
            this.boost.onClick.AddListener(() => { GameControl.game.TechSpecialBoost(TechSpecialType.Boost); });
            this.gold.onClick.AddListener(() => { GameControl.game.TechSpecialBoost(TechSpecialType.Gold); });
            this.key.onClick.AddListener(() => { GameControl.game.TechSpecialBoost(TechSpecialType.Key); });
            this.colonists.onClick.AddListener(() => { GameControl.game.TechSpecialBoost(TechSpecialType.Colonists); });
        }

        public void Open()
        {
            this.OpenWindow();

            this.buyAmount = 0;
            this.techPointsOld = -1;

            TickUpdate();

            this.gameObject.SetActive(true);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            this.gameObject.SetActive(false);
        }

        private void OnWatchVideo()
        {
            // Without an available ad the tap does nothing.
            if (AndroidAdsControl.ads.AdAvailable)
            {
                AndroidAdsControl.ads.ShowAd(AdRewardType.Prestige);
            }
        }

        private void OnResetStart()
        {
            resetConfirm.gameObject.SetActive(true);
        }

        private void OnResetGame()
        {
            // The panel is hidden before the game reset runs.
            this.gameObject.SetActive(false);

            GameControl.game.ResetGame();
        }

        public void TickUpdate()
        {
            var map = GameControl.game.map;

            var techPointsValue = (double)GameControl.game.gameData.techPoints;
            var cashSession = map.cashSession;

            var requirementsValue = map.lastSpecialLimit;

            // Reset is allowed once session cash reaches the limit, for example 1,500 against
            // 1,000.
            reset.interactable = cashSession >= requirementsValue;

            this.requirements.text = Formater.FormatNumber(cashSession,true) + "/" + Formater.FormatNumber(requirementsValue,true);

            // The ratio is clamped to 0..1. For example, 1,500/1,000 fills the bar and shows 100%,
            // while 250/1,000 gives 0.25 and shows 25%.
            float percentValue = Mathf.Clamp01((float)(cashSession / requirementsValue));
            this.fill.fillAmount = percentValue;

            this.percent.text = Mathf.FloorToInt(percentValue*100) + "%";

            // The preview of earned points is session cash divided by TechGoldCost, rounded up;
            // 1,050 cash with a cost of 100 gives 10.5, which shows as 11.
            this.earned.text = Formater.FormatNumber((Math.Ceiling(cashSession / map.mapValues.TechGoldCost)),true);

            // The block below is skipped while neither the tech point total nor the buy amount has
            // changed since the last rebuild.
            if(this.techPointsOld != techPointsValue || this.buyAmount != GameControl.game.buyAmount)
            {
                watchVideo.interactable = AndroidAdsControl.ads.AdAvailable;

                // A buy amount of 0 is treated as 1 for every cost and amount below.
                buyAmount = Mathf.Max(1,GameControl.game.buyAmount);

                this.boostAmount.text = (map.boost*100).ToString("N2") + "%";
                var boostCostValue = GameControl.game.values.GetTechGoldExchange(buyAmount,map.boostLevels);

                this.boostCost.text = Formater.FormatNumber(boostCostValue,true);
                // Each unit of buy amount adds a tenth of a percent, so a buy amount of 25 reads
                // "+2.5% Boost".
                this.boostBuy.text = "+"+(buyAmount/10f)+"% Boost";

                this.goldCost.text = Formater.FormatNumber(GameControl.game.values.TechGoldCost * buyAmount,true);
                this.goldAmount.text = Formater.FormatNumber(map.mapValues.TechGoldValue * buyAmount,true);
              
                // The key cost depends on keys bought this session, not on the buy amount.
                var keyCostValue = GameControl.game.values.GetKeyBaseCost(map.keysSession);
                this.keyCost.text = Formater.FormatNumber(keyCostValue,true);
               
                this.colonistsCost.text = Formater.FormatNumber(GameControl.game.values.TechColonistsCost * buyAmount,true);
                this.colonistsAmount.text = Formater.FormatNumber(GameControl.game.values.TechColonistsAmount * buyAmount,true);


                this.techPointsOld = techPointsValue;
                this.techPoints.text = Formater.FormatNumber(techPointsValue,true);

                // Each button is enabled only when the cached points cover the cost just
                // displayed.
                this.boost.interactable = this.techPointsOld >= boostCostValue;
                this.gold.interactable = this.techPointsOld >= GameControl.game.values.TechGoldCost * buyAmount;
                this.key.interactable = this.techPointsOld >= keyCostValue;
                // Colonists can never be bought while the current map area is Earth.
                this.colonists.interactable = GameControl.game.map.mapArea != MapAreaType.Earth && this.techPointsOld >= (GameControl.game.values.TechColonistsCost * buyAmount);
            }
        }
    }
}

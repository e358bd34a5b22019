/*
 * Runs the shop, which has four tabs (boosters, packs, coins, cola) shown one at a time by the
 * Show methods. Booster and coin buttons spend cola through GameControl.BuyBooster when the
 * balance is enough. Pack and cola buttons hand an item id to AndroidControl.PurchaseItem. Both
 * paths first require GameSparksControl.isOnline. Open shows the requested tab and prints the cola
 * balance. On Android it also copies localized store prices into the cost labels, repeating on
 * each Open until a pass sees no product priced "$0.01". All button listeners are wired once in
 * Awake.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
    public class UIStore : UIWindow
    {
        public Button close;

        public GameObject boosters, packs, coins, cola;
        public TextMeshProUGUI colaAmount;
        public Button smallBuyCola;
        public Button showBoosters;
        public Button showPacks;
        public Button showCoins;
        public Button showBuycola;

        public TextMeshProUGUI BoostAmount;
        public Button BuyBoost;
        public Button BuyCrystals2;
        public Button BuyCrystals24;
        public Button BuyChangeTile;
        public Button BuyReset;

        // Packs
        public TextMeshProUGUI specialPackGold1;
        public Button specialPack1;
        public TextMeshProUGUI specialPack1Cost;
        public TextMeshProUGUI specialPackGold2;
        public Button specialPack2;
        public TextMeshProUGUI specialPack2Cost;

        // Coins
        public Button coin1, coin2, coin3;
        public TextMeshProUGUI cointext1, cointext2, cointext3;
        [HideInInspector]
        public double CoinAmount1 = 0, CoinAmount2 = 0, CoinAmount3 = 0;

        // Cola
        public Button cola1;
        public TextMeshProUGUI cola1Cost;

        public Button cola2;
        public TextMeshProUGUI cola2Cost;

        public Button cola3;
        public TextMeshProUGUI cola3Cost;

        public Button cola4;
        public TextMeshProUGUI cola4Cost;

        public Button cola5;
        public TextMeshProUGUI cola5Cost;

        public Button cola6;
        public TextMeshProUGUI cola6Cost;

        /// <summary>
        /// Becomes true after a price pass over the Android products finds no "$0.01" price; until
        /// then every Open reads the prices again.
        /// </summary>
        private bool storePrices;

        void Awake()
        {
            this.close.onClick.AddListener(CloseWindow);
            this.showBoosters.onClick.AddListener(ShowBoosters);
            this.showPacks.onClick.AddListener(ShowPacks);
            this.showCoins.onClick.AddListener(ShowCoins);
            this.showBuycola.onClick.AddListener(ShowCola);

            // The second cola button also opens the cola tab.
            this.smallBuyCola.onClick.AddListener(ShowCola);

            // Listeners are added only here; calling these again would add duplicate listeners, so
            // one tap would fire the purchase twice.
            SetupBoosters();
            SetupPacks();
            SetupCoins();
            SetupCola();
        }

        public override void CloseWindow()
        {
            base.CloseWindow();


            this.gameObject.SetActive(false);
        }

        public void UpdateBoostAmount()
        {
            // With no label or no game data the boost text keeps its previous value.
            if (this.BoostAmount != null)
            {
                if (GameControl.game.gameData != null)
                {
                    this.BoostAmount.text = GameControl.game.gameData.boostMultiplier+"x";
                }
            }
        }


        public void Open(ShopPage page = ShopPage.Boosters)
        {
            this.gameObject.SetActive(true);

            OpenWindow();

            // A page outside these four cases leaves whichever tab was last active.
            switch (page)
            {
                case ShopPage.Boosters:
                    this.ShowBoosters();
                    break;

                case ShopPage.Packs:
                    this.ShowPacks();
                    break;
                case ShopPage.Coins:
                    this.ShowCoins();
                    break;
                case ShopPage.Cola:
                    this.ShowCola();
                    break;
            }
            
            // The cola balance is written on each Open; it is not refreshed while the shop stays
            // open.
            this.colaAmount.text = GameControl.game.gameData.cola.ToString();

            if (storePrices == false)
            {
                // Prices are read only on Android; on other platforms the labels keep their scene
                // text.
                if (GameControl.game.gameSparks.platform.type == PlatformManager.PlatformType.Android)
                {
                    Product[] products = AndroidControl.android.products;

                    // The pass counts as complete unless a product below reports "$0.01".
                    storePrices = true;

                    foreach(Product product in products)
                    {
                        // Such a product is skipped and clears storePrices, so the whole list is
                        // read again on the next Open, while the other products are still applied
                        // now.
                        if (product.metadata.localizedPriceString == "$0.01")
                        {
                            storePrices = false;
                            continue;
                        }

                        // Ids are matched in full, and any id not listed is ignored.
                        switch (product.definition.id)
                        {
                            case "com.dorronix.rvtih.cola30":
                                cola1Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.cola60":
                                cola2Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.cola130":
                                cola3Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.cola350":
                                cola4Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.cola850":
                                cola5Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.cola3100":
                                cola6Cost.text = product.metadata.localizedPriceString;
                                break;

                            case "com.dorronix.rvtih.specialpack1":
                                specialPack1Cost.text = product.metadata.localizedPriceString;
                                break;
                            case "com.dorronix.rvtih.specialpack2":
                                specialPack2Cost.text = product.metadata.localizedPriceString;
                                break;
                        }
                    }
                }
            }
        }
        
        private void ShowBoosters()
        {
            boosters.gameObject.SetActive(true);
            packs.gameObject.SetActive(false);
            coins.gameObject.SetActive(false);
            cola.gameObject.SetActive(false);

            UpdateBoostAmount();
        }

        private void ShowPacks()
        {
            boosters.gameObject.SetActive(false);
            packs.gameObject.SetActive(true);
            coins.gameObject.SetActive(false);
            cola.gameObject.SetActive(false);

            var map = GameControl.game.map;

            var cashSession = (double)map.cashSession;

            // Pack gold scales with session cash. For example, 2,000 cash shows 1,600,000 for the
            // first pack and 3,100,000 for the second.
            specialPackGold1.text = Formater.FormatNumber(cashSession*800f,true);
            specialPackGold2.text = Formater.FormatNumber(cashSession*1550f,true);
        }

        private void ShowCoins()
        {
            boosters.gameObject.SetActive(false);
            packs.gameObject.SetActive(false);
            coins.gameObject.SetActive(true);
            cola.gameObject.SetActive(false);

            var map = GameControl.game.map;

            var cashSession = (double)map.cashSession;

            // Coin tiers are 100, 2,000 and 10,000 times session cash, recomputed each time the
            // tab is shown. For example, 50 cash shows 5,000, 100,000 and 500,000.
            this.cointext1.text = Formater.FormatNumber(cashSession * 100, true);
            this.cointext2.text = Formater.FormatNumber(cashSession * 2000, true);
            this.cointext3.text = Formater.FormatNumber(cashSession * 10000, true);
        }

        private void ShowCola()
        {
            boosters.gameObject.SetActive(false);
            packs.gameObject.SetActive(false);
            coins.gameObject.SetActive(false);
            cola.gameObject.SetActive(true);
        }

        private void SetupCola()
        {
            // These short names differ from the full ids matched in Open;
            // AndroidControl.PurchaseItem receives only the short name.
            cola1.onClick.AddListener(() => { PurchaseItem("cola30"); });
            cola2.onClick.AddListener(() => { PurchaseItem("cola60"); });
            cola3.onClick.AddListener(() => { PurchaseItem("cola130"); });
            cola4.onClick.AddListener(() => { PurchaseItem("cola350"); });
            cola5.onClick.AddListener(() => { PurchaseItem("cola850"); });
            cola6.onClick.AddListener(() => { PurchaseItem("cola3100"); });
        }

        private void SetupPacks()
        {
            specialPack1.onClick.AddListener(() => { PurchaseItem("specialpack1"); });
            specialPack2.onClick.AddListener(() => { PurchaseItem("specialpack2"); });
        }

        private void SetupCoins()
        {
            // Coin tiers are bought with cola through OnBuyBooster, not through the Android store.
            coin1.onClick.AddListener(() => { this.OnBuyBooster(BoosterType.Coins1); });
            coin2.onClick.AddListener(() => { this.OnBuyBooster(BoosterType.Coins2); });
            coin3.onClick.AddListener(() => { this.OnBuyBooster(BoosterType.Coins3); });
        }

        private void PurchaseItem(string item)
        {
            // When offline, a tap shows an alert and returns before any platform call.
            if (!GameSparksControl.isOnline)
            {
                GameControl.game.uiGame.ShowAlert(GameControl.game.gameSparks.offlineIcon, "You need to be online to use The Shop!");
                return;
            }

            // Off Android the tap does nothing after the online check.
            if (GameControl.game.gameSparks.platform.type == PlatformManager.PlatformType.Android)
            {
                AndroidControl.android.PurchaseItem(item);
            }
        }
        
        private void SetupBoosters()
        {
            this.BuyBoost.onClick.AddListener(() => { this.OnBuyBooster(meldenex.data.BoosterType.ProductionBoost); });
            this.BuyCrystals2.onClick.AddListener(() => { this.OnBuyBooster(meldenex.data.BoosterType.TimeCrystals2); });
            this.BuyCrystals24.onClick.AddListener(() => { this.OnBuyBooster(meldenex.data.BoosterType.TimeCrystals24); });
            this.BuyChangeTile.onClick.AddListener(() => { this.OnBuyBooster(meldenex.data.BoosterType.ChangeTile); });
            this.BuyReset.onClick.AddListener(() => { this.OnBuyBooster(meldenex.data.BoosterType.ResetKeep); });
        }

        private void OnBuyBooster(BoosterType booster)
        {
            if (!GameSparksControl.isOnline)
            {
                GameControl.game.uiGame.ShowAlert(GameControl.game.gameSparks.offlineIcon, "You need to be online to use The Shop!");
                return;
            }

            // A price equal to the balance is enough, so 10 cola buys a booster priced 10. On
            // success the shop closes; otherwise GameControl's not-enough-cola handler runs and
            // the shop stays open.
            if (GameControl.game.values.GetColaPrice(booster) <= GameControl.game.gameData.cola)
            {
                GameControl.game.BuyBooster(booster);
                CloseWindow();
            }
            else
            {
                GameControl.game.uiGame.OnNotEnoughCola();
            }
        }

    }
}

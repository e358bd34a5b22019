/*
 * Drives the city panel. Setup binds a Metropolis, and each TickUpdate redraws labels, XP bar,
 * task, relations, boosts and tech-point costs from it, but only when its dataUpdated flag is set;
 * the flag is cleared afterwards. Button handlers start an upgrade, request an ad while upgrading,
 * buy a tech boost, or flip between the front page and the city info page. Inventory rows are
 * rebuilt only when inventoryChanged is set, and the UIInventoryItem cells come from a local pool
 * rather than being destroyed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
namespace meldenex.ui
{
    public class UIMetropolis : MonoBehaviour,ITickable
    {
        public GameObject frontPage;
        public GameObject backPage;
        public TextMeshProUGUI title;
        public TextMeshProUGUI title2;
        public TextMeshProUGUI levelLabel;
        public TextMeshProUGUI description;
        public Image icon1;
        public TextMeshProUGUI amount1;
        public Image xpBar;
        public TextMeshProUGUI xpLabel;
        public Button upgrade;
        public TextMeshProUGUI pressedLabel;
        public TextMeshProUGUI upgradeLabel;
        public TextMeshProUGUI upgradeTime;
        public TextMeshProUGUI upgradingLabel;
        public Button cityInfo;
        public Button upgradeAds;
        public Button Boost;
        public TextMeshProUGUI Engineers;
        public TextMeshProUGUI TotalTechPoints;
        public TextMeshProUGUI TechBuyCost;
        public TextMeshProUGUI TechBoostAmount;
        public TextMeshProUGUI CityBoostAmount;
        public TextMeshProUGUI TechBuyBoost;
        /// <summary>
        /// Written to pressedLabel on every redraw while no upgrade runs, replacing the upgrading
        /// text.
        /// </summary>
        string notEnoughXp = " Get more XP\nto upgrade city!";
        string upgrading = "Upgrading!";
        public GameObject keyReward;
        public Image reward1Icon;
        public TextMeshProUGUI reward1Label;
        public TextMeshProUGUI xpReward;
        public TextMeshProUGUI TotalBoost;
        public GameObject[] relations = new GameObject[5];

        public GameObject CellTemplate;
        public ScrollRect ItemList;
        public VerticalLayoutGroup VList;
        public Button back;
        /// <summary>
        /// Cells currently shown under VList; _pool holds deactivated cells waiting for reuse.
        /// </summary>
        private List<ui.panels.UIInventoryItem> _inventoryItems;
        private List<ui.panels.UIInventoryItem> _pool;
        meldenex.industry.Metropolis metropolis;

        /// <summary>
        /// Both lists are created here, so GetSlot and ReturnSlot need Awake to have run first.
        /// </summary>
        public void Awake()
        {
            _inventoryItems = new List<panels.UIInventoryItem>();
            _pool = new List<panels.UIInventoryItem>();

            cityInfo.onClick.AddListener(OnCityInfo);
            back.onClick.AddListener(OnMetropolis);
            upgrade.onClick.AddListener(OnUpgrade);
            Boost.onClick.AddListener(OnBoost);
            upgradeAds.onClick.AddListener(OnAdsUpgrade);
        }

        private void OnAdsUpgrade()
        {
            // if ads available send event
            if (metropolis.upgrading && meldenex.control.platforms.AndroidAdsControl.ads.AdAvailable)
            {
                meldenex.control.platforms.AndroidAdsControl.ads.ShowAd(data.AdRewardType.MetropolisUpgrade);
            }

            // The button is disabled even when no ad was shown; the next redraw during an upgrade
            // re-enables it if an ad is available.
            upgradeAds.interactable = false;
        }

        private void OnUpgrade()
        {
            // Guarded so a second press during an upgrade does nothing; the button stays hidden
            // until a redraw finds enough XP with no upgrade running.
            if (!metropolis.upgrading)
            {
                metropolis.StartUpgrade();
                pressedLabel.text = upgrading;
                upgrade.gameObject.SetActive(false);
            }

        }

        private void OnCityInfo()
        {
            frontPage.SetActive(false);
            backPage.SetActive(true);
        }

        private void OnMetropolis()
        {
            frontPage.SetActive(true);
            backPage.SetActive(false);
        }

        public void Setup(industry.Metropolis metropolis)
        {
            // Front page first, then bind; setting inventoryChanged makes the next TickUpdate that
            // sees dataUpdated rebuild the inventory rows for this city.
            OnMetropolis();
            this.metropolis = metropolis;
            metropolis.DataUpdated();
            metropolis.inventoryChanged = true;
            UpdateTechPoints();
        }

        public void OnBoost()
        {
            GameControl.game.BoostMetropolis(metropolis);

        }

        public void UpdateTechPoints()
        {
            double tp = GameControl.game.gameData.techPoints;
            // The cost covers GetBuyAmount(techBoost) levels, and the Boost button is enabled only
            // when current tech points cover it.
            double cost = GameControl.game.values.GetTechCost(GameControl.game.GetBuyAmount(metropolis.techBoost),metropolis.techBoost);
            Boost.interactable = tp >= cost;

            TotalTechPoints.text = utils.Formater.FormatNumber(tp, true);
            TechBuyCost.text = utils.Formater.FormatNumber(cost, true);
            // Shown as a percentage: FormatNumber floors values under a million and appends a
            // space, so 10 levels at 0.01 each gives "10 %".
            TechBuyBoost.text = utils.Formater.FormatNumber(GameControl.game.GetBuyAmount(metropolis.techBoost)*GameControl.game.values.TechBoostPerLevel*100,true)+"%";
        }
        public void TickUpdate()
        {
            if (metropolis != null)
            {
                // Redraws only on change; the flag is cleared at the end of this method, so
                // nothing redraws until it is set again.
                if (!metropolis.dataUpdated)
                {
                    return;
                }

                Engineers.text = metropolis.engineers.ToString();
                title.text = metropolis.name;
                title2.text = metropolis.name;
                levelLabel.text = metropolis.baseLevel.ToString();
                description.text = metropolis.task.title;
                // Clamped so surplus XP shows a full bar: 150 of 100 gives 1.5, drawn as 1.
                float fill = (float)metropolis.xp / (float)metropolis.requieredXp;
                xpBar.fillAmount = Mathf.Clamp01(fill);
                xpLabel.text = utils.Formater.FormatNumber(metropolis.xp, true) + " / " + utils.Formater.FormatNumber(metropolis.requieredXp, true);
                upgradeAds.gameObject.SetActive(metropolis.upgrading);

                if (metropolis.upgrading)
                {
                    // Re-enabled from ad availability on each redraw, undoing the disable done in
                    // OnAdsUpgrade.
                    upgradeAds.interactable = meldenex.control.platforms.AndroidAdsControl.ads.AdAvailable;
                }

                upgradingLabel.gameObject.SetActive(metropolis.upgrading);
                if (metropolis.upgrading)
                {
                    upgradeTime.text = utils.Formater.FormatTime(metropolis.upgradeTime);
                }
                else
                {
                    pressedLabel.text = notEnoughXp;
                    // The upgrade button appears only once XP has reached the requirement; for
                    // example, 99 of 100 keeps it hidden.
                    upgrade.gameObject.SetActive(metropolis.xp >= metropolis.requieredXp);
                    upgradeTime.text = string.Empty;
                }

                // The key reward marker shows when the next level equals either key level
                // constant.
                keyReward.SetActive(metropolis.level + 1 == industry.Metropolis.KeyLevel1 || metropolis.level + 1 == industry.Metropolis.KeyLevel2);
                // A NULL resource type takes the else branch, which shows the completion text
                // instead of progress and rewards.
                if (metropolis.task.resourceType != data.ResourceType.NULL)
                {
                    icon1.gameObject.SetActive(true);
                    icon1.sprite = GameControl.game.values.resourceIcons.ResolveType(metropolis.factoryResource.ingredient1.type);
                    // Progress is total minus quantity, so a total of 100 with quantity 30 reads
                    // "70 / 100 " after formatting.
                    long actual = metropolis.factoryResource.ingredient1.quantityTotal - metropolis.factoryResource.ingredient1.quantity;
                    amount1.text = utils.Formater.FormatNumber(actual, true) + "/ " + utils.Formater.FormatNumber(metropolis.factoryResource.ingredient1.quantityTotal, true);

                    // bonus part
                    reward1Icon.gameObject.SetActive(true);
                    reward1Icon.sprite = GameControl.game.values.commonGraphicAssets.spriteGoldCoin;
                    reward1Label.text = utils.Formater.FormatNumber(metropolis.task.cashReward, true);
                    xpReward.text = utils.Formater.FormatNumber(metropolis.task.xpReward, true);
                }
                else
                {
                    icon1.gameObject.SetActive(false);
                    amount1.text = string.Empty;

                    // bonus part
                    reward1Icon.gameObject.SetActive(false);
                    reward1Label.text = "Quests Complete!";
                    xpReward.text = string.Empty;
                }

                // Negative friendliness counts as zero; the first friendliness relation objects
                // are shown and the rest hidden, so 3 of 5 shows indices 0 to 2.
                int friendliness = Mathf.Max(0,metropolis.friendliness);
                for(int i = 0; i < friendliness; i++)
                {
                    relations[i].SetActive(true);
                }
                for(int i = friendliness; i < relations.Length; i++)
                {
                    relations[i].SetActive(false);
                }

                // boosts
                TotalBoost.text = utils.Formater.FormatNumber(metropolis.tile.area.boost*100,true) + "%";
                // Area boosts are fractions shown as percentages, so 0.25 displays as "25 %".
                TechBoostAmount.text = utils.Formater.FormatNumber(metropolis.tile.area.techboost * 100, true) + "%";
                CityBoostAmount.text = utils.Formater.FormatNumber(metropolis.tile.area.metropolisboost * 100, true) + "%";

                if (metropolis.inventoryChanged)
                {

                    // Every shown cell goes back to the pool before the rebuild, so afterwards
                    // there is one cell per inventory entry.
                    ClearInventory();

                    ui.panels.UIInventoryItem item;
                    foreach (var buildingRes in metropolis.inventory)
                    {
                       
                        item = GetSlot();
                        item.Setup(buildingRes);
                        // worldPositionStays false lets the cell take the list layout; new cells
                        // from GetSlot have no parent until this line.
                        item.transform.SetParent(VList.transform,false);
                        _inventoryItems.Add(item);
                    }

                    // Cleared so later redraws keep the existing rows until the inventory is
                    // marked changed again.
                    metropolis.inventoryChanged = false;
                }
                UpdateTechPoints();

                metropolis.dataUpdated = false;
            }
        }

        public void Clear()
        {
            ClearInventory();

            if (metropolis != null)
            {
                // After this, TickUpdate does nothing until Setup binds a city again.
                metropolis = null;
            }
        }

        public void ClearInventory()
        {
            if (_inventoryItems != null)
            {
                for (int i = 0; i < _inventoryItems.Count; i++)
                {
                    ReturnSlot(_inventoryItems[i]);
                }

                _inventoryItems.Clear();
            }
        }

        public ui.panels.UIInventoryItem GetSlot()
        {
            ui.panels.UIInventoryItem item = null;
            if (_pool.Count > 0)
            {
                // Reuses the earliest pooled cell, which keeps its previous parent.
                item = _pool[0];
                _pool.RemoveAt(0);
                item.gameObject.SetActive(true);

            }else
            {
                // New cells are created without a parent; TickUpdate attaches them to VList.
                GameObject go = Instantiate(CellTemplate);
                item = go.GetComponent<ui.panels.UIInventoryItem>();

            }

            return item;
        }

        public void ReturnSlot(ui.panels.UIInventoryItem item)
        {
            // Hidden but left under its parent so GetSlot can reactivate it.
            item.gameObject.SetActive(false);
            _pool.Add(item);
        }
    }
}

/*
 * Shows one factory building in a panel and passes player actions on to a listener, like the
 * extractor panel but with crafting extras. Setup binds the building, fills upgrade and storage
 * labels, and hands the building to the crafting-storage view. TickUpdate refreshes buttons,
 * production against the computed maximum, the crafting storages and the yellow or red warning on
 * each tick until Clear unbinds the building. Button presses, including the two crafting-storage
 * upgrades, are forwarded through buildingEvent as BuildingEventType values.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui
{
	public class UIFactory : MonoBehaviour, ITickable, IUIBuilding
	{
		public delegate void BuildingEvent(BuildingEventType type);

		public UIFactory.BuildingEvent buildingEvent;

		public TextMeshProUGUI labelMoneyPS;

		public UIProductionLine productionLine;

		public Slider buildingModeSlider;

		public TextMeshProUGUI Level;

		public TextMeshProUGUI labelProductionPS;

		public TextMeshProUGUI labelProductionMaxPS;

		public TextMeshProUGUI labelUpdateCost;

		public TextMeshProUGUI labelUpdateProduction;

		public Image icon;

		public GameObject offIcon;

		public Button buttonUpdate;

		public Button buttonProduce;

		public UIResourceStorage mainStorage;

		public TextMeshProUGUI labelStorageUpdate;

		public TextMeshProUGUI labelStorageGain;

		public Button buttonUpdateStorage;

		public Button buttonSellAll;

		public UIBuildingCraftingStorage buildingCrafting;

		public UIHeader Header;

		public TextMeshProUGUI MaterialAmount1;

		public TextMeshProUGUI MaterialAmount2;

		public GameObject WarningYellow;

		public GameObject WarningRed;

		/// <summary>
		/// Typed as ExtractorBuilding, but TickUpdate and the crafted branch of Setup cast it to
		/// FactoryBuilding to read factory-only data.
		/// </summary>
		public ExtractorBuilding buildingData { get; set; }

		/// <summary>
		/// Derived from buildingData instead of stored, so Clear only has to null the data.
		/// </summary>
		public bool hasBuilding
		{
			get
			{
				return this.buildingData != null;
			}
		}

		public BuildingMode mode
		{
			get
			{
				return (BuildingMode)this.buildingModeSlider.value;
			}
		}

		private void Awake()
		{
			this.buildingModeSlider.onValueChanged.AddListener(new UnityAction<float>(this.OnChangeMode));
			this.buttonUpdate.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.UpdateBuilding);
			});
			this.buttonProduce.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.Produce);
			});
			this.buttonUpdateStorage.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.UpdateStorage);
			});
			this.buttonSellAll.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.SellAllStorage);
			});
			// The crafting storage's two upgrade buttons are wired here, so they reach the same
			// listener as the panel's own buttons.
			this.buildingCrafting.buttonUpdateStorage1.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.CraftingStorage1);
			});
			this.buildingCrafting.buttonUpdateStorage2.onClick.AddListener(delegate
			{
				this.buildingEvent(BuildingEventType.CraftingStorage2);
			});
		}

		private void OnChangeMode(float value)
		{
			if (this.buildingEvent != null)
			{
				this.buildingEvent(BuildingEventType.UpdateMode);
			}
			// The off icon follows buildingData.mode, not the slider, so this needs a bound
			// building.
			this.offIcon.SetActive(this.buildingData.mode == BuildingMode.Off);
		}

		public void TickUpdate()
		{
			if (this.hasBuilding)
			{
				double cash = GameControl.game.map.cash;
				bool interactable = cash >= this.buildingData.updateCost;
				if (GameControl.game.map.mapArea == MapAreaType.Mars)
				{
					// On Mars an upgrade also costs one special cash per level bought.
					interactable = (interactable && GameControl.game.GetBuyAmount(this.buildingData.level) <= GameControl.game.map.specialCash);
					// Here interactable also covers the plain cash check, so the special-cash
					// overlay appears when either cash or special cash falls short.
					if (!interactable)
					{
						GameControl.game.uiGame.taskOverlays.NoSpecialCash.SetActive(true);
					}
				}
				this.buttonUpdate.interactable = interactable;
				this.buttonUpdateStorage.interactable = (cash >= this.buildingData.storage.updateCost);
				this.mainStorage.TickUpdate(this.buildingData.lastTickProduced, this.buildingData.storage);
				this.labelMoneyPS.text = Formater.FormatNumber(this.buildingData.management.lastMoneyPS, true);
				FactoryBuilding factoryBuilding = this.buildingData as FactoryBuilding;
				this.labelProductionPS.text = Formater.FormatNumber(this.buildingData.lastTickProduced, true);
				// Maximum rate is base production times the level multiplier times the boost: for
				// example 2 × 50 × 2 gives 200. It appears next to the actual last-tick figure.
				long maxProduction = factoryBuilding.resource.baseProduction * factoryBuilding.management.CalculateProduction(factoryBuilding.level) * GameControl.game.gameData.boostMultiplier;
				this.labelProductionMaxPS.text = Formater.FormatNumber(maxProduction, true);
				this.productionLine.UpdateProduction(this.buildingData.lastTickProduced);
				// The crafting view receives the current cash so it can enable its own
				// storage-upgrade buttons.
				this.buildingCrafting.TickUpdate(cash, factoryBuilding);
				// Both warnings read the same warningType, so at most one of them shows.
				this.WarningYellow.SetActive(factoryBuilding.warningType == WarningType.Yellow);
				this.WarningRed.SetActive(factoryBuilding.warningType == WarningType.Red);
			}
		}

		public void Clear()
		{
			if (this.hasBuilding)
			{
				this.buildingData = null;
			}
			// Hidden even when nothing is bound, so the special-cash overlay does not outlive the
			// panel.
			GameControl.game.uiGame.taskOverlays.NoSpecialCash.SetActive(false);
		}

		public void Setup(ExtractorBuilding buildingData)
		{
			this.buildingData = buildingData;
			// Setting the slider here can fire onValueChanged, so buildingData is assigned first
			// for OnChangeMode.
			this.buildingModeSlider.value = (float)buildingData.mode;
			this.offIcon.SetActive(buildingData.mode == BuildingMode.Off);
			this.icon.sprite = GameControl.game.values.resourceIcons.ResolveType(buildingData.resource.type);
			this.productionLine.SetIcon(this.icon.sprite);
			this.productionLine.UpdateProduction(buildingData.lastTickProduced);
			this.labelUpdateCost.text = Formater.FormatNumber(buildingData.updateCost, true);
			this.labelUpdateProduction.text = "+" + Formater.FormatNumber(GameControl.game.GetBuyAmount(buildingData.level), true);
			this.Level.text = Formater.FormatNumber(buildingData.level, true);
			this.labelStorageUpdate.text = Formater.FormatNumber(buildingData.storage.updateCost, true);
			this.labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetStorageLimit(buildingData.storage.level + GameControl.game.GetBuyAmount(buildingData.storage.level)) - buildingData.storage.limit, true);
			// The crafting-storage view gets the same building before the crafted-only labels are
			// filled.
			this.buildingCrafting.Setup(buildingData);
			if (buildingData.resource.crafted)
			{
				FactoryBuilding factoryBuilding = buildingData as FactoryBuilding;
				// Material needed scales with level: an ingredient quantity of 3 at level 5 shows
				// 15.
				this.MaterialAmount1.text = Formater.FormatNumber(factoryBuilding.factoryResource.ingredient1.quantity * factoryBuilding.level, true);
				// The second amount is written only for two-ingredient recipes; otherwise
				// MaterialAmount2 keeps its earlier text.
				if (factoryBuilding.factoryResource.doubleIngredients)
				{
					this.MaterialAmount2.text = Formater.FormatNumber(factoryBuilding.factoryResource.ingredient2.quantity * factoryBuilding.level, true);
				}
			}
		}
	}
}

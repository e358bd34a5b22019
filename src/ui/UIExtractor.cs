/*
 * Shows one extractor building in a panel and passes player actions on to a listener. Setup binds
 * an ExtractorBuilding and fills the labels that change only on upgrade. TickUpdate then refreshes
 * cash-dependent buttons, storage, production and deposit state on each tick until Clear unbinds
 * the building. The update, produce, storage, sell and mode controls are not handled here; they
 * are forwarded through buildingEvent as BuildingEventType values. The drill, fabricator and ad
 * buttons are handled here: they spend a drill, move the camera or request an ad.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.industry;
using meldenex.map;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui
{
	public class UIExtractor : MonoBehaviour, ITickable, IUIBuilding
	{
		public delegate void BuildingEvent(BuildingEventType type);

		/// <summary>
		/// Must be assigned before any of the four action buttons is clicked, because their
		/// handlers invoke it directly; only the mode-change handler checks it for null.
		/// </summary>
		public UIExtractor.BuildingEvent buildingEvent;

		public TextMeshProUGUI labelMoneyPS;

		public UIProductionLine productionLine;

		public Slider buildingModeSlider;

		public TextMeshProUGUI Level;

		public TextMeshProUGUI labelProductionPS;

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

		public UIHeader Header;

		public TextMeshProUGUI Deposits;

		public GameObject DepletedGO;

		public GameObject NoDrill;

		public GameObject Drill;

		public Button UseDrill;

		public Button Fabricator;

		public Button AdReplenish;

		public GameObject RedWarning;

		private const string Unlimited = "UNLIMITED!";

		/// <summary>
		/// Set by Setup and reset by Clear. TickUpdate does nothing while it is false, so an
		/// unbound panel can keep ticking.
		/// </summary>
		public bool hasBuilding;

		public ExtractorBuilding buildingData { get; set; }

		/// <summary>
		/// Casts the slider's float value back to BuildingMode, so whole slider positions line up
		/// with the enum's numeric values.
		/// </summary>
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
			// The warning and off icon start hidden; later Setup and TickUpdate calls show them as
			// the bound building requires.
			this.RedWarning.SetActive(false);
			this.offIcon.SetActive(false);
			this.Fabricator.onClick.AddListener(new UnityAction(this.OnShowFabricator));
			this.AdReplenish.onClick.AddListener(new UnityAction(this.OnInstaReplenish));
			this.UseDrill.onClick.AddListener(new UnityAction(this.OnUseDrill));
		}

		private void OnChangeMode(float value)
		{
			if (this.buildingEvent != null)
			{
				this.buildingEvent(BuildingEventType.UpdateMode);
			}
			// The off icon follows buildingData.mode, not the slider value, so this needs a bound
			// building.
			this.offIcon.SetActive(this.buildingData.mode == BuildingMode.Off);
		}

		public void TickUpdate()
		{
			if (this.hasBuilding)
			{
				double cash = GameControl.game.map.cash;
				this.labelMoneyPS.text = Formater.FormatNumber(this.buildingData.management.lastMoneyPS, true);
				// Base rule for the upgrade button is cash against updateCost; the Mars branch can
				// only narrow it further.
				bool interactable = cash >= this.buildingData.updateCost;
				if (GameControl.game.map.mapArea == MapAreaType.Mars)
				{
					// On Mars an upgrade also costs one special cash per level bought.
					bool enoughSpecialCash = GameControl.game.GetBuyAmount(this.buildingData.level) <= GameControl.game.map.specialCash;
					interactable = (interactable && enoughSpecialCash);
					if (!enoughSpecialCash)
					{
						GameControl.game.uiGame.taskOverlays.NoSpecialCash.SetActive(true);
					}
				}
				this.buttonUpdate.interactable = interactable;
				// The storage upgrade checks cash alone, with no special-cash condition even on
				// Mars.
				this.buttonUpdateStorage.interactable = (cash >= this.buildingData.storage.updateCost);
				this.mainStorage.TickUpdate(this.buildingData.lastTickProduced, this.buildingData.storage);
				// Three cases: unlimited deposits show fixed text and hide the warning; remaining
				// deposits show their count; depleted deposits raise the red warning and the
				// depleted marker.
				if (this.buildingData.tile.resource.unlimited)
				{
					this.Deposits.text = Unlimited;
					this.RedWarning.SetActive(false);
					this.DepletedGO.SetActive(false);
				}
				else if (!this.buildingData.tile.resource.depleted)
				{
					this.Deposits.text = Formater.FormatNumber(this.buildingData.tile.resource.remainingDeposits, true);
					// Hides the warning only when it is showing, so a depleted resource that
					// regains deposits clears the warning on the next tick.
					if (this.RedWarning.activeSelf)
					{
						this.RedWarning.SetActive(false);
						this.DepletedGO.SetActive(false);
					}
				}
				else if (!this.RedWarning.activeSelf)
				{
					// When depleted, the deposit label keeps whatever text it had last, and the
					// warning is switched on only once.
					this.RedWarning.SetActive(true);
					this.DepletedGO.SetActive(true);
				}
				this.labelProductionPS.text = Formater.FormatNumber(this.buildingData.lastTickProduced, true);
				this.productionLine.UpdateProduction(this.buildingData.lastTickProduced);
				this.offIcon.SetActive(this.buildingData.mode == BuildingMode.Off);
				// Re-enables the ad button on each tick whenever an ad is available, which undoes
				// the disable done in OnInstaReplenish.
				this.AdReplenish.interactable = AndroidAdsControl.ads.AdAvailable;
			}
		}

		public void Clear()
		{
			if (this.hasBuilding)
			{
				this.buildingData = null;
				this.hasBuilding = false;
			}
			// Hidden even when no building is bound, so the special-cash overlay never outlives
			// the panel.
			GameControl.game.uiGame.taskOverlays.NoSpecialCash.SetActive(false);
		}

		public void Setup(ExtractorBuilding buildingData)
		{
			// buildingData is assigned before the slider value because setting Slider.value fires
			// onValueChanged, and OnChangeMode reads buildingData.mode.
			this.buildingData = buildingData;
			this.hasBuilding = true;
			this.buildingModeSlider.value = (float)buildingData.mode;
			this.offIcon.SetActive(buildingData.mode == BuildingMode.Off);
			this.icon.sprite = GameControl.game.values.resourceIcons.ResolveType(buildingData.resource.type);
			this.labelUpdateCost.text = Formater.FormatNumber(buildingData.updateCost, true);
			// Shows the number of levels the next purchase adds, taken from GetBuyAmount for the
			// current level.
			this.labelUpdateProduction.text = "+" + Formater.FormatNumber(GameControl.game.GetBuyAmount(buildingData.level), true);
			this.Level.text = Formater.FormatNumber(buildingData.level, true);
			this.labelStorageUpdate.text = Formater.FormatNumber(buildingData.storage.updateCost, true);
			// Gain is the limit after the purchase minus the current limit; for example storage
			// level 4, a buy amount of 1, GetStorageLimit(5) of 500 and a current limit of 400
			// give "+100".
			this.labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetStorageLimit(buildingData.storage.level + GameControl.game.GetBuyAmount(buildingData.storage.level)) - buildingData.storage.limit, true);
			this.productionLine.SetIcon(this.icon.sprite);
			this.productionLine.UpdateProduction(buildingData.lastTickProduced);
			// Shows the drill view when the player owns at least one drill of this resource type,
			// otherwise the no-drill view.
			if (GameControl.game.gameData.GetDrills(buildingData.resource.type) > 0)
			{
				this.Drill.SetActive(true);
				this.NoDrill.SetActive(false);
			}
			else
			{
				this.Drill.SetActive(false);
				this.NoDrill.SetActive(true);
				// The fabricator button is enabled only if the map has at least one fabricator
				// building to move the camera to.
				this.Fabricator.interactable = (buildingData.tile.area.map.fabricatorBuildings.Count > 0);
			}
		}

		private void OnShowFabricator()
		{
			if (this.buildingData.tile.area.map.fabricatorBuildings.Count > 0)
			{
				// The camera goes to the first fabricator in the map's list, using that building's
				// row and column as its hex position.
				Building building = this.buildingData.tile.area.map.fabricatorBuildings[0];
				GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(building.tile.coords.row, building.tile.coords.col), false);
			}
		}

		private void OnInstaReplenish()
		{
			if (AndroidAdsControl.ads.AdAvailable)
			{
				AndroidAdsControl.ads.ShowAd(AdRewardType.Drill);
			}
			// Disabled whether or not an ad was shown; TickUpdate turns it back on while an ad is
			// available.
			this.AdReplenish.interactable = false;
		}

		private void OnUseDrill()
		{
			// Drill count is checked per resource type. If no drill is left, the handler only
			// corrects the view and spends nothing.
			bool hasDrill = GameControl.game.gameData.GetDrills(this.buildingData.resource.type) > 0;
			if (hasDrill)
			{
				GameControl.game.gameData.UseDrill(this.buildingData.resource.type);
				GameControl.game.ActivateBooster(BoosterType.InstaReplenish);
				// The last drill used switches the panel to the no-drill view.
				hasDrill = GameControl.game.gameData.GetDrills(this.buildingData.resource.type) > 0;
				this.Drill.SetActive(hasDrill);
				this.NoDrill.SetActive(!hasDrill);
			}
			else
			{
				this.Drill.SetActive(false);
				this.NoDrill.SetActive(true);
			}
		}
	}
}

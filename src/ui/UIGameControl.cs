/*
 * Runs the game's main interface. Start wires panel events and button clicks to handlers that
 * either open a panel or forward the request to GameControl.game. UpdateTile picks which building
 * panel matches the selected tile and stores it in _currentBuilding. Later calls to TickUpdate,
 * delete confirmations and building mode events all act on that stored panel. TickUpdate, when
 * called, refreshes the cash and cola readouts, then ticks at most one building-side panel, at
 * most one list panel, and the TV widgets. Confirm dialogs report back through the private
 * handlers, which act on the current building or train.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using TMPro;
using meldenex.data;
using meldenex.utils;
using DG.Tweening;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui.components;
using meldenex.ui.panels;
using meldenex.ui.overlays;

namespace meldenex.ui
{
    public class UIGameControl : MonoBehaviour
    {
        public GameObject TopPanel;
        public GameObject SideBar;
        public GameObject TasksControl;
        public GameObject FullScreenBG;

        public UIBuildingControls      controls;
        public TextMeshProUGUI money;
        public Button buyGold;
        public TextMeshProUGUI colas;
        public Button buyCola;
        public Button starterPack;
        public UITVBoost tvBoost;
        public Button openSpaceMap;
        public Button openMassDelete;
        public GameObject deleteTracks;
        public Button openSpecial;
        public Image prestigeAvailable;
        public Button openTimeMachine;
        public Button openControl;
        public Button openShop;
        public Button openOptions;
        public Button openHelp;
        public Button openTech;
        public UIAlert                alert;
        public UIMassDelete massDelete;
        public UICreateBuildingPanel  createBuilding;
        public UIConfirm deleteConfirm;
        public UIConfirm deleteSlotConfirm;
        public UIConfirm deleteTrain;
        public UITasks tasks;
        public UICityReward cityReward;
        public UIZeppelinReward zeppelinReward;
        public UITaskOverlays taskOverlays;
        public UIChangeResourceHelp changeResourceHelp;
        public UIConfirm notEnoughCola;
        public UITechReward techReward;
        public UITechReward techLevelUp;
        public UITVPanel tvPanel;
        public UIBuyAmount buyAmount;
        public UIWelcomeScreen welcome;
        public UISpaceMap spaceMap;
        public UISpecialTech specialTech;
        public UITimeTravel timeTravel;
        public UIResume resume;
        public UITimeMachine timeMachine;
        public UITechTree techTree;
        public UIStore store;
        public UIOptions options;
        public UIHelp help;
        public UISelected                  selected;
        public UIChangeResource            changeResource;
        public UIBuildingList              buildingList;
        public UIDailyReward dailyReward;
        public UISuccesfulPurchase succesfulPurchase;

        public GameObject TechNotice;
        public TextMeshProUGUI TechNoticeNum;
        public GameObject SpecialCashContainer;
        public TextMeshProUGUI SpecialCash;

        /// <summary>
        /// Last tech count shown. Start sets it to -1 so the first UpdateNewTech call always writes
        /// the notice.
        /// </summary>
        private int newTech;
        /// <summary>
        /// Last tile passed to UpdateTile, possibly null. ClearTile reads it to decide which panel
        /// to clear.
        /// </summary>
        private Tile _currentTile;
        /// <summary>
        /// Panel ticked first in TickUpdate and queried by the delete and mode handlers. It is null
        /// for tracks, explored unlock tiles, empty tiles and no selection.
        /// </summary>
        private ITickable _currentBuilding;

        /// <summary>
        /// Red tint for the special cash readout when the balance is exactly zero.
        /// </summary>
        private Color noSpecialCash = new Color(0.85f, 0.2f, 0.2f);
        /// <summary>
        /// Last special cash value written. The -1 from Start makes the first visible tick write
        /// the text unless the balance itself is -1.
        /// </summary>
        private double specialCashOld;

        //==================================================================================================================================================================
        // INIT
        private void Start()
        {
            // A missing Inspector reference throws here, and the rest of Start's wiring does not
            // run.
            createBuilding.resourceSelected  += OnResourceSelected;

            deleteConfirm.confirmed += OnDeleteConfirm;
            deleteSlotConfirm.confirmed += OnDeleteSlotConfirm;
            deleteTrain.confirmed += OnDeleteTrain;
            controls.create.buildingTypeSelected += OnBuildingCreate;
            controls.factoryEvent += OnFactoryEvent;
            controls.extractorEvent += OnExtractorEvent;
            controls.station.trainSelected += OnTrainEvent;
            notEnoughCola.confirmed += OnBuyCola;

            newTech = -1;
            specialCashOld = -1;

            // The coin, pack, cola and shop buttons all open the same store, each at a different
            // page.
            buyGold.onClick.AddListener(() => {
                OpenStore(ShopPage.Coins);
            });

            starterPack.onClick.AddListener(() => {
                OpenStore(ShopPage.Packs);
            });

            buyCola.onClick.AddListener(() => {
                OpenStore(ShopPage.Cola);
            });

            tvBoost.OpenTV.onClick.AddListener(() => {
                tvPanel.Open();
            });

            this.tasks.ToggleTasks.onClick.AddListener(this.tasks.Toggle);
            openSpecial.onClick.AddListener(specialTech.Open);

            openSpaceMap.onClick.AddListener(spaceMap.Open);
            openMassDelete.onClick.AddListener(massDelete.Open);
            // Track deletion calls GameControl directly and skips this class's deleteConfirm
            // dialog.
            deleteTracks.GetComponent<Button>().onClick.AddListener(() => GameControl.game.ConfirmDeleteBuilding());
            openTimeMachine.onClick.AddListener(timeMachine.Open);

            openShop.onClick.AddListener(() => {
                OpenStore(ShopPage.Boosters);
            });
            openControl.onClick.AddListener(buildingList.Open);
            openTech.onClick.AddListener(techTree.Open);
            
            openOptions.onClick.AddListener(options.Open);

            openHelp.onClick.AddListener(() => {
                help.Open(HelpType.HowToPlay);
            });

            controls.train.routeEvent += OnTrainRouteEvent;

            // The selection info stays hidden until UpdateTile selects a tile.
            selected.gameObject.SetActive(false);

            // The full-screen background is shown only in WebGL builds.
            FullScreenBG.SetActive(Application.platform == RuntimePlatform.WebGLPlayer);
        }

        public void PlayResumed(double seconds, double amount)
        {
            resume.Open(seconds, amount);
        }

        public void ShowAlert(string message)
        {
            alert.Open(message);
        }

        public void ShowAlert(Sprite icon, string message)
        {
            alert.Open(icon, message);
        }

        public void ShowBoost(bool show)
        {
            // When shown, the widget ticks once at once so its values are current before the next
            // TickUpdate.
            this.tvBoost.Show(show); 

            if (show)
                tvBoost.TickUpdate();
        }

		public void OpenStore(ShopPage page = ShopPage.Boosters)
		{
            store.Open(page);
        }

        public void UpdateNewTech(int count)
        {
            // The UI is touched only when the count changes. For example, going from 0 to 3 shows
            // the notice reading "3", and a count of 0 hides it while still setting the text to
            // "0".
            if (count != newTech)
            {
                TechNotice.SetActive(count > 0);
                TechNoticeNum.text = count.ToString();
                newTech = count;
            }
        }

        public void UpdateSpecialStore()
        {
            // Example: cashSession 500 with lastSpecialLimit 1000 and techPoints 2 hides the
            // prestige marker but still shows the special button.
            var bonusAvailbale = meldenex.control.GameControl.game.map.cashSession >= meldenex.control.GameControl.game.map.lastSpecialLimit;
            this.prestigeAvailable.gameObject.SetActive(bonusAvailbale);
            openSpecial.gameObject.SetActive(bonusAvailbale || meldenex.control.GameControl.game.gameData.techPoints > 0);
        }

        //==================================================================================================================================================================
        // TICK
        public void TickUpdate()
        {
            // Cash is rewritten every tick with no change check.
            money.text         = Formater.FormatNumber(GameControl.game.map.cash, false);
            // Special cash is refreshed only while its container is active and the value changed.
            // A change made while the container is hidden is picked up once it becomes visible,
            // because the cached value stays old.
            if (SpecialCashContainer.activeSelf && meldenex.control.GameControl.game.map.specialCash != specialCashOld)
            {
                specialCashOld = meldenex.control.GameControl.game.map.specialCash;
                SpecialCash.text = Formater.FormatNumber(specialCashOld, false);
                SpecialCash.color = specialCashOld == 0 ? noSpecialCash : Color.white;
            }
            
            colas.text = meldenex.control.GameControl.game.gameData.cola.ToString();

            // Only one of these panels is ticked. A stored building panel wins, and the train
            // panel selected through SelectTrain also takes this first branch.
            if(_currentBuilding != null)
            {
                _currentBuilding.TickUpdate();
            }
            else if(controls.create.visible)
            {
                controls.create.TickUpdate();
            }
            else if(controls.train.visible)
            {
                controls.train.TickUpdate();
            }

            // The same rule holds for list panels: only the first visible one of createBuilding,
            // buildingList and specialTech is ticked.
            if(createBuilding.visible)
            {
                createBuilding.TickUpdate();
            }
            else if(buildingList.visible)
            {
                buildingList.TickUpdate();
            }else if (specialTech.visible)
            {
                specialTech.TickUpdate();
            }

            // The TV widgets tick independently of the panels above.
            if(tvBoost.visible)
            {
                tvBoost.TickUpdate();
            }
            if(tvPanel.visible)
            {
                tvPanel.TickUpdate();
            }
        }

        public void UpdateTile(Tile tile)
        {
            _currentTile = tile;

            // The track delete button and the no-special-cash overlay are reset on every
            // selection, so neither carries over to a new tile.
            if (deleteTracks.activeSelf)
                deleteTracks.SetActive(false);

            if (taskOverlays.NoSpecialCash.activeSelf)
                taskOverlays.NoSpecialCash.SetActive(false);

            if (_currentTile != null)
            {
                // In unexplored areas only unlock buildings get a panel. Every other tile there
                // clears the selection display.
                if (!_currentTile.area.explored)
                {
                    if (_currentTile.hasBuilding && _currentTile.building is UnlockBuilding)
                    {
                        selected.UpdateTile(tile);
                        controls.ShowType(_currentTile.building.type);
                        controls.unlock.Setup(_currentTile.building as UnlockBuilding);
                    }
                    else
                    {
                        selected.gameObject.SetActive(false);
                        controls.ShowNone();
                    }
                }
                else
                {
                    // The selection info is refreshed for every explored tile, whether it is empty
                    // or built on.
                    selected.UpdateTile(tile);

                    if (_currentTile.hasBuilding)
                    {
                        controls.ShowType(_currentTile.building.type);

                        // Each panel case stores its panel as _currentBuilding and ticks it once,
                        // so the values show before the next TickUpdate.
                        switch (_currentTile.building.type)
                        {
                            case BuildingType.Extractor:
                                _currentBuilding = controls.extractor;
                                controls.extractor.Header.Name.text = _currentTile.building.name;

                                controls.extractor.Setup(_currentTile.building as ExtractorBuilding);
                                _currentBuilding.TickUpdate();
                                break;

                            case BuildingType.Factory:
                                _currentBuilding = controls.factory;
                                controls.factory.Header.Name.text = _currentTile.building.name;

                                controls.factory.Setup(_currentTile.building as FactoryBuilding);
                                _currentBuilding.TickUpdate();
                                break;

                            case BuildingType.Station:
                                _currentBuilding = controls.station;
                                controls.station.Header.Name.text = _currentTile.building.name;

                                controls.station.Setup(_currentTile.building as TrainStation);
                                _currentBuilding.TickUpdate();
                                break;

                            // Tracks get no panel. Only the delete button shows, and the next
                            // UpdateTile call hides it again.
                            case BuildingType.Tracks:
                                _currentBuilding = null;
                                deleteTracks.SetActive(true);
                                controls.ShowNone();
                                break;

                            case BuildingType.Metropolis:
                                _currentBuilding = controls.metropolis;

                                controls.metropolis.Setup(_currentTile.building as Metropolis);
                                _currentBuilding.TickUpdate();
                                break;

                            // The unlock panel is set up but not stored, so TickUpdate does not
                            // tick it.
                            case BuildingType.Unlock:
                                _currentBuilding = null;
                                controls.unlock.Setup(_currentTile.building as UnlockBuilding);
                                break;

                            case BuildingType.LaunchPad:
                                _currentBuilding = controls.launchPad;

                                controls.launchPad.Setup(_currentTile.building as LaunchPad);
                                controls.launchPad.TickUpdate();
                                break;
                            
                            case BuildingType.Fabricator:
                                _currentBuilding = controls.fabricator;

                                controls.fabricator.Setup(_currentTile.building as Fabricator);
                                _currentBuilding.TickUpdate();
                                break;
                            case BuildingType.Warehouse:
                                _currentBuilding = controls.warehouse;
                                controls.warehouse.Header.Name.text = _currentTile.building.name;
                                controls.warehouse.Setup(_currentTile.building as Warehouse);
                                _currentBuilding.TickUpdate();
                                break;
                        }
                    }
                    else
                    {
                        // An empty explored tile opens the create panel, with the extractor icon
                        // taken from the tile's resource type.
                        _currentBuilding = null;
                        controls.ShowCreate();
                        controls.create.ExtractorIcon.sprite = meldenex.control.GameControl.game.values.resourceIcons.ResolveType(tile.resource.type);
                    }
                }
            }
            else if(controls.train.visible)
            {
                controls.train.train.UpdateValues();
            }
            else
            {
                _currentBuilding = null;
                selected.gameObject.SetActive(false);
                controls.ShowNone();
            }
        }

        public void ClearTile()
        {
            // Station is the only building type whose panel needs clearing when the tile is
            // released. Other types do nothing here.
            if (_currentTile != null && _currentTile.hasBuilding)
            {
                switch (_currentTile.building.type)
                {
                    case BuildingType.Station:
                        controls.station.Clear();
                        break;

                }
            }
        }

        //==================================================================================================================================================================
        // EVENTS
        private void OnBuildingCreate(BuildingType type)
        {
            // Extractors, stations and tracks are created at once; factories first open a resource
            // picker, which is handled by OnResourceSelected, and warehouses the special panel,
            // whose own buttons create the warehouse, fabricator or launch pad.
            switch (type)
            {
                case BuildingType.Extractor:
                    GameControl.game.Create(BuildingType.Extractor, ResourceType.NULL);
                    break;

                case BuildingType.Factory:
                    createBuilding.Open(BuildingType.Factory);
                    break;

                case BuildingType.Warehouse:
                    createBuilding.Open(BuildingType.Warehouse);
                    break;

                case BuildingType.Station:
                case BuildingType.Tracks:
                    GameControl.game.Create(type, ResourceType.NULL);

                    break;
            }
        }

        private void OnTrainEvent(UITrainControl trainControl, TrainEventType type)
        {
            switch (type)
            {
                case TrainEventType.Create:
                    // The map selection is cleared before the new train is created at the station
                    // shown in the station panel.
                    GameControl.game.SelectNone();

                    Train train = GameControl.game.CreateTrain(controls.station.trainStation);
                    // A null train leaves every panel as it was.
                    if (train != null)
                    {
                        controls.station.AddTrain(train);
                        controls.ShowTrain(train);

                        GameControl.game.AddMapTrain(train);

                        // After creation, the train panel moves straight to station selection for
                        // the new train's route.
                        controls.train.OnSelectStation();
                    }
                    break;

                case TrainEventType.Update:
                    GameControl.game.UpdateTrain(trainControl.train);
                    break;

                case TrainEventType.Edit:
                    SelectTrain(trainControl.train);
                    break;
            }
        }

        public void SelectTrain(Train train)
        {
            GameControl.game.SelectNone();
            controls.ShowTrain(train);
            // Storing the train panel makes TickUpdate's first branch tick it from now on.
            _currentBuilding = controls.train;
            _currentBuilding.TickUpdate();
        }

        private void OnFactoryEvent(BuildingEventType type)
        {
            ProcessBuildingEvent(type, controls.factory.buildingData);
        }

        private void OnExtractorEvent(BuildingEventType type)
        {
            ProcessBuildingEvent(type, controls.extractor.buildingData);
        }

        private void ProcessBuildingEvent(BuildingEventType type, Building building)
        {
            // Each case casts the building to the type its GameControl call expects.
            switch (type)
            {
                case BuildingEventType.UpdateBuilding:
                    GameControl.game.UpdateBuilding(building);
                    break;

                case BuildingEventType.UpdateMode:
                    // Requires _currentBuilding to be an IUIBuilding; otherwise the mode lookup
                    // throws.
                    GameControl.game.UpdateBuildingMode(building as ExtractorBuilding, (_currentBuilding as IUIBuilding).mode);
                    break;

                case BuildingEventType.UpdateStorage:
                    GameControl.game.UpdateStorage(building as ExtractorBuilding);
                    break;

                case BuildingEventType.CraftingStorage1:
                    GameControl.game.UpdateCraftingStorage1(building as FactoryBuilding);
                    break;

                case BuildingEventType.CraftingStorage2:
                    GameControl.game.UpdateCraftingStorage2(building as FactoryBuilding);
                    break;

                case BuildingEventType.ChangeSlotEquipment:

                    break;

                case BuildingEventType.Produce:
                    (building as ExtractorBuilding).Produce();
                    break;

                case BuildingEventType.SellAllStorage:
                    (building as ExtractorBuilding).SellAllStorage();
                    break;
            }
        }

        public void OnNotEnoughCola()
        {
            notEnoughCola.OpenWindow();
        }

        public void OnBuyCola()
        {
            OpenStore(ShopPage.Cola);
        }

        public void OpenDeleteConfirm()
        {
            deleteConfirm.OpenWindow();
        }

        private void OnDeleteConfirm()
        {
            if (_currentBuilding != null && _currentBuilding is IUIBuilding)
            {
                (_currentBuilding as IUIBuilding).Clear();
            }
            deleteConfirm.gameObject.SetActive(false);
            // DeleteBuilding takes no argument, so GameControl decides which building is removed.
            // The create panel is then shown for the emptied tile.
            GameControl.game.DeleteBuilding();
            controls.ShowCreate();
        }

        public void OpenDeleteSlotConfirm()
        {
            deleteSlotConfirm.OpenWindow();
        }

        private void OnDeleteSlotConfirm()
        {
            // Only a warehouse panel can delete a slot. The dialog closes either way.
            if (_currentBuilding != null && _currentBuilding is UIWarehouse)
            {
                (_currentBuilding as UIWarehouse).DeleteSlot();
            }
            deleteSlotConfirm.gameObject.SetActive(false);
        }

        private void OnResourceSelected(ResourceType type)
        {
            // Crafted resources get a factory and raw resources an extractor, using the type
            // picked in the createBuilding panel.
            if (meldenex.control.GameControl.game.map.mapValues.techValues.resources[type].crafted)
                meldenex.control.GameControl.game.Create(BuildingType.Factory, type);
            else
                meldenex.control.GameControl.game.Create(BuildingType.Extractor, type);
        }

        private void OnDeleteTrain()
        {
            // The train comes from the train panel. It is removed from the game first, then from
            // its station if it has one.
            var train = controls.train.train;
            GameControl.game.RemoveTrain(train);
            if (train.station != null)
            {
                train.station.RemoveTrain(train);
            }
            deleteTrain.gameObject.SetActive(false);
        }

        private void OnTrainRouteEvent(TrainEventType type)
        {
            // Delete is the only route event handled here. Confirming the dialog leads to
            // OnDeleteTrain.
            if (type == TrainEventType.Delete)
            {
                deleteTrain.OpenWindow();
            }
        }
    }
}

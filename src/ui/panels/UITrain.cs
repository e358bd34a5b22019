/*
 * Edits a train's route and cargo stops. Open copies the train's route into a working list of at
 * most five stations, shown as pooled UITrainStop cells in HListStops whose order matches the
 * list. Adding, replacing or deleting a station edits that list, rebuilds the cells and hands the
 * list to the train in CreatePath, which also flags an unreachable station. Choosing a station
 * goes through a map selection mode entered by OnSelectStation and left by OnCancelSelect. The
 * cargo tab lists the train's stops in a recyclable list that takes its cells from this class's
 * own pool.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.map;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.utils;
using RecyclableListView;
using meldenex.control;

namespace meldenex.ui.panels
{
    public class UITrain : UIVisible, RecyclableListView.IListItemPool, ITickable
    {
        public static string TargetFull = "Target storage is Full!";
        public static string TargetAlmostFull = "Target storage is almost Full!";

        public static string NoMaterialsAvailable = "No materials available in storage!";
        public static string DisabledStop = "Cargo stop dissabled!";

        public static string TrainFull = "Train storage is full!";
        public static string TrainAlmostFull = "Train storage is almost full!";

        public static string OK = "OK!";
        public static string ERROR = "ERROR!";

        public GameObject CellTemplate;
        public GameObject CellTrackTemplate;

        public HorizontalLayoutGroup HListStops;
        public RecyclableList RList;

        /// <summary>
        /// Raised with Delete when the player removes the train, before the panel closes.
        /// </summary>
        public delegate void RouteEvent(TrainEventType type);

        public RouteEvent routeEvent;

        [HideInInspector]
        public Train train;
        public GameObject SelectFrame;

        public GameObject StationStops;
        public GameObject CargoStops;

        public GameObject addPanel;

        public UIMetroMap metroMap;

        public Button toggleStops;
        public Button toggleStations;

        public Button cancelSelect;
        public Button cancelSelectPanel;
        public Button close;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Stations;
        public Button addStation;
        public Button deleteTrain;
        public Button View;
        public Button selectStation;
        public UIResourceStorage storage;

        public TextMeshProUGUI labelUpdateCost;
        public TextMeshProUGUI labelStorageGain;
        public Button buttonUpdateTrain;

        public Toggle AutoAdd;

        /// <summary>
        /// Idle station cells waiting to be reused.
        /// </summary>
        List<UITrainStop> _pool;
        /// <summary>
        /// Station cells shown now, in route order, so a cell's index is its route index.
        /// </summary>
        List<UITrainStop> _allStops;
        /// <summary>
        /// Idle cargo stop cells handed to RList.
        /// </summary>
        List<UICargoStop> _poolTrack;
        GameObject _poolStorage;

        /// <summary>
        /// Working list of stations; the train only receives it when CreatePath passes it on.
        /// </summary>
        List<TrainStation> route;

        /// <summary>
        /// Set while a station cell is being swapped; null means the next selected station is
        /// appended.
        /// </summary>
        private TrainStation replaceStation;
        private int replaceIndex;
        /// <summary>
        /// True while the map is in station selection mode.
        /// </summary>
        private bool stationSelect;

        void Awake()
        {
            _pool = new List<UITrainStop>();
            _allStops = new List<UITrainStop>();
            _poolTrack = new List<UICargoStop>();

            // Create a GameObject to cache items.
            _poolStorage = new GameObject("PoolStorage");
            // Pooled cells are kept under one inactive object beneath the panel.
            _poolStorage.transform.SetParent(transform, false);
            _poolStorage.SetActive(false);

            route = new List<TrainStation>();

            close.onClick.AddListener(onClose);
            deleteTrain.onClick.AddListener(onDelete);
            selectStation.onClick.AddListener(onStation);
            addStation.onClick.AddListener(OnAddStation);
            cancelSelect.onClick.AddListener(OnCancelSelect);
            cancelSelectPanel.onClick.AddListener(OnCancelSelect);
            toggleStops.onClick.AddListener(OnShowStops);
            toggleStations.onClick.AddListener(OnShowStations);
            buttonUpdateTrain.onClick.AddListener(OnUpdate);

            stationSelect = false;

            SelectFrame.SetActive(false);
            cancelSelectPanel.gameObject.SetActive(false);

            // The panel starts on the stations tab.
            OnShowStations();

            View.onClick.AddListener(() =>
            {
                // Centres the camera on the tile the train is on now.
                FocusOnCoords(train.currenTile.coords);
            });

            AutoAdd.onValueChanged.AddListener(OnToggleAuto);

            RList.onItemLoaded += OnItemLoaded;
        }

        void OnUpdate()
        {
            GameControl.game.UpdateTrain(train);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Returns cells to the pools and leaves selection mode, so the map is not left waiting
            // for a pick after the panel goes away.
            Clear();

            if (stationSelect)
            {
                OnCancelSelect();
            }
        }

        public void TickUpdate()
        {
            storage.SetStorage(train.weight, train.weightLimit);

            labelUpdateCost.text = Formater.FormatNumber(train.updateCost, true);
            // Shows the capacity gained by the next upgrade: the limit at level plus buy amount,
            // minus the current limit. A target limit of 150 against 100 shows "+50".
            labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetTrainLimit(train.level + GameControl.game.GetBuyAmount(train.level)) - train.weightLimit, true);

            // Upgrade is enabled while its cost does not exceed the map's cash.
            buttonUpdateTrain.interactable = train.updateCost <= GameControl.game.map.cash;

            // Cargo cells only tick while the cargo tab is visible; each list item is treated as a
            // UICargoStop.
            if (RList.itemsList != null && CargoStops.gameObject.activeSelf)
            {
                int i = RList.itemsList.Count - 1;
                while (i >= 0)
                {
                    (RList.itemsList[i] as UICargoStop).TickUpdate();
                    i--;
                }
            }
        }

        public void Open(Train train)
        {
            this.train = train;

            Name.text = train.name;

            // A new list, so edits made here don't change train.route directly.
            route = new List<TrainStation>(train.route);

            // The add panel hides once the route holds five stations.
            addPanel.SetActive(route.Count < 5);
            
            OnShowStations();
            UpdateStations();


            TickUpdate();
        }

        private void UpdateStations()
        {
            // Every cell goes back to the pool first, then one cell is built per station in order,
            // keeping cell and route indices aligned.
            ClearStations();

            UITrainStop stop;

            foreach (TrainStation station in route)
            {
                stop = GetSlot();

                stop.transform.SetParent(HListStops.transform, false);

                stop.Setup(station);
                _allStops.Add(stop);
            }

            // Three stations show "3/5".
            Stations.text = route.Count + "/5";
        }

        public void SelectTrainStation(TrainStation trainStation)
        {
            bool update = false;
            if (replaceStation != null)
            {
                int index = replaceIndex;

                // Replacement is refused when the station already sits at that index or next to
                // it, so no station follows itself; with route A, B, C, replacing B with A or C is
                // ignored.
                if(route[index] != trainStation && (index == 0 || route[index - 1] != trainStation) && (index == route.Count - 1 || route[index + 1] != trainStation)) {
                    if (_allStops[index].station == replaceStation)
                    {
                        _allStops[index].Setup(trainStation);
                    }

                    route.RemoveAt(index);
                    route.Insert(index, trainStation);
                    replaceStation = null;

                    update = true;
                }
            }
            else
            {
                // Appending skips a station equal to the last one.
                if (route.Count == 0 || route[route.Count - 1] != trainStation)
                {
                    // This cell joins _allStops, so UpdateStations returns it to the pool before it
                    // builds fresh cells for the whole route.
                    UITrainStop stop = GetSlot();
                    stop.Setup(trainStation);
                    _allStops.Add(stop);
                    route.Add(trainStation);

                    update = true;
                }
            }

            if (update)
            {
                // Cells first, so the warnings CreatePath sets land on the cells shown.
                UpdateStations();

                CreatePath();
            }
            
            // Runs in every case and clears replaceStation, so a refused choice still ends the
            // swap.
            OnCancelSelect();
        }

        public void Clear()
        {
            ClearStations();
            ClearTrackStops();
        }

        public void ClearStations()
        {
            
            int i = 0;
            int len = _allStops.Count;
            for (; i < len; i++)
            {
                ReturnSlot(_allStops[i]);
            }

            _allStops.Clear();

            
        }

        public void ClearTrackStops()
        {
            RList.Clear();
        }

        public void FocusOnCoords(Coords coords)
        {
            GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(coords.row, coords.col), false);
        }

        void OnTrainStationEvent(TrainEventType type, UITrainStop stop)
        {
            switch (type)
            {
                case TrainEventType.Change:
                    replaceStation = stop.station;
                    // The index in _allStops equals the route index because UpdateStations keeps
                    // them aligned.
                    replaceIndex = _allStops.IndexOf(stop);
                    OnSelectStation();
                    break;

                case TrainEventType.DeleteStation:
                    int index = _allStops.IndexOf(stop);
                    // A cell missing from _allStops removes nothing, but the cells are still
                    // rebuilt.
                    if (index != -1)
                    {
                        route.RemoveAt(index);
                    }
                    UpdateStations();

                    CreatePath();
                    break;

                case TrainEventType.ViewStation:
                    FocusOnCoords(stop.station.tile.coords);
                    break;
            }
        }

        void CreatePath()
        {
            // The train gets the route first; the checks below read its result.
            train.CreatePath(route);

            addPanel.SetActive(route.Count < 5);

            int r, rLen = route.Count;
            int s, sLen = _allStops.Count;
            TrainStation test;
            List<Tile> path;

            // With one station or none, old warnings and the cargo list are left as they are.
            if (rLen <= 1)
            {
                return;
            }

            // Old warnings are cleared before testing again.
            s = 0;
            while (s < sLen)
            {
                _allStops[s].ShowWarning(false);
                s++;
            }

            // Legs are checked only when the built path, if any, stops short of the last route
            // station.
            if (!train.hasPath || train.path[train.pathL - 1] != train.route[train.route.Count - 1].tile)
            {
                TrainStation origin = route[0];
                for (r = 1; r < rLen; r++)
                {
                    test = route[r];

                    // Each later station is tested for a path from the first station, not from the
                    // station before it.
                    path = GameControl.game.map.FindPath(origin.tile, test.tile);
                    

                    // The first unreachable station that has a cell gets the warning, and the
                    // method returns, so the cargo list is not rebuilt.
                    if (path == null || path.Count == 0)
                    {
                        s = 0;
                        while (s < sLen)
                        {
                            if (_allStops[s].station == test)
                            {
                                _allStops[s].ShowWarning(true);
                                return;
                            }
                            s++;
                        }
                    }
                }
            }

            UpdateTrackStops();
        }

        public void OnSelectStation()
        {
            // Repeated calls while already selecting do nothing.
            if (!stationSelect)
            {
                stationSelect = true;

                SelectFrame.SetActive(true);
                cancelSelectPanel.gameObject.SetActive(true);

                GameControl.game.TrainStationSelectMode();
            }
        }

        void OnAddStation()
        {
            // Clearing it makes the next pick an append rather than a replacement.
            replaceStation = null;



            OnSelectStation();
        }

        void OnShowStations()
        {
            StationStops.SetActive(true);
            CargoStops.SetActive(false);
        }

        void OnCancelSelect()
        {
            // Cleared even when not selecting, which ends any pending swap.
            replaceStation = null;
            if (stationSelect)
            {
                stationSelect = false;
                SelectFrame.SetActive(false);
                cancelSelectPanel.gameObject.SetActive(false);

                GameControl.game.TileSelectMode();
            }
        }

        void onStation()
        {
            // When the train has a station, selects that station's tile and moves the camera
            // there.
            if (train.station != null)
            {
                GameControl.game.OnSelectTile(train.station.tile);
                GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(train.station.tile.coords.row, train.station.tile.coords.col), false);

            }
        }

        void onClose()
        {
            CloseTrainPanel();
        }

        void onDelete()
        {
            if (routeEvent != null)
            {
                routeEvent(TrainEventType.Delete);
            }
            CloseTrainPanel();
        }

        /// <summary>
        /// Selection mode is dropped before selecting nothing so the map returns to tile select.
        /// The panel is hidden first: selecting nothing keeps a visible train panel up.
        /// </summary>
        void CloseTrainPanel()
        {
            gameObject.SetActive(false);
            Clear();
            if (stationSelect)
            {
                OnCancelSelect();
            }
            GameControl.game.SelectNone();
        }

        void OnToggleAuto(bool value)
        {
            // The toggle writes straight into the train; nothing is kept when no train is set.
            if (train != null)
            {
                train.autoStops = value;
            }
        }

        void OnShowStops()
        {
            StationStops.SetActive(false);
            CargoStops.SetActive(true);

            // Setting isOn can fire OnToggleAuto, which writes the same value back to the train.
            AutoAdd.isOn = train.autoStops;
            UpdateTrackStops();
        }

        void UpdateTrackStops()
        {
            ClearTrackStops();

            // Makes one list entry per train stop; this class serves as the pool through
            // CreateItem and StoreItem.
            RList.Create(train.stops.Count, this);
        }

        /// <summary>
        /// Binds each loaded cell to the train stop at its list index.
        /// </summary>
        void OnItemLoaded(RecyclableListItemBase item)
        {
            (item as UICargoStop).Setup(train.stops[item.Index]);
        }

        void OnTrackStopSelected(UICargoStop stop)
        {
            // A manual pick turns automatic stops off, both on the train and on the toggle.
            train.autoStops = false;
            AutoAdd.isOn = false;
            // Flips the stop on or off and mirrors the new state in its check mark.
            stop.trainStop.enabled = !stop.trainStop.enabled;
            stop.checkMark.SetActive(stop.trainStop.enabled);
        }

        private UITrainStop GetSlot()
        {
            UITrainStop result = null;
            if (_pool.Count > 0)
            {
                // Existing item is available in the pool.
                result = _pool[0];
                // Remove it from the pool list.
                _pool.RemoveAt(0);
                // Set the pooled item active.
                result.gameObject.SetActive(true);
            }
            else
            {
                // No item in pool, create a new one.
                result = Instantiate(CellTemplate).GetComponent<UITrainStop>();
                // Only newly made cells subscribe, so a reused cell never gets the handler twice.
                result.stopSelected += OnTrainStationEvent;
            }

            return result;
        }

        void ReturnSlot(UITrainStop item)
        {
            // Before we put the item in the pool, we need to reparent it to a dummy GameObject.
            // Otherwise the destroy will cause the child items be destroyed along with it.
            item.transform.SetParent(_poolStorage.transform, false);
            // Set the pooled item inactive.
            item.gameObject.SetActive(false);
            // Store the item in our pool.
            item.Clear();
            // The cell is cleared before pooling so that a reused cell shows no old station.
            _pool.Add(item);
        }

        /// <summary>
        /// Reuses the first idle cargo cell or makes a new one; unlike GetSlot, it does not change
        /// the cell's active state.
        /// </summary>
        public RecyclableListItemBase CreateItem()
        {
            UICargoStop result = null;
            if (_poolTrack.Count > 0)
             {
                // Existing item is available in the pool.
                result = _poolTrack[0];
                // Remove it from the pool list.
                _poolTrack.RemoveAt(0);
            }
            else
            {
                // No item in pool, create a new one.
                result = Instantiate(CellTrackTemplate).GetComponent<UICargoStop>();
                // Subscribes once per new cell, as in GetSlot.
                result.stopSelected += OnTrackStopSelected;
            }

            return result;
        }

        public void StoreItem(RecyclableListItemBase item)
        {
            // Cells given back are cleared and kept for the next CreateItem call.
            item.Clear();
            _poolTrack.Add(item as UICargoStop);
        }
    }
}

/*
 * Runs the game from one persistent controller: after login it picks a local or cloud save, builds
 * or loads a Map per area, and ticks the active map once per accumulated second in Update. Most
 * player actions follow one path: check the active map's cash or gameData's tech points, deduct,
 * change the model, redraw the selected tile and save. The map field holds the active entry of
 * maps, and _currentTile holds the selection those actions work on. Offline time, from a pause or
 * since the last save, is capped at TimeMax and replayed through WarpControl, whose completion
 * resumes play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.data;
using meldenex.data.location;
using meldenex.assets;
using meldenex.industry;
using meldenex.industry.buildings;
using meldenex.map;
using meldenex.resources;
using meldenex.tasks.task;
using meldenex.industry.transport;
using meldenex.serialize;
using meldenex.ui;
using meldenex.utils;
using meldenex.tasks;

namespace meldenex.control {
    public class GameControl : MonoBehaviour {

        /// <summary>
        /// Upper bound, in seconds, on offline time that gets replayed; OnApplicationPause and
        /// LoadMap clamp to it, so 43200 seconds (12 hours) is the most a player can earn while
        /// away.
        /// </summary>
        private const int TimeMax = 43200;
        /// <summary>
        /// Compared exactly against the float stored under Fields.Version in OnGameSparksLoaded;
        /// this class only reads it.
        /// </summary>
        private const float _version = 0.59f;
        /// <summary>
        /// Tolerance used when both a cloud and a local save exist. If cloud play time and the
        /// local timestamp differ by at most this much, the larger side wins without asking: cloud
        /// 1000 vs local 1050 gives a gap of 50, and since 1000 &gt;= 1050 is false, the local save
        /// loads. A gap of 200 opens the conflict dialog instead.
        /// </summary>
        private const float expectedProgressLoss = 95f;

        /// <summary>
        /// Singleton reference set by the first instance in Start; later instances destroy
        /// themselves, and other code reaches the controller through this field.
        /// </summary>
        public static GameControl game;

        public HexMap hexMap;
        /// <summary>
        /// Active map. SetMap and ResetGame assign it from maps, and nearly every action and the
        /// tick read it.
        /// </summary>
        public Map map;

        /// <summary>
        /// One map per area. An entry can be null between ResetGame clearing it and CreateMap
        /// rebuilding it, and CreateMap treats a null entry the same as a missing key.
        /// </summary>
        public Dictionary<MapAreaType, Map> maps;

        public meldenex.assets.Values values;
        public WarpControl warp;
        public GameSparksControl gameSparks;
        public UIGameControl uiGame;

        public GameData gameData;
        public TouchCamera touchCamera;

        [HideInInspector]
        public int buyAmount;

        [HideInInspector]
        public TaskControl taskControl;

        /// <summary>
        /// Guard that blocks a second NewGame for 10 seconds after the first one starts.
        /// </summary>
        private bool _startingNewGame;
        private Tile _currentTile;

        /// <summary>
        /// Scratch vector that InScreen reuses on every call instead of creating a new one.
        /// </summary>
        private Vector2 _coordsToScreen;

        /// <summary>
        /// Frame time collected by Update; each whole second is drained as one simulation tick and
        /// the fraction is carried over.
        /// </summary>
        private float _accumulatedDelta;
        /// <summary>
        /// Gate for the tick and for cargo icons. ResumePlay sets it; PausePlay and Clear clear it.
        /// </summary>
        private bool _running;

        /// <summary>
        /// Set to true by OnDetected; in this class only Start sets it back to false. Once true,
        /// Update returns immediately, so the map stops ticking.
        /// </summary>
        private bool _hack;

        /// <summary>
        /// Makes GameSparksLoggedIn start a game load only on the first login after Start.
        /// </summary>
        private bool _loadMap;

        /// <summary>
        /// One-second cooldown flag for the fantastic sound in PlayFantastic.
        /// </summary>
        private bool _fanctastic;

        /// <summary>
        /// Twenty-second cooldown flag for the city reward window opened in OnTaskUpdated.
        /// </summary>
        private bool _cityReward;

        /// <summary>
        /// Raised on every tick and consumed on a later frame without a tick, so UpdateTrainStops
        /// runs on a different frame from the tick work.
        /// </summary>
        private bool _updateTrain;

        /// <summary>
        /// Tick counters: the local save runs every 30 ticks and the remote save every 93 ticks.
        /// </summary>
        private int _autoSave;
        private int _autoSaveRemote;

        /// <summary>
        /// _zeppelinTimer counts ticks up to 60. _zeppelin is how many of those 60-tick checks are
        /// skipped before the zeppelin shows again; DropCrate sets it.
        /// </summary>
        private int _zeppelinTimer;
        private int _zeppelin;

        /// <summary>
        /// Open UI windows in the order they were opened, without duplicates; Escape closes the
        /// last one.
        /// </summary>
        private List<UIWindow> openWindows;

        /// <summary>
        /// Read-only view of the selection. OnSelectTile and OnHighlightTile set it, and
        /// SelectNone, TileSelectMode, Clear and ChangeMap set it to null.
        /// </summary>
        public Tile currentTile
        {
            get { return _currentTile; }
        }

        /// <summary>
        /// Coroutine that waits until the end of the first frame before setting anything up, so the
        /// Start methods of other scene objects have already run.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            // The first instance becomes the singleton and survives scene loads; any other
            // instance destroys its own game object and does nothing else.
            if (game == null)
            {
                game = this;

                _loadMap = true;

                DontDestroyOnLoad(gameObject);

                taskControl = new TaskControl();
                // Task completions come back through OnTaskUpdated, which hands out rewards and
                // moves to the next task.
                taskControl.taskUpdated += OnTaskUpdated;

                // Route search runs as a coroutine owned by this persistent object, so it keeps
                // running across scene loads.
                StartCoroutine(TrainRouteControl.TryToFindPath());

                // Starts in normal selection mode. TileSelectMode, TrainStationSelectMode and
                // DeleteSelectMode later swap which handler receives taps.
                touchCamera.tileSelected += OnSelectTile;

                // Camera map interaction stays off until ResumePlay runs after a game is loaded or
                // created.
                touchCamera.mapMode = false;

                warp = new WarpControl();
                // Warp completion arrives through OnWarp, which calls TimeTraveled to credit cash
                // and restart the tick.
                warp.warpEvent += OnWarp;

                _startingNewGame = false;
                
                SoundManager.SetMusicVolume(0.25f);

                Input.multiTouchEnabled = true;

                maps = new Dictionary<MapAreaType, Map>();
                buyAmount = 1;
                _coordsToScreen = new Vector2();

                openWindows = new List<UIWindow>();

                _hack = false;

                // If speed hacking is detected, OnDetected stops the tick for good.
                SpeedHackDetector.StartDetection(OnDetected);

                uiGame.welcome.Open();
                Debug.Log("StartLoginProcess");
                // Loading continues in GameSparksLoggedIn and then OnGameSparksLoaded; neither is
                // called from this class.
                StartLoginProcess();
            }
            else if (game != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
        }

        /// <summary>
        /// Records when the app goes to the background and replays the elapsed time when it
        /// returns. Does nothing before a game has been created or loaded.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if(gameData == null)
            {
                return;
            }

            if (pause)
            {
                // A default DateTime means no pause has been recorded yet. Otherwise the time is
                // only moved forward, so a stored time later than now is kept.
                if(gameData.lastPauseTime == new System.DateTime())
                {
                    gameData.lastPauseTime = System.DateTime.Now;
                }
                else
                {
                    if(gameData.lastPauseTime < System.DateTime.Now)
                    {
                        gameData.lastPauseTime = System.DateTime.Now;
                    }
                }
            }
            else
            {
                // lastPauseTime is not cleared on resume, so each resume measures from the most
                // recent pause. Example: back after 20 hours gives 72000 seconds, which is clamped
                // to 43200.
                if (gameData.lastPauseTime != new System.DateTime())
                {
                    int travelSeconds = 0;
                    travelSeconds = (int) (System.DateTime.Now.Subtract(gameData.lastPauseTime).TotalSeconds);
                    if(travelSeconds > TimeMax)
                    {
                        travelSeconds = TimeMax;
                    }
                    
                    // Pauses of 30 seconds or less are not replayed, so brief switches away do not
                    // open the time travel overlay.
                    if (travelSeconds > 30)
                    {
                        TimeTravel(travelSeconds);
                    }
                }
            }
        }

        private void StartLoginProcess()
        {
            gameSparks.platform.Login();
        }

        /// <summary>
        /// Called back after login. Only the first call after Start requests the saved game.
        /// </summary>
        public void GameSparksLoggedIn()
        {
            Debug.Log("Logged in");
            if (_loadMap)
            {
                gameSparks.LoadGame();
            }

            _loadMap = false;
        }

        /// <summary>
        /// Chooses what to play once the cloud data has arrived. A fresh GameData is created first,
        /// and the save, remote save and zeppelin counters restart at zero.
        /// </summary>
        public void OnGameSparksLoaded()
        {
            gameData = new GameData();
            _autoSave = 0;
            _autoSaveRemote = 0;
            _zeppelinTimer = 0;

            try
            {
                if (ObscuredPrefs.HasKey(Fields.Version))
                {
                    float localVersion = ObscuredPrefs.GetFloat(Fields.Version);
                    // The float comparison is exact, so any stored version other than 0.59 loads
                    // the local save here, once: the cloud checks below would load it again.
                    if (localVersion != _version && SaveLoadManager.hasSaved)
                    {
                        LoadMapData(false);
                        return;
                    }

                }
                // Choice when the version check does not load: both cloud and local save with a
                // cash key are compared by play time; only a cloud save, or a local save without a
                // cash key, loads the cloud save; only a local save loads it; neither starts a new
                // game.
                if (gameSparks.hasMapData)
                {
                    if (SaveLoadManager.hasSaved)
                    {
                        if (ObscuredPrefs.HasKey(Fields.Cash))
                        {
                            string localCoins = ObscuredPrefs.GetString(Fields.Cash);
                            long localTime = ObscuredPrefs.GetLong(Fields.StartTimeStamp);
                            if (Mathf.Abs(gameSparks.playTime - localTime) <= expectedProgressLoss)
                            {
                                LoadMapData(gameSparks.playTime >= localTime);
                            }
                            else
                            {
                                // Gap larger than expectedProgressLoss: nothing loads here, and
                                // the welcome window shows both sides' coins and times.
                                uiGame.welcome.ShowConflict(localCoins, Formater.FormatTime(localTime), gameSparks.coins, Formater.FormatTime(gameSparks.playTime));
                            }
                        }
                        else
                        {
                            LoadMapData(true);
                        }
                    }
                    else
                    {
                        LoadMapData(true);
                    }
                }
                else if (SaveLoadManager.hasSaved)
                {
                    LoadMapData(false);
                }
                else
                {
                    // Neither a cloud nor a local save exists, so a new game starts.
                    NewGame();
                }
            }
            catch (System.Exception)
            {
                // Any exception while deciding falls back to a new game.
                NewGame();
            }
        }

        /// <summary>
        /// Loads the cloud string when remote is true and the local save otherwise. Then it
        /// schedules the welcome window to close after 5 seconds and triggers the daily reward
        /// check and the player update.
        /// </summary>
        public void LoadMapData(bool remote)
        {
            if (remote)
            {
                Load(gameSparks.mapData);
            }
            else
            {
                Load();
            }
            ClearWelcome();
            gameSparks.CheckDailyReward(false);
            gameSparks.UpdatePlayer();
        }

        /// <summary>
        /// Starts a fresh Earth story game. Any active task is deactivated and all maps are
        /// discarded first. Clear still sees the old map field and clears its buildings, because
        /// maps is replaced before Clear but map is not.
        /// </summary>
        public void NewGame()
        {
            if (_startingNewGame)
            {
                return;
            }
            _startingNewGame = true;
            gameSparks.LogEvent("NewGame");

            // Deactivates the running task so it stops before the maps it refers to are thrown
            // away.
            if(taskControl.currentTask != null)
            {
                taskControl.currentTask.Deactivate();
            }
            maps = new Dictionary<MapAreaType, Map>();

            Clear();            
            gameData.mapArea = MapAreaType.Earth;
            CreateMap(MapAreaType.Earth);
            // CreateMap does not make the map active; SetMap does that and loads its values.
            SetMap(gameData.mapArea);
            taskControl.SetMode(MapType.Story);
            RefreshMap();

            ResumePlay();
            // Written to disk right away, so a restart finds the new game as a local save.
            SaveLoadManager.Save();
            LoadCurrentTask();
            ClearWelcome();

            // The guard is released after 10 seconds whatever happened, so taps during that window
            // are ignored.
            DOVirtual.DelayedCall(10, ()=> {
                _startingNewGame = false;
            });
        }

        /// <summary>
        /// Builds a map only when the area has no entry or a null one, so existing progress is
        /// never replaced. The seed (int)(Random.value * 10000000) falls between 0 and 10,000,000.
        /// </summary>
        public void CreateMap(MapAreaType type)
        {
            if (!maps.ContainsKey(type) || maps[type] == null)
            {
                Map map = new StoryMap((int)(UnityEngine.Random.value * 10000000), type);
                map.InitMap();

                // Stored under the map's own mapArea value rather than the argument.
                maps[map.mapArea] = map;

                // Earth and Mars start with 2,000,000 cash each; any other area starts with
                // whatever InitMap leaves.
                switch (map.mapArea){
                    case MapAreaType.Earth:
                        map.AddCash(2000000);
                        break;
                    case MapAreaType.Mars:
                        map.AddCash(2000000);
                        break;
                }
            }
        }

        /// <summary>
        /// Makes an existing map active. The dictionary indexer throws if the area has no entry, so
        /// CreateMap or a load must come first. The graphics flag is passed on to values.SetValues.
        /// </summary>
        public void SetMap(MapAreaType mapArea, bool graphics = true)
        {
            map = maps[mapArea];
            values.SetValues(map.mapValues, graphics);

            // The special cash counter is shown only on Mars, where it is filled from
            // map.specialCash.
            switch (mapArea)
            {
                case MapAreaType.Earth:
                    uiGame.SpecialCashContainer.SetActive(false);
                    break;
                case MapAreaType.Mars:
                    uiGame.SpecialCashContainer.SetActive(true);
                    uiGame.SpecialCash.text = Formater.FormatNumber(map.specialCash);
                    break;
            }

            // Unlocked content is recalculated for the map's tech level every time a map becomes
            // active.
            map.mapValues.UpdateUnlocked(map.techLevel);
        }

        /// <summary>
        /// Switches the active area. Asking for the area already active does nothing.
        /// </summary>
        public void ChangeMap(MapAreaType mapArea)
        {
            if(gameData.mapArea == mapArea)
            {
                return;
            }
            gameData.mapArea = mapArea;
            // The selected tile and an open train panel belong to the old map, so they are dropped
            // before the switch.
            _currentTile = null;

            hexMap.Clear();
            hexMap.SetSelected(null);
            uiGame.controls.ShowNone();
            SelectNone();
            // Timestamps the map being left, so its offline time is counted from now.
            if(map != null)
            {
                map.lastTimeStamp = System.DateTime.Now;
            }
            SetMap(mapArea);
            // LoadMap runs the offline replay for the newly active map, based on its own last save
            // time.
            LoadMap();
            touchCamera.MoveCameraTo(new Vector3());
            touchCamera.ResetZoom();
        }

        /// <summary>
        /// Resets the active map in exchange for tech points: techs = ceil(cashSession /
        /// TechGoldCost). Example: a cashSession of 2,500,000 and a cost of 1,000,000 give
        /// ceil(2.5) = 3 points. The reset count and session cash are read before Clear and the
        /// rebuild, because the new map starts from scratch.
        /// </summary>
        public void ResetGame(){
            
            int resets = map.resets;
            double techs = System.Math.Ceiling(map.cashSession / map.mapValues.TechGoldCost);
            double techCash = map.cashSession;
            uiGame.techReward.Open(Formater.FormatNumber(techs));
            Clear();
            // The entry is set to null so that CreateMap builds a replacement instead of keeping
            // the old map.
            maps[gameData.mapArea] = null;
            CreateMap(gameData.mapArea);
            // CreateMap only fills the dictionary, so the new map is made active here by hand.
            map = maps[gameData.mapArea];
            // The old session's earnings carry over into the new map as lastSpecialLimit.
            map.lastSpecialLimit = techCash;
            gameData.techPoints += techs;
            map.resets = resets + 1;

            switch (gameData.mapType)
            {
                case MapType.Story:
                    uiGame.TasksControl.SetActive(false);
                    // Story maps get a key after a reset and hide the task panel.
                    map.AddKey();
                    break;
                case MapType.FreePlay:
                    break;
                case MapType.Unlimited:
                    break;
            }

            uiGame.techTree.SelectFirstTab();
            RefreshMap();
            ResumePlay();
            SaveLoadManager.Save();
            
            gameSparks.LogEvent("Reset Game", new Dictionary<string, object>(){
                {"mapArea", gameData.mapArea},
                {"resets", map.resets},
                {"techPoints", gameData.techPoints}
            });
        }

        /// <summary>
        /// Reset granted by a purchase: it grants tech points from the current cash, ceil(cash /
        /// TechGoldCost), and adds a key and a reset, but keeps every building. Example: 450,000
        /// cash at a cost of 100,000 gives 5 points.
        /// </summary>
        public void ResetKeepGame(){
            double techs = System.Math.Ceiling(map.cash / map.mapValues.TechGoldCost);
            
            uiGame.techReward.Open(Formater.FormatNumber(techs));

            gameData.techPoints += techs;

            map.AddKey();
            map.resets++;

            // Save writes only when map.LastSaveSeconds() is above 5, so this can be skipped right
            // after another save.
            Save();
            gameSparks.LogEvent("Reset Game Keep", new Dictionary<string, object>(){
                {"mapArea", gameData.mapArea},
                {"resets", map.resets},
                {"techPoints", gameData.techPoints}
            });
        }

        /// <summary>
        /// Launches a pad's rockets at most once per day: TimeSpan.Days counts whole days, so 23
        /// hours since lastLaunch returns early.
        /// </summary>
        public void LaunchRockets(LaunchPad launchPad)
        {
            TimeSpan diff = DateTime.Now - launchPad.lastLaunch;
            if (diff.Days < 1)
            {
                return;
            }
            long rocktes = launchPad.rockets;
            // With zero rockets nothing changes, and the launch date is not reset.
            if(rocktes > 0)
            {
                map.rocketsLaunched += rocktes;
                launchPad.rockets = 0;
                launchPad.SetLaunchDate();
                // Only Earth launches pay out. Each rocket adds SpecialCashPerRocket to Mars, and
                // Mars is created if it has no entry. Example: 3 rockets at 10 each add 30 special
                // cash.
                switch (map.mapArea)
                {
                    case MapAreaType.Earth:
                        if (!maps.ContainsKey(MapAreaType.Mars))
                        {
                            CreateMap(MapAreaType.Mars);
                        }
                        maps[MapAreaType.Mars].specialCash += (rocktes * map.mapValues.SpecialCashPerRocket);
                        break;
                }
                Save();
            }
        }

        public void ShowDailyReward(int daysInARow)
        {
            uiGame.dailyReward.ShowDailyReward(daysInARow);
        }

        /// <summary>
        /// Rebuilds everything from a save: the local one when importStr is null, otherwise the
        /// given string. Clear runs first and maps is emptied, so the loaders fill a fresh
        /// dictionary.
        /// </summary>
        public void Load(string importStr = null)
        {
            Clear();
            try
            {
                maps = new Dictionary<MapAreaType, Map>();
                if (importStr == null)
                {
                    SaveLoadManager.Load();
                }
                else
                {
                    SaveLoadManager.LoadFromString(importStr);
                }
                gameSparks.LogEvent("LoadGame");
                // The area to activate comes from gameData after the save has been read.
                SetMap(gameData.mapArea);
            }
            catch (Exception ex)
            {
                gameSparks.LogError(ex.Message, ex.StackTrace);
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
            // LoadMap runs even after a failed load.
            LoadMap();
        }

        /// <summary>
        /// Shows the active map and catches up its offline time. The tile refresh runs with
        /// HexTile.Loading set to true, and the flag is turned off again right after.
        /// </summary>
        public void LoadMap()
        {
            hexMap.clouds = 0;
            HexTile.Loading = true;
            RefreshMap();
            HexTile.Loading = false;
            // Time since the map's last save, capped at TimeMax; example: 50000 becomes 43200.
            int seconds = map.LastSaveSeconds();
            if (seconds > TimeMax)
            {
                seconds = TimeMax;
            }
            
            if(gameData.tvBoost)
            {
                uiGame.ShowBoost(true);
            }
            uiGame.buyAmount.OnChange(true);

            gameSparks.LogEvent("LoadGame", new Dictionary<string, object>{
                {"seconds", seconds}
            });
            UpdateNewTech();
            // Recreates the train visuals from the map's train list, walking it from last to
            // first.
            for (int i = map.trains.Count - 1; i >= 0; i--)
            {
                AddMapTrain(map.trains[i]);
            }
            // More than 30 seconds goes through the warp, which resumes play when it finishes;
            // otherwise play resumes now and the task loads.
            if (seconds > 30)
            {
                TimeTravel(seconds);
            }
            else
            {
                ResumePlay();
                LoadCurrentTask();
            }

            SoundManager.PlayMusic("music1");
        }

        /// <summary>
        /// Throttled local save: it writes only when more than 5 seconds have passed by
        /// map.LastSaveSeconds().
        /// </summary>
        public void Save()
        {
            double seconds = map.LastSaveSeconds();
            if (seconds > 5)
            {
                SaveLoadManager.Save();
            }
        }

        /// <summary>
        /// Uploads the current save string with formatted cash, play seconds and LoadManager.VER.
        /// </summary>
        public void SaveRemote()
        {
            // With no save string yet, a local save is tried first to produce one; Save's throttle
            // can still skip it.
            if(SaveLoadManager.SaveString == null || SaveLoadManager.SaveString == string.Empty)
            {
                Save();
            }
            gameSparks.SaveGame(SaveLoadManager.SaveString, Formater.FormatNumber(map.cash, true), gameData.PlaySeconds(), LoadManager.VER.ToString());
        }

        public void OnSaveRemote(string message)
        {
            uiGame.options.LastSaveLabel.text = message;
        }

        public void LoadResource()
        {
        }

        public void LoadUserID()
        {
        }

        /// <summary>
        /// Adds the window once; calling this again does not move it to the end.
        /// </summary>
        public void OpenWindow(UIWindow window)
        {
            if(!openWindows.Contains(window))
            {
                openWindows.Add(window);
            }
        }

        public void CloseWindow(UIWindow window)
        {
            if (openWindows.Contains(window))
            {
                openWindows.Remove(window);
            }
        }

        /// <summary>
        /// Escape handler: closes the most recently opened window, or asks the platform to minimise
        /// when no window is open.
        /// </summary>
        public void CloseLastOpenWindow()
        {
            if (openWindows.Count > 0)
            {
                openWindows[openWindows.Count - 1].CloseWindow();
            }
            else
            {
                gameSparks.platform.Minimize();
            }
        }

        /// <summary>
        /// Full redraw: hexMap is rebuilt from the map, the tiles are updated, then one map view
        /// and UI tick run and the special store is refreshed.
        /// </summary>
        public void RefreshMap()
        {
            hexMap.UpdateMap(map);
            map.UpdateTiles();
            hexMap.TickUpdate();
            uiGame.TickUpdate();
            
            uiGame.UpdateSpecialStore();
        }

        
        /// <summary>
        /// Tasks run only on Earth; on any other area the task panel is hidden. A tutorial task
        /// opens the task window but keeps the panel hidden.
        /// </summary>
        public void LoadCurrentTask()
        {
            if(gameData.mapArea == MapAreaType.Earth)
            {
                taskControl.LoadCurrentTask();
                if (taskControl.currentTask != null)
                {
                    uiGame.tasks.OpenWindow();
                    uiGame.TasksControl.SetActive(taskControl.currentTask.type != TaskType.Tutorial);
                }
                else
                {
                    uiGame.TasksControl.SetActive(false);
                }
            }
            else
            {
                uiGame.TasksControl.SetActive(false);
            }
        }

        /// <summary>
        /// Moves to the next task and opens the task window if there is one.
        /// </summary>
        public void NextTask()
        {
            taskControl.NextTask();
            if (taskControl.currentTask != null)
            {
                uiGame.tasks.OpenWindow();
            }
        }

        /// <summary>
        /// Hides the zeppelin and shows the crate. Unity's integer Random.Range excludes the upper
        /// bound, so _zeppelin is always 2: the next two 60-tick checks count it down and the third
        /// shows the zeppelin.
        /// </summary>
        public void DropCrate()
        {
            _zeppelin = UnityEngine.Random.Range(2, 3);
            hexMap.zeppelin.Hide();
            uiGame.taskOverlays.ZeppelinCrate.Show();
        }

        /// <summary>
        /// Pays 8% of session cash; example: 1,000,000 gives 80,000.
        /// </summary>
        public void ZeppelinReward()
        {
            double cash = map.cashSession * 0.08f;
            map.AddCash(cash);
            uiGame.zeppelinReward.Open(Formater.FormatNumber(cash, true));
        }


        /// <summary>
        /// Spends tech points on a special bonus. A buyAmount below 1 counts as 1 here, so the
        /// per-level mode is not applied. Each case charges only when gameData.techPoints covers
        /// the cost; otherwise nothing changes.
        /// </summary>
        public void TechSpecialBoost(TechSpecialType type)
        {
            double cost = 0;
            int amount = Mathf.Max(1, buyAmount);
            switch (type)
            {
                case TechSpecialType.Boost:
                    // Boost price depends on the amount and the boost levels already bought.
                    cost = values.GetTechGoldExchange(amount, map.boostLevels);
                    if (gameData.techPoints >= cost)
                    {
                        gameData.techPoints -= cost;
                        map.boostLevels += amount;
                        map.UpdateBoost();
                    }
                    break;
                case TechSpecialType.Gold:
                    // Example: a TechGoldCost of 10 and an amount of 5 cost 50 points and pay 5 ×
                    // TechGoldValue cash.
                    cost = values.TechGoldCost * amount;
                    if (gameData.techPoints >= cost)
                    {
                        gameData.techPoints -= cost;
                        map.AddCash(map.mapValues.TechGoldValue * amount, false);
                    }
                    break;
                case TechSpecialType.Key:
                    // Key price depends only on keysSession, and a single key is bought whatever
                    // the amount.
                    cost = values.GetKeyBaseCost(map.keysSession);
                    if (gameData.techPoints >= cost)
                    {
                        gameData.techPoints -= cost;
                        map.AddKey();
                    }
                    break;
                case TechSpecialType.Colonists:
                    cost = values.TechColonistsCost * amount;
                    if (gameData.techPoints >= cost)
                    {
                        gameData.techPoints -= cost;
                        // Colonists are credited to the active map's specialCash.
                        map.specialCash += (values.TechColonistsAmount * amount);
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays the fantastic sound at most once per second; calls inside that second are dropped.
        /// </summary>
        public void PlayFantastic()
        {
            if (!_fanctastic)
            {
                SoundManager.PlaySound("fantastic");
                _fanctastic = true;
                DOVirtual.DelayedCall(1, () =>
                {
                    _fanctastic = false;
                });
            }
        }

        /// <summary>
        /// Handles a finished task. Only the first reward entry of a map task is paid. Every branch
        /// ends in Save, subject to its throttle.
        /// </summary>
        private void OnTaskUpdated(TaskBase task)
        {
            switch (task.type)
            {
                case TaskType.Map:
                    if (task.hasReward)
                    {
                        TaskEntry taskEntry = task.rewards[0];
                        switch (taskEntry.rewardType)
                        {
                            case TaskRewardType.Gold:
                                map.AddCash(taskEntry.amount, false);
                                break;
                            case TaskRewardType.TimeCrystal:
                                gameData.crystals += (int)taskEntry.amount;
                                break;
                        }
                    }
                    NextTask();
                    break;
                // A city task pays cash, gives XP and friendliness to its city and loads that
                // city's next task. The window opens at most once per 20 seconds, but the reward
                // is paid every time.
                case TaskType.Metropolis:
                    MetropolisTask metroTask = (task as MetropolisTask);
                    double cash = metroTask.cashReward;
                    map.AddCash(metroTask.cashReward, false);
                    metroTask.metropolis.AddXP(metroTask.xpReward);
                    metroTask.metropolis.IncreaseFriendliness();
                    metroTask.metropolis.LoadTask(true);

                    if (!_cityReward)
                    {
                        uiGame.cityReward.Open(cash, metroTask);
                        _cityReward = true;
                        DOVirtual.DelayedCall(20, () =>
                        {
                            _cityReward = false;
                        });
                    }
                    break;
                default:
                    NextTask();
                    break;
            }
            Save();
        }

        /// <summary>
        /// Each delivery pays 1% of session cash and completes a current passenger transfer map
        /// task.
        /// </summary>
        public void PassengerDelivered(Metropolis metropolis)
        {
            map.AddCash(map.cashSession * 0.01f, false);
            if (taskControl.currentTask is MapTask && (taskControl.currentTask as MapTask).taskMapType == MapTaskType.PassengerTransfer)
            {
                (taskControl.currentTask as MapTask).Complete();
            }
        }

        /// <summary>
        /// Shows the overlay, stops the tick and starts the warp; the result comes back through
        /// OnWarp and TimeTraveled.
        /// </summary>
        public void TimeTravel(int seconds)
        {
            uiGame.timeTravel.gameObject.SetActive(true);
            PausePlay();
            warp.Jump(seconds);
        }

        /// <summary>
        /// Shortens every launch building's timer by the given seconds.
        /// </summary>
        public void ReduceTimeBuildings(int seconds)
        {
            for (int i = map.launchBuildings.Count - 1; i >= 0; i--)
            {
                map.launchBuildings[i].ReduceLaunchTime(seconds);
            }
        }
        /// <summary>
        /// Finishes a warp: credits the earned cash, redraws and restarts play. The TV boost is
        /// used up by the warped seconds, and the boost badge is hidden once it runs out.
        /// </summary>
        public void TimeTraveled()
        {
            map.AddCash(warp.earnedCash, true);
            RefreshMap();
            ResumePlay();
            if(gameData.tvBoost)
            {
                gameData.DecreaseTVBoost(warp.seconds);
                if(!gameData.tvBoost)
                {
                    uiGame.ShowBoost(false);
                }
            }
            // The summary appears only for warps over a minute; a 45-second warp is credited
            // without it.
            if(warp.seconds > 60)
            {
                uiGame.PlayResumed(warp.seconds, warp.earnedCash);
            }
            LoadCurrentTask();
            Save();
        }

        /// <summary>
        /// Spends tech points on a city's tech boost. The amount comes from GetBuyAmount at the
        /// boost's current level and is charged only if affordable.
        /// </summary>
        public void BoostMetropolis(Metropolis metropolis)
        {
            double techPoints = gameData.techPoints;
            double cost = values.GetTechCost(GetBuyAmount(metropolis.techBoost), metropolis.techBoost);
            if (techPoints >= cost)
            {
                gameData.techPoints -= cost;
                metropolis.IncreaseTechBoost(GetBuyAmount(metropolis.techBoost));
            }
        }

        /// <summary>
        /// Example: a buyAmount of 5 returns 5; a buyAmount of -2 at level 15 returns 30; a
        /// buyAmount of 0 returns 0.
        /// </summary>
        public int GetBuyAmount(int level)
        {
            if(buyAmount > 0)
            {
                return buyAmount;
            }
            else
            {
                return level * (buyAmount * (-1));
            }
        }

        /// <summary>
        /// Frame loop. Nothing runs while paused or after a speed hack detection, and that includes
        /// the Escape key.
        /// </summary>
        private void Update()
        {
            try
            {
                if (!_running || _hack)
                {
                    return;
                }
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    CloseLastOpenWindow();
                }
                _accumulatedDelta += Time.deltaTime;
                // Ticks start only once the total exceeds one second, then every whole second is
                // drained. Example: 2.3 gives two ticks and leaves 0.3; exactly 1.0 waits for the
                // next frame. A long frame runs all of its catch-up ticks at once.
                if (_accumulatedDelta > 1f)
                {
                    while (_accumulatedDelta >= 1f)
                    {
                        _accumulatedDelta--;
                        map.TickUpdate();
                        // Each tick adds the map's per-second income.
                        map.AddCash(map.moneyPS);
                        hexMap.TickUpdate();
                        uiGame.TickUpdate();

                        _autoSave++;
                        // Every 30 ticks the special store is refreshed, negative cash is clamped
                        // to zero and a local save is attempted.
                        if (_autoSave >= 30)
                        {
                            uiGame.UpdateSpecialStore();
                            if (map.cash < 0)
                            {
                                map.cash = 0;
                            }
                            Save();
                            _autoSave = 0;
                        }
                        _autoSaveRemote++;
                        // Every 93 ticks the save is uploaded.
                        if (_autoSaveRemote >= 93)
                        {
                            SaveRemote();
                            _autoSaveRemote = 0;
                        }

                        // The TV boost loses one second per tick, and its badge is hidden once it
                        // runs out.
                        if(gameData.tvBoost)
                        {
                            gameData.DecreaseTVBoost(1);
                            if(!gameData.tvBoost)
                            {
                                uiGame.ShowBoost(false);
                            }
                        }

                        _zeppelinTimer++;
                        // Once per 60 ticks the zeppelin either appears or spends one of its
                        // skipped checks.
                        if(_zeppelinTimer == 60)
                        {
                            if(_zeppelin <= 0)
                            {
                                hexMap.ShowZeppelin();
                            }
                            else
                            {
                                _zeppelin--;
                            }
                            _zeppelinTimer = 0;
                        }

                        // The train stop update is deferred to the next frame that has no tick.
                        _updateTrain = true;
                    }
                }
                else if(_updateTrain)
                {
                    _updateTrain = false;
                    map.UpdateTrainStops();
                }
            }
            catch (Exception ex)
            {
                game.gameSparks.LogError(ex.Message, ex.StackTrace);
                Debug.LogError(ex.Message);
                Debug.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restarts the tick and camera map mode.
        /// </summary>
        public void ResumePlay()
        {
            _running = true;
            touchCamera.mapMode = true;
        }

        /// <summary>
        /// Paid boosters go through the backend purchase, and only the listed types are sent.
        /// ChangeTile first clears the selection and opens a help window; other types are ignored.
        /// </summary>
        public void BuyBooster(BoosterType booster)
        {
            switch (booster)
            {
                case BoosterType.TimeCrystals2:
                case BoosterType.TimeCrystals24:
                case BoosterType.DoubleProduction4:
                case BoosterType.DoubleProduction24:
                case BoosterType.ResetKeep:
                case BoosterType.InstaReplenish:
                case BoosterType.Coins1:
                case BoosterType.Coins2:
                case BoosterType.Coins3:
                case BoosterType.InstaUpgrade:
                case BoosterType.ProductionBoost:
                    gameSparks.BuyItem(booster);
                    break;
                case BoosterType.ChangeTile:
                    SelectNone();
                    uiGame.changeResourceHelp.Open();
                break;
            }
        }
        /// <summary>
        /// Applies a booster's effect. It closes the store first and ends with a throttled save.
        /// </summary>
        public void ActivateBooster(BoosterType booster)
        {
            game.uiGame.store.gameObject.SetActive(false);
            gameSparks.LogEvent("Booster", new Dictionary<string, object>
            {
                {"Name", booster.ToString()}
            });
            switch (booster)
            {
                case BoosterType.TimeCrystals2:
                    gameData.crystals += 2;
                    uiGame.succesfulPurchase.Open(booster, "+2 Time Crystals!");
                    break;
                case BoosterType.TimeCrystals24:
                    gameData.crystals += 24;
                    uiGame.succesfulPurchase.Open(booster, "+24 Time Crystals!");
                    break;
                case BoosterType.DoubleProduction4:

                    gameData.AddTVBoost(14440);
                    uiGame.ShowBoost(true);
                    uiGame.succesfulPurchase.Open(booster, "Double production for 4 Hours!");
                    break;
                case BoosterType.DoubleProduction24:
                    gameData.AddTVBoost(86640);
                    uiGame.ShowBoost(true);
                    uiGame.succesfulPurchase.Open(booster, "Double production for 24 Hours!");
                    break;
                case BoosterType.ChangeTile:
                    // Uses the tile and type chosen in the change resource window, then refreshes
                    // the currently selected tile, which must not be null.
                    map.mapValues.SetBaseResource(uiGame.changeResource.tile, uiGame.changeResource.selectedType);
                    _currentTile.OnTileUpdate();
                    UpdateTile();
                    Save();
                    uiGame.ShowAlert("Changed tile to " + TypeUtil.GetTypeString(uiGame.changeResource.selectedType.ToString()) + "!");
                break;
                case BoosterType.ResetKeep:
                    ResetKeepGame();
                    uiGame.succesfulPurchase.Open(booster, "Map resetted, enjoy your Tech Points!");
                break;

                case BoosterType.TimeCrystals100:
                    gameData.crystals += 100;
                break;
                case BoosterType.InstaReplenish:
                    // Replenishes the selected tile and clears the depleted state and warning of
                    // an extractor on it.
                    if (currentTile != null)
                    {
                        currentTile.ReplenishDepletedResource();
                        if (currentTile.hasBuilding && currentTile.building.type == BuildingType.Extractor)
                        {
                            (currentTile.building as ExtractorBuilding).depleted = false;
                            (currentTile.building as ExtractorBuilding).SetWarning(WarningType.None);
                        }
                        // OnSelectTile returns early for the tile that is already selected, so
                        // this call does not redraw.
                        OnSelectTile(currentTile);
                        uiGame.ShowAlert("Deposits replenished!");
                    }
                break;
                case BoosterType.InstaUpgrade:
                    if(currentTile != null)
                    {
                        // The alert shows for any building, but only a Metropolis has its upgrade
                        // ended.
                        if(currentTile.hasBuilding)
                        {
                            if(currentTile.building.type == BuildingType.Metropolis)
                            {
                                (currentTile.building as Metropolis).EndUpgrade();
                            }
                            uiGame.ShowAlert("City Upgrated!");
                        }
                    }
                break;
                // Coin packs pay multiples of session cash; example: a session of 5,000 gives
                // 500,000 for Coins1.
                case BoosterType.Coins1:
                    double cash1 = map.cashSession * 100;
                    map.AddCash(cash1, false);
                    uiGame.succesfulPurchase.Open(booster, Formater.FormatNumber(cash1, true) + " Coins!");
                break;
                case BoosterType.Coins2:
                    double cash2 = map.cashSession * 2000;
                    map.AddCash(cash2, false);
                    uiGame.succesfulPurchase.Open(booster, Formater.FormatNumber(cash2, true) + " Coins!");
                break;
                case BoosterType.Coins3:
                    double cash3 = map.cashSession * 10000;
                    map.AddCash(cash3, false);
                    uiGame.succesfulPurchase.Open(booster, Formater.FormatNumber(cash3, true) + " Coins!");
                break;
                case BoosterType.SpecialPack1:
                    double cash4 = map.cashSession * 800;
                    map.AddCash(cash4, false);
                    gameData.crystals += 4;
                    uiGame.succesfulPurchase.Open(booster, Formater.FormatNumber(cash4, true));
                    
                break;
                case BoosterType.SpecialPack2:
                    double cash5 = map.cashSession * 1550;
                    map.AddCash(cash5, false);
                    gameData.crystals += 8;
                    uiGame.succesfulPurchase.Open(booster, Formater.FormatNumber(cash5, true));
                break;
                case BoosterType.TimeCrystal:
                    gameData.crystals += 1;
                break;
                // Pays 12.3% of session cash without opening a window.
                case BoosterType.CoinsAssist:
                    double cashAssist = map.cashSession * 0.123f;
                    map.AddCash(cashAssist, false);
                break;

            }
            Save();
        }

        public void ChangeTileType()
        {
            gameSparks.BuyItem(BoosterType.ChangeTile);
        }

        /// <summary>
        /// Builds a building on the selected tile. Each type has its own price, and when cash falls
        /// short the method returns with nothing changed. Cash is deducted directly, not through
        /// AddCash.
        /// </summary>
        public void Create(BuildingType buildingType, ResourceType type = ResourceType.NULL)
        {
            Building building = null;
            double cost;

            switch (buildingType)
            {
                case BuildingType.Extractor:
                    // Extractors get pricier with each extractor of the same resource: two
                    // existing iron extractors price the new one at index 3.
                    int cnt = 0;
                    for (int i = game.map.extractorsBuildings.Count - 1; i >= 0; i--)
                    {
                        if (game.map.extractorsBuildings[i].resource.type == _currentTile.resource.type)
                        {
                            cnt++;
                        }
                    }
                    cost = values.GetExtractorBaseCost(
                        map.mapValues.techValues.resources[currentTile.resource.type].baseCost,
                        cnt + 1);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new ExtractorBuilding(
                            _currentTile,
                            map.mapValues.techValues.resources[_currentTile.resource.type]);

                        // For extractors, type becomes the tile's resource, so AddBuilding updates
                        // tech level and availability for that resource.
                        type = _currentTile.resource.type;
                    }
                    else
                    {
                        return;
                    }
                    break;
                case BuildingType.Factory:
                    Resource factoryResource = map.mapValues.techValues.resources[type];
                    // A factory costs the fixed base cost of the resource it makes.
                    cost = factoryResource.baseCost;
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new FactoryBuilding(
                            _currentTile,
                            factoryResource);
                    }
                    else
                    {
                        return;
                    }

                    break;
                case BuildingType.Station:
                    // Stations, tracks, fabricators, launch pads and warehouses are priced by how
                    // many of that kind already exist.
                    cost = values.GetStationBaseCost(map.trainStations.Count);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new TrainStation(_currentTile);
                    }
                    else
                    {
                        return;
                    }
                    break;                
                case BuildingType.Tracks:
                    cost = values.GetTracksBaseCost(map.trainTracks.Count);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new TrainTracks(_currentTile);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case BuildingType.Fabricator:
                    cost = values.GetFabricatorBaseCost(map.fabricatorBuildings.Count);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new Fabricator(_currentTile);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case BuildingType.LaunchPad:
                    cost = values.GetLaunchPadBaseCost(map.launchBuildings.Count);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new LaunchPad(_currentTile);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case BuildingType.Warehouse:
                    cost = values.GetWarehouseBaseCost(map.warehouseBuildings.Count);
                    if (cost <= map.cash)
                    {
                        map.cash -= cost;
                        building = new Warehouse(_currentTile);
                    }
                    else
                    {
                        return;
                    }
                    break;
            }
            AddBuilding(building, type);
            Save();            
        }

        /// <summary>
        /// Stops the tick and camera map mode; used for time travel.
        /// </summary>
        public void PausePlay()
        {
            _running = false;
            touchCamera.mapMode = false;
        }

        /// <summary>
        /// Each mode subscribes its own handler and unsubscribes the other two; unsubscribing a
        /// handler that isn't attached does nothing.
        /// </summary>
        public void TileSelectMode()
        {
            touchCamera.tileSelected += OnSelectTile;
            touchCamera.tileSelected -= OnTrainStationSelectTile;
            touchCamera.tileSelected -= OnDeleteTile;
            _currentTile = null;
        }

        public void TrainStationSelectMode()
        {
            touchCamera.tileSelected -= OnSelectTile;
            touchCamera.tileSelected += OnTrainStationSelectTile;
            touchCamera.tileSelected -= OnDeleteTile;
        }

        public void DeleteSelectMode()
        {
            touchCamera.tileSelected -= OnSelectTile;
            touchCamera.tileSelected -= OnTrainStationSelectTile;
            touchCamera.tileSelected += OnDeleteTile;
        }

        /// <summary>
        /// Clears the selection and redraws the tile panel with no tile.
        /// </summary>
        public void SelectNone()
        {
            _currentTile = null;
            UpdateTile();
        }
        /// <summary>
        /// Tapping the already selected tile is ignored. For a new tile, the panel is cleared and
        /// the building's values are recalculated before the panel redraws.
        /// </summary>
        public void OnSelectTile(Tile tile)
        {
            if (_currentTile != tile) {
                uiGame.ClearTile();
                _currentTile = tile;
                
                if (_currentTile.building != null)
                {
                    _currentTile.building.UpdateValues();
                }
                UpdateTile();
                uiGame.TickUpdate();
                hexMap.SetSelected(tile);
            }
        }

        /// <summary>
        /// Moves the selection and the highlight without touching the UI panels.
        /// </summary>
        public void OnHighlightTile(Tile tile)
        {
            if (_currentTile != tile) {
                _currentTile = tile;
                hexMap.SetSelected(tile);
            }
        }

        /// <summary>
        /// In station selection mode, only taps on train stations reach the train panel; other
        /// tiles are ignored.
        /// </summary>
        public void OnTrainStationSelectTile(Tile tile)
        {
            if(tile.hasBuilding && tile.building is TrainStation)
            {
                uiGame.controls.train.SelectTrainStation(tile.building as TrainStation);
            }
        }

        public void OnDeleteTile(Tile tile)
        {
            uiGame.massDelete.OnSelectTile(tile);
        }

        /// <summary>
        /// Changes the buy amount, then recalculates the selected building's values and redraws the
        /// tile panel.
        /// </summary>
        public void SetBuyAmount(int amount)
        {
            buyAmount = amount;
            uiGame.ClearTile();
            if(_currentTile != null && _currentTile.building != null)
            {
                _currentTile.building.UpdateValues();
            }
            UpdateTile();
        }

        /// <summary>
        /// Uses one key to explore the selected area on a story map; without a key nothing happens.
        /// It also completes a current area unlock map task.
        /// </summary>
        public void UnlockArea(UnlockBuilding unlockArea)
        {
            if (map.keys < 1)
            {
                return;
            }

            map.keys--;
            (map as StoryMap).ExploreArea(unlockArea.tile.area);
            if(taskControl.currentTask is MapTask && (taskControl.currentTask as MapTask).taskMapType == MapTaskType.AreaUnlock)
            {
                taskControl.currentTask.Complete();
            }
            
            SelectNone();
            RefreshMap();
        }

        /// <summary>
        /// Cargo animation only; it is skipped while paused, for example during a warp, or when
        /// icons are turned off.
        /// </summary>
        public void AddMovingCargo(bool loading, Train train, Cargo cargo, int index)
        {
            if (!_running || !gameData.showIcons)
            {
                return;
            }
            hexMap.AddCargo(loading, train, cargo, index);
        }
        public void AddDirectMovingCargo(Building building, Building target, ResourceType type, long amount)
        {
            if (!_running || !gameData.showIcons)
            {
                return;
            }
            hexMap.AddDirectCargo(building, target, type, amount);
        }
        /// <summary>
        /// Tile position is col × HexMap.TileWidth by row × HexMap.TileH75, tested against the
        /// camera rectangle. Example: col 3, row 2 gives (3 × TileWidth, 2 × TileH75).
        /// </summary>
        public bool InScreen(Coords coords)
        {            
            _coordsToScreen.Set(coords.col * HexMap.TileWidth, coords.row * HexMap.TileH75);
            return touchCamera.CameraRect.Contains(_coordsToScreen);
        }

        /// <summary>
        /// Buys a train priced by the number of existing trains and returns null when cash falls
        /// short. The new train starts on a route with only this station.
        /// </summary>
        public Train CreateTrain(TrainStation trainStation)
        {
            double cost = values.GetTrainBaseCost(map.trains.Count);
            if (cost > map.cash)
            {
                return null;
            }
            map.cash -= cost;
            Train train = new Train();
            trainStation.AddTrain(train);
            map.AddTrain(train);
            train.SetPath(null, new List<TrainStation>() { trainStation });
            
            if (trainStation != null)
            {
                train.currenTile = trainStation.tile;
            }
            Save();
            return train;
        }

        /// <summary>
        /// Returns the train's cargo first, then removes its visual and the model.
        /// </summary>
        public void RemoveTrain(Train train)
        {
            train.ReturnAllCargo();
            hexMap.RemoveTrain(train);
            map.RemoveTrain(train);
        }

        /// <summary>
        /// Places a building on the selected tile. If the resource raises the tech level, the level
        /// goes up and a popup shows the tech tab found by normalising techLevel - 1 after the
        /// increase.
        /// </summary>
        public void AddBuilding(Building building, ResourceType type = ResourceType.NULL)
        {
            if(map.mapValues.UpdateTechLevel(map.techLevel, type))
            {
                map.IncreaseTechLevel();
                int tabNumber;
                map.mapValues.NormalizeTechLevel(map.techLevel - 1, out tabNumber);
                ResourceType tabResource = map.mapValues.techTreeTabs[tabNumber];
                uiGame.techLevelUp.Open(values.resourceIcons.ResolveType(tabResource), TypeUtil.GetTypeString(tabResource.ToString()));
            }
            map.AddBuilding(_currentTile, building, true);
            map.mapValues.UpdateAvailable(type);
            // Values are recalculated after the building is on the map.
            building.UpdateValues();
            UpdateTile();
            UpdateNewTech();
        }

        private void UpdateNewTech()
        {
            if(map != null)
            {
                uiGame.UpdateNewTech(map.mapValues.newMaterials);
            }
        }

        public void ConfirmDeleteBuilding()
        {
            uiGame.OpenDeleteConfirm();
        }

        /// <summary>
        /// Deletes the selected tile's building and saves; an empty tile does nothing.
        /// </summary>
        public void DeleteBuilding()
        {
            if (_currentTile.hasBuilding)
            {
                map.DeleteBuilding(_currentTile);
                UpdateTile();
                Save();
            }
        }

        /// <summary>
        /// Upgrades by GetBuyAmount levels for building.updateCost cash. Example on Mars: with
        /// buyAmount -1 at level 8, 8 special cash is needed as well.
        /// </summary>
        public void UpdateBuilding(Building building)
        {
            bool upgradable = map.cash >= building.updateCost;
            switch (map.mapArea)
            {
                case MapAreaType.Mars:
                    // On Mars, an upgrade also costs one special cash per level bought, and both
                    // costs must be covered.
                    upgradable = upgradable && GetBuyAmount(building.level) <= map.specialCash;
                    break;
            }
            if (upgradable)
            {
                map.cash -= building.updateCost;
                switch (map.mapArea)
                {
                    case MapAreaType.Mars:
                        map.specialCash -= GetBuyAmount(building.level);
                        break;
                }
                building.IncreaseLevel(GetBuyAmount(building.level));
                _currentTile.OnBuildingUpgrade();
                UpdateTile();
                Save();
            }
        }

        public void AddMapTrain(Train trainData)
        {
            hexMap.AddTrain(trainData);
        }


        /// <summary>
        /// Extractor storage upgrade: it charges cash, then redraws the tile and saves.
        /// </summary>
        public void UpdateStorage(ExtractorBuilding building)
        {           
            if (map.cash >= building.storage.updateCost)
            {
                map.cash -= building.storage.updateCost;
                building.storage.IncreaseLevel(GetBuyAmount(building.storage.level));
                UpdateTile();
                Save();
            }
        }

        /// <summary>
        /// Generic storage upgrade; it neither redraws the tile nor saves.
        /// </summary>
        public void UpdateStorage(industry.buildings.Storage storage)
        {
            if (map.cash >= storage.updateCost)
            {
                map.cash -= storage.updateCost;
                storage.IncreaseLevel(GetBuyAmount(storage.level));
            }
        }

        /// <summary>
        /// Factory ingredient storages are keyed by ingredient type; this one upgrades the storage
        /// for the first ingredient.
        /// </summary>
        public void UpdateCraftingStorage1(FactoryBuilding building)
        {           
            industry.buildings.Storage storage = building.factoryStorages[building.factoryResource.ingredient1.type];
            if (map.cash >= storage.updateCost)
            {
                map.cash -= storage.updateCost;
                storage.IncreaseLevel(GetBuyAmount(storage.level));
                UpdateTile();
                Save();
            }
        }
        /// <summary>
        /// Same as the first ingredient, for the second.
        /// </summary>
        public void UpdateCraftingStorage2(FactoryBuilding building)
        {
            industry.buildings.Storage storage = building.factoryStorages[building.factoryResource.ingredient2.type];
            if (map.cash >= storage.updateCost)
            {
                map.cash -= storage.updateCost;
                storage.IncreaseLevel(GetBuyAmount(storage.level));
                UpdateTile();
                Save();
            }
        }

        /// <summary>
        /// Train upgrade; charged and saved without redrawing the tile.
        /// </summary>
        public void UpdateTrain(Train train)
        {            
            if (map.cash >= train.updateCost)
            {                
                map.cash -= train.updateCost;
                train.IncreaseLevel(GetBuyAmount(train.level));
                Save();
            }
        }

        /// <summary>
        /// Off shows the Off warning; any other mode clears the warning, whatever it was.
        /// </summary>
        public void UpdateBuildingMode(ExtractorBuilding building, BuildingMode mode)
        {
            building.mode = mode;
            if(mode == BuildingMode.Off)
            {
                building.SetWarning(WarningType.Off);
            }
            else
            {
                building.SetWarning(WarningType.None);
            }
            UpdateTile();
            Save();
        }

        /// <summary>
        /// Costs 5 cola and replenishes the selected tile through the InstaReplenish booster. The
        /// event logs the resource of _currentTile.
        /// </summary>
        public void ReplenishDeposits(Tile tile)
        {
            if(gameData.cola < 5)
            {
                uiGame.OnNotEnoughCola();
                return;
            }
            gameData.cola -= 5;
            ActivateBooster(BoosterType.InstaReplenish);
            
            gameSparks.LogEvent("Booster", new Dictionary<string, object> { 
                {"Name", "InstaReplenish"}, 
                {"Type", _currentTile.resource.type.ToString()}
            });
        }

        /// <summary>
        /// An open train panel takes priority: the name goes to that train and its visual;
        /// otherwise it goes to the selected building.
        /// </summary>
        public void SetBuildingName(string newName)
        {
            if(uiGame.controls.train.gameObject.activeSelf)
            {
                uiGame.controls.train.train.name = newName;
                uiGame.controls.train.Name.text = newName;
                hexMap.UpdateTrain(uiGame.controls.train.train);
            }
            else if(_currentTile != null && _currentTile.hasBuilding)
            {
                _currentTile.building.name = newName;
                UpdateTile();
            }
        }
        /// <summary>
        /// Reads the name from the same place SetBuildingName writes to, or returns empty when
        /// there is neither a train panel nor a building.
        /// </summary>
        public string GetBuildingName()
        {
            if (uiGame.controls.train.gameObject.activeSelf)
            {
                return uiGame.controls.train.train.name;
            }
            else if (_currentTile != null && _currentTile.hasBuilding)
            {
                return _currentTile.building.name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Tears down the current game's view and selection and stops the tick before a new or
        /// loaded map arrives.
        /// </summary>
        private void Clear()
        {
            _currentTile = null;
            if(map != null)
            {
                map.mapValues.ClearBuildings();
            }            
            hexMap.Clear();
            hexMap.SetSelected(null);
            // A train panel left open belongs to the old map too.
            uiGame.controls.ShowNone();
            SelectNone();
            // These static counters restart at zero, so IDs in the next map start from zero again.
            Tile.IDCOUNT = 0;
            Train.IDCOUNT = 0;
            Building.IDCOUNT = 0;
            Area.IDCOUNT = 0;
            _running = false;
            touchCamera.mapMode = false;

            uiGame.buyAmount.ResetUI();
            UpdateNewTech();
            // SetBuyAmount runs after the buy amount UI is reset, so the field and the panel both
            // return to 1.
            SetBuyAmount(1);
            touchCamera.MoveCameraTo(new Vector3());
            touchCamera.ResetZoom();
        }

        /// <summary>
        /// Passes the selection to the UI, which is null after SelectNone.
        /// </summary>
        private void UpdateTile()
        {
            uiGame.UpdateTile(_currentTile);
        }

        /// <summary>
        /// Only the Complete warp event is handled; it finishes time travel.
        /// </summary>
        private void OnWarp(WarpEventType type)
        {
            switch(type)
            {
                case WarpEventType.Complete:
                    TimeTraveled();
                    break;
            }
        }

        /// <summary>
        /// Closes the welcome window 5 seconds later, leaving it on screen while the game appears.
        /// </summary>
        private void ClearWelcome()
        {
            if(uiGame.welcome != null)
            {
                DOVirtual.DelayedCall(5, () =>
                {
                    uiGame.welcome.Close();
                });
            }            
        }
        
        /// <summary>
        /// Speed hack callback: it stops the tick from then on and logs the event.
        /// </summary>
        private void OnDetected()
        {
            _hack = true;
            gameSparks.LogEvent("Speed Hack");
        }    
    }
}

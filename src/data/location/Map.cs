using System;
using System.Collections;
using System.Collections.Generic;
using meldenex.assets.values;
using meldenex.control;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.resources;
using meldenex.serialize;
using meldenex.utils;

namespace meldenex.data.location {

    /// <summary>
    /// The tiles, areas, buildings and trains of one planet, with its money, keys and tech level.
    /// Subclasses decide how areas are laid out and create the first ones in InitMap.
    /// </summary>
    public abstract class Map : ISerializable {

        #region GENERAL VALUES
        public int seed;
        public MapAreaType mapArea;
        public MapValues mapValues;

        /// <summary>
        /// Spendable money; it may go negative until GameControl clamps it before a save.
        /// </summary>
        public double cash;
        /// <summary>
        /// Money earned on this map since it was created; rewards computed from it are paid
        /// outside it, so they do not feed back into tech points.
        /// </summary>
        public double cashSession;
        public double lifeTimeCash;
        public double specialCash;
        public double rocketsLaunched;
        /// <summary>
        /// Income of the last tick, collected from the buildings' sales.
        /// </summary>
        public double moneyPS;
        public double lastSpecialLimit;

        public int keys;
        public int keysSession;
        public int resets;
        public int techLevel;
        public int boostLevels;
        /// <summary>
        /// Production multiplier of the whole map: each boost level adds a tenth of a percent.
        /// </summary>
        public float boost;

        public DateTime lastTimeStamp;
        protected bool loading;
        #endregion

        #region COLLECTIONS
        public Dictionary<int, Area> idAreas;
        public Dictionary<int, Dictionary<int, Area>> areas;
        public Dictionary<int, Tile> idTiles;
        /// <summary>
        /// Saved building id to live building, filled while loading so trains and cargo can find
        /// their buildings again.
        /// </summary>
        public Dictionary<int, Building> idBuildings;
        protected Dictionary<int, Dictionary<int, Tile>> tiles;

        public List<Train> trains;
        public List<TrainStation> trainStations;
        public List<TrainTracks> trainTracks;
        public List<ExtractorBuilding> extractorsBuildings;
        public List<FactoryBuilding> factoryBuildings;
        public List<Metropolis> metropolisBuildings;
        public List<Fabricator> fabricatorBuildings;
        public List<LaunchPad> launchBuildings;
        public List<Warehouse> warehouseBuildings;
        #endregion

        /// <summary>
        /// Creates no tile or area: InitMap builds a new map and Deserialize restores a saved one.
        /// </summary>
        protected Map(int seed, MapAreaType mapArea) {
            this.seed = seed;
            this.mapArea = mapArea;
            this.techLevel = 1;
            this.boost = 1;
            this.lastTimeStamp = DateTime.Now;

            this.idAreas = new Dictionary<int, Area>();
            this.areas = new Dictionary<int, Dictionary<int, Area>>();
            this.idTiles = new Dictionary<int, Tile>();
            this.idBuildings = new Dictionary<int, Building>();
            this.tiles = new Dictionary<int, Dictionary<int, Tile>>();

            this.trains = new List<Train>();
            this.trainStations = new List<TrainStation>();
            this.trainTracks = new List<TrainTracks>();
            this.extractorsBuildings = new List<ExtractorBuilding>();
            this.factoryBuildings = new List<FactoryBuilding>();
            this.metropolisBuildings = new List<Metropolis>();
            this.fabricatorBuildings = new List<Fabricator>();
            this.launchBuildings = new List<LaunchPad>();
            this.warehouseBuildings = new List<Warehouse>();
        }

        public abstract void InitMap();

        #region AREAS
        public abstract Area GetArea(int row, int col);

        public abstract Area GetAreaId(int aid);

        public virtual Area GetAreaByLevel(int level) {
            return null;
        }

        public virtual void SetArea(Area area) {
            this.idAreas[area.id] = area;
            area.map = this;
        }

        /// <summary>
        /// Counted from the explored areas, so unexplored ones can sit one level above it.
        /// </summary>
        public int unlockedAreas {
            get {
                int count = 0;
                foreach (Area area in this.idAreas.Values) {
                    if (area.explored) {
                        count++;
                    }
                }
                return count;
            }
        }
        #endregion

        #region TILES
        /// <summary>
        /// Creates the row on first use; callers test the columns with ContainsKey.
        /// </summary>
        protected Dictionary<int, Tile> GetRow(int row) {
            if (!this.tiles.ContainsKey(row)) {
                this.tiles[row] = new Dictionary<int, Tile>();
            }
            return this.tiles[row];
        }

        /// <summary>
        /// Returns null where no tile was created; it never creates one.
        /// </summary>
        public Tile GetTile(int row, int col) {
            Dictionary<int, Tile> tileRow;
            Tile tile = null;
            if (this.tiles.TryGetValue(row, out tileRow)) {
                tileRow.TryGetValue(col, out tile);
            }
            return tile;
        }

        public Tile GetTileById(int id) {
            Tile tile;
            this.idTiles.TryGetValue(id, out tile);
            return tile;
        }

        public void SetTile(Tile tile) {
            GetRow(tile.coords.row)[tile.coords.col] = tile;
            this.idTiles[tile.id] = tile;
        }

        /// <summary>
        /// A tile given no resource draws its deposit from the map values by its terrain. The tile
        /// is neither registered nor added to an area here.
        /// </summary>
        public virtual Tile CreateTile(TileType type, Coords coords, TileResource manualResource = null) {
            Tile tile = new Tile(type, coords, manualResource);
            if (manualResource == null) {
                this.mapValues.CreateResource(tile);
            }
            return tile;
        }

        /// <summary>
        /// Null off the map; Direction.C leaves the coordinates unchanged and gives the tile itself.
        /// </summary>
        public Tile Neighboor(Tile tile, Direction direction) {
            int row = tile.coords.row;
            int col = tile.coords.col;
            Coords.Neighboor(ref row, ref col, direction);
            return GetTile(row, col);
        }

        public void UpdateTiles() {
            foreach (Tile tile in this.idTiles.Values) {
                tile.OnTileUpdate();
            }
        }
        #endregion

        #region BUILDINGS
        /// <summary>
        /// The kind list a building type is kept in; unlock buildings are kept in none, since
        /// exploring removes them from their tiles directly.
        /// </summary>
        private IList BuildingList(BuildingType type) {
            switch (type) {
                case BuildingType.Extractor: return this.extractorsBuildings;
                case BuildingType.Factory: return this.factoryBuildings;
                case BuildingType.Station: return this.trainStations;
                case BuildingType.Tracks: return this.trainTracks;
                case BuildingType.Metropolis: return this.metropolisBuildings;
                case BuildingType.LaunchPad: return this.launchBuildings;
                case BuildingType.Fabricator: return this.fabricatorBuildings;
                case BuildingType.Warehouse: return this.warehouseBuildings;
            }
            return null;
        }

        /// <summary>
        /// While loading, the neighbour links are left to DeserializeFinalize, which makes them
        /// once every building exists.
        /// </summary>
        public virtual void AddBuilding(Tile tile, Building building, bool informNeighboors = true) {
            tile.AddBuilding(building);
            IList list = BuildingList(building.type);
            if (list != null) {
                list.Add(building);
            }
            this.mapValues.SetBuilding(building.GetProductionType());

            if (informNeighboors && !this.loading) {
                UpdateDirectTransfers(tile, building);
            }
        }

        /// <summary>
        /// Nothing is refunded. Links, stops and cargo that use the building are dropped while it
        /// is still on the tile; trains over removed tracks look for a new path once it is gone.
        /// </summary>
        public void DeleteBuilding(Tile tile) {
            Building building = tile.building;
            IList list = BuildingList(building.type);
            if (list != null) {
                list.Remove(building);
            }
            RemoveDirectNeighboors(tile, building);
            DeleteTrackNeighboors(tile);
            tile.DeleteBuilding();
            if (building is TrainTracks) {
                for (int i = this.trains.Count - 1; i >= 0; i--) {
                    this.trains[i].TracksDeleted(tile, building as TrainTracks);
                }
            }
        }

        /// <summary>
        /// Whether source hands goods straight to target: what it produces, every warehouse slot,
        /// or a city's engineers, as long as target asks for that type.
        /// </summary>
        private static bool Feeds(Building source, Building target) {
            if (!(source is ExtractorBuilding) || source == target) {
                return false;
            }
            Warehouse warehouse = source as Warehouse;
            if (warehouse != null) {
                return warehouse.storageTypes.Exists(target.HasCraftingRequirement);
            }
            ResourceType type = (source is Metropolis) ? ResourceType.Engineer : source.GetProductionType();
            return type != ResourceType.NULL && target.HasCraftingRequirement(type);
        }

        /// <summary>
        /// Links the building with its six neighbours both ways, and drops the links that no longer
        /// apply, e.g. after a warehouse slot or a city task changed. Trains running past the tile
        /// look for stops again, as what the building takes or gives may have changed.
        /// </summary>
        public void UpdateDirectTransfers(Tile tile, Building building) {
            for (int j = 0; j < 6; j++) {
                Tile neighboor = Neighboor(tile, (Direction)j);
                if (neighboor == null || !neighboor.hasBuilding) {
                    continue;
                }
                Building other = neighboor.building;
                if (other is TrainTracks && !this.loading) {
                    for (int i = this.trains.Count - 1; i >= 0; i--) {
                        this.trains[i].TrackNeighboorAdded(neighboor);
                    }
                }
                if (other is ExtractorBuilding) {
                    if (Feeds(other, building)) {
                        (other as ExtractorBuilding).AddDirectCargo(building);
                    } else {
                        (other as ExtractorBuilding).RemoveDirectCargo(building);
                    }
                }
                if (building is ExtractorBuilding) {
                    if (Feeds(building, other)) {
                        (building as ExtractorBuilding).AddDirectCargo(other);
                    } else {
                        (building as ExtractorBuilding).RemoveDirectCargo(other);
                    }
                }
            }
        }

        public void RemoveDirectNeighboors(Tile tile, Building building) {
            for (int j = 0; j < 6; j++) {
                Tile neighboor = Neighboor(tile, (Direction)j);
                if (neighboor == null || !neighboor.hasBuilding) {
                    continue;
                }
                if (neighboor.building is ExtractorBuilding) {
                    (neighboor.building as ExtractorBuilding).RemoveDirectCargo(building);
                }
                if (building is ExtractorBuilding) {
                    (building as ExtractorBuilding).RemoveDirectCargo(neighboor.building);
                }
            }
        }

        /// <summary>
        /// Trains running past the tile drop the stops and cargo that use its building.
        /// </summary>
        public void DeleteTrackNeighboors(Tile tile) {
            for (int j = 0; j < 6; j++) {
                Tile neighboor = Neighboor(tile, (Direction)j);
                if (neighboor != null && neighboor.building is TrainTracks) {
                    for (int i = this.trains.Count - 1; i >= 0; i--) {
                        this.trains[i].TrackNeighboorDeleted(neighboor, tile);
                    }
                }
            }
        }
        #endregion

        #region TRAINS
        public void AddTrain(Train train) {
            this.trains.Add(train);
        }

        /// <summary>
        /// The train stays listed at its station; the caller removes it there.
        /// </summary>
        public void RemoveTrain(Train train) {
            this.trains.Remove(train);
        }

        public void UpdateTrainStops() {
            for (int i = this.trains.Count - 1; i >= 0; i--) {
                this.trains[i].UpdateStops();
            }
        }

        /// <summary>
        /// Null when no track connects the two tiles. AStar shares its node pool, so searches run
        /// one at a time.
        /// </summary>
        public List<Tile> FindPath(Tile from, Tile to) {
            return new AStar(this).FindPath(from, to);
        }
        #endregion

        #region ECONOMY
        /// <summary>
        /// One second of the economy: every building works, the sales are collected into moneyPS
        /// (doubled by the TV boost), then the trains move, start again from the beginning of
        /// their path once stopped at its end, and unload where they stand.
        /// </summary>
        public void TickUpdate() {
            this.moneyPS = 0;
            TickBuildings(this.extractorsBuildings);
            TickBuildings(this.factoryBuildings);
            TickBuildings(this.metropolisBuildings);
            TickBuildings(this.warehouseBuildings);
            TickBuildings(this.launchBuildings);
            TickBuildings(this.fabricatorBuildings);
            TickBuildings(this.trainStations);
            TickBuildings(this.trainTracks);
            this.moneyPS *= GameControl.game.gameData.boostGoldMultiplier;

            for (int i = this.trains.Count - 1; i >= 0; i--) {
                Train train = this.trains[i];
                if (train.stopped && train.hasPath) {
                    train.StartTrip();
                }
                train.TickUpdate();
                if (!train.stopped) {
                    train.CheckForUnloadCargo();
                }
            }
        }

        private void TickBuildings<T>(List<T> buildings) where T : Building {
            for (int i = buildings.Count - 1; i >= 0; i--) {
                buildings[i].TickUpdate();
                ExtractorBuilding extractor = buildings[i] as ExtractorBuilding;
                if (extractor != null) {
                    this.moneyPS += extractor.management.GetMoneyPS();
                }
            }
        }

        /// <summary>
        /// Session cash only counts money earned on the map: rewards worked out from the session
        /// cash pass false, e.g. coin packs, so they do not raise their own base.
        /// </summary>
        public void AddCash(double amount, bool session = true) {
            this.cash += amount;
            this.lifeTimeCash += amount;
            if (session) {
                this.cashSession += amount;
            }
        }

        public void AddKey() {
            this.keys++;
            this.keysSession++;
        }

        /// <summary>
        /// Unlocks follow at once, so the new tech opens without a map switch.
        /// </summary>
        public void IncreaseTechLevel() {
            this.techLevel++;
            this.mapValues.UpdateUnlocked(this.techLevel);
        }

        /// <summary>
        /// 0 levels give 1 (100%), 10 levels give 1.01.
        /// </summary>
        public void UpdateBoost() {
            this.boost = 1 + this.boostLevels * 0.001f;
        }

        /// <summary>
        /// Whole seconds since lastTimeStamp, kept within int.
        /// </summary>
        public int LastSaveSeconds() {
            return (int)Math.Min(int.MaxValue, (DateTime.Now - this.lastTimeStamp).TotalSeconds);
        }
        #endregion

        public void SetLoading(bool loading) {
            this.loading = loading;
        }

        #region SERIALIZATION
        /// <summary>
        /// Cities and unlock buildings are not saved here: the areas carry their cities and the
        /// unlock buildings are rebuilt from the areas. The active map is stamped with the current
        /// time; a map left behind keeps the time it was left, so its offline time still counts.
        /// </summary>
        public virtual Dictionary<string, object> Serialize() {
            if (GameControl.game.map == this) {
                this.lastTimeStamp = DateTime.Now;
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Seed, this.seed);
            data.Add(Fields.Cash, this.cash);
            data.Add(Fields.CashSession, this.cashSession);
            data.Add(Fields.LifeTimeCash, this.lifeTimeCash);
            data.Add(Fields.CashSpecial, this.specialCash);
            data.Add(Fields.RocketsLaunched, this.rocketsLaunched);
            data.Add(Fields.LastSpecialLimit, this.lastSpecialLimit);
            data.Add(Fields.Keys, this.keys);
            data.Add(Fields.KeysSession, this.keysSession);
            data.Add(Fields.Resets, this.resets);
            data.Add(Fields.TechLevel, this.techLevel);
            data.Add(Fields.BoostLevels, this.boostLevels);
            // Ticks are written as a string so the long keeps full precision through JSON.
            data.Add(Fields.LastTimeStamp, this.lastTimeStamp.Ticks.ToString());

            List<object> tileList = new List<object>();
            foreach (Tile tile in this.idTiles.Values) {
                tileList.Add(tile.Serialize());
            }
            data.Add(Fields.Tiles, tileList);
            data.Add(Fields.Extractors, this.extractorsBuildings.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.Factories, this.factoryBuildings.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.Fabricators, this.fabricatorBuildings.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.Warehouses, this.warehouseBuildings.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.LaunchPad, this.launchBuildings.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.TrainTracks, this.trainTracks.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.TrainStations, this.trainStations.ConvertAll<object>(b => b.Serialize()));
            data.Add(Fields.Trains, this.trains.ConvertAll<object>(t => t.Serialize()));
            return data;
        }

        /// <summary>
        /// Restores the values, the tiles into their areas (registered first by the subclass) and
        /// every building but cities and unlock buildings. Loading stays on until
        /// DeserializeFinalize, which the subclass runs once its cities are back.
        /// </summary>
        public virtual void Deserialize(Dictionary<string, object> data) {
            SetLoading(true);
            this.seed = (int)Read(data, Fields.Seed, this.seed);
            this.cash = Read(data, Fields.Cash, this.cash);
            this.cashSession = Read(data, Fields.CashSession, this.cashSession);
            this.lifeTimeCash = Read(data, Fields.LifeTimeCash, this.lifeTimeCash);
            this.specialCash = Read(data, Fields.CashSpecial, this.specialCash);
            this.rocketsLaunched = Read(data, Fields.RocketsLaunched, this.rocketsLaunched);
            this.lastSpecialLimit = Read(data, Fields.LastSpecialLimit, this.lastSpecialLimit);
            this.keys = (int)Read(data, Fields.Keys, this.keys);
            this.keysSession = (int)Read(data, Fields.KeysSession, this.keysSession);
            this.resets = (int)Read(data, Fields.Resets, this.resets);
            this.techLevel = (int)Read(data, Fields.TechLevel, this.techLevel);
            this.boostLevels = (int)Read(data, Fields.BoostLevels, this.boostLevels);
            UpdateBoost();
            object obj;
            if (data.TryGetValue(Fields.LastTimeStamp, out obj)) {
                this.lastTimeStamp = new DateTime(Convert.ToInt64(obj));
            }

            // Tile.Deserialize reads no type, place or resource, so they are rebuilt here first.
            if (data.TryGetValue(Fields.Tiles, out obj)) {
                foreach (object item in obj as IEnumerable) {
                    Dictionary<string, object> tileData = item as Dictionary<string, object>;
                    Dictionary<string, object> resourceData = tileData[Fields.Type] as Dictionary<string, object>;
                    TileResource resource = new TileResource((ResourceType)Convert.ToInt32(resourceData[Fields.Type]), 0);
                    resource.Deserialize(resourceData);
                    Coords coords = new Coords(Convert.ToInt32(tileData[Fields.Row]), Convert.ToInt32(tileData[Fields.Col]));
                    Tile tile = CreateTile((TileType)Convert.ToInt32(tileData[Fields.TileType]), coords, resource);
                    tile.Deserialize(tileData);
                    SetTile(tile);
                    // The area id is stored under the AreaType key.
                    GetAreaId(Convert.ToInt32(tileData[Fields.AreaType])).AddTile(tile);
                }
            }

            Dictionary<ResourceType, Resource> resources = this.mapValues.techValues.resources;
            LoadBuildings(data, Fields.Extractors, (tile, d) => new ExtractorBuilding(tile, resources[tile.resource.type]));
            // A factory needs its recipe before it is built, so its type is saved under Type.
            LoadBuildings(data, Fields.Factories, (tile, d) => new FactoryBuilding(tile, resources[(ResourceType)Convert.ToInt32(d[Fields.Type])]));
            LoadBuildings(data, Fields.Fabricators, (tile, d) => new Fabricator(tile));
            LoadBuildings(data, Fields.Warehouses, (tile, d) => new Warehouse(tile));
            LoadBuildings(data, Fields.LaunchPad, (tile, d) => new LaunchPad(tile));
            LoadBuildings(data, Fields.TrainTracks, (tile, d) => new TrainTracks(tile));
            LoadBuildings(data, Fields.TrainStations, (tile, d) => new TrainStation(tile));
        }

        private static double Read(Dictionary<string, object> data, string key, double value) {
            object obj;
            return data.TryGetValue(key, out obj) ? Convert.ToDouble(obj) : value;
        }

        private void LoadBuildings(Dictionary<string, object> data, string key, Func<Tile, Dictionary<string, object>, Building> create) {
            object obj;
            if (!data.TryGetValue(key, out obj)) {
                return;
            }
            foreach (object item in obj as IEnumerable) {
                Dictionary<string, object> buildingData = item as Dictionary<string, object>;
                Tile tile = this.idTiles[Convert.ToInt32(buildingData[Fields.TileId])];
                Building building = create(tile, buildingData);
                building.Deserialize(buildingData);
                AddBuilding(tile, building, false);
                this.idBuildings[building.id] = building;
            }
        }

        /// <summary>
        /// Runs last, once every building is back: rebuilds the trains, links all neighbours and
        /// moves the id counters past every loaded id, so new objects never reuse a saved one. The
        /// old loader hands its whole save here with its trains already loaded.
        /// </summary>
        public void DeserializeFinalize(Dictionary<string, object> data) {
            object obj;
            if (data.TryGetValue(Fields.Trains, out obj)) {
                foreach (object item in obj as IEnumerable) {
                    LoadTrain(item as Dictionary<string, object>);
                }
            }
            foreach (Tile tile in this.idTiles.Values) {
                Tile.IDCOUNT = Math.Max(Tile.IDCOUNT, tile.id + 1);
                if (tile.hasBuilding) {
                    Building.IDCOUNT = Math.Max(Building.IDCOUNT, tile.building.id + 1);
                    UpdateDirectTransfers(tile, tile.building);
                }
            }
            SetLoading(false);
            // Unlock buildings are not saved: those rebuilt while loading took ids that loaded
            // buildings may also have, so they get new ones past every loaded id.
            foreach (Tile tile in this.idTiles.Values) {
                if (tile.building is UnlockBuilding) {
                    tile.building.id = Building.IDCOUNT++;
                }
            }
            foreach (Area area in this.idAreas.Values) {
                Area.IDCOUNT = Math.Max(Area.IDCOUNT, area.id + 1);
            }
            foreach (Train train in this.trains) {
                Train.IDCOUNT = Math.Max(Train.IDCOUNT, train.id + 1);
            }
        }

        /// <summary>
        /// Route and path hold tile ids and cargo holds building ids. Manual stops come back as
        /// "sourceId,targetId,..." pairs after the stops are rebuilt along the path.
        /// </summary>
        private void LoadTrain(Dictionary<string, object> data) {
            Train train = new Train();
            List<TrainStation> route = new List<TrainStation>();
            List<Tile> path = new List<Tile>();
            Tile first = null;
            object obj;
            if (data.TryGetValue(Fields.Route, out obj)) {
                foreach (object id in obj as IEnumerable) {
                    Tile tile = this.idTiles[Convert.ToInt32(id)];
                    first = first ?? tile;
                    if (tile.building is TrainStation) {
                        route.Add(tile.building as TrainStation);
                    }
                }
            }
            if (data.TryGetValue(Fields.Path, out obj)) {
                foreach (object id in obj as IEnumerable) {
                    path.Add(this.idTiles[Convert.ToInt32(id)]);
                }
            }
            train.SetPath(path.Count > 0 ? path : null, route);
            train.UpdateStops();

            Building source, target;
            if (data.TryGetValue(Fields.Cargo, out obj)) {
                foreach (object item in obj as IEnumerable) {
                    Dictionary<string, object> cargoData = item as Dictionary<string, object>;
                    // Goods whose source was deleted while they were on board have nowhere to go
                    // back to, so they are dropped.
                    if (!this.idBuildings.TryGetValue(Convert.ToInt32(cargoData[Fields.Source]), out source)
                        || !this.idBuildings.TryGetValue(Convert.ToInt32(cargoData[Fields.Target]), out target)) {
                        continue;
                    }
                    Cargo cargo = new Cargo();
                    cargo.Deserialize(cargoData);
                    cargo.train = train;
                    cargo.targetTracks = this.idTiles[Convert.ToInt32(cargoData[Fields.TargetTracks])];
                    cargo.source = source;
                    cargo.target = target;
                    train.cargo.Add(cargo);
                }
            }
            train.Deserialize(data);

            if (data.TryGetValue(Fields.Stops, out obj)) {
                train.DisableAllStops();
                string[] ids = obj.ToString().Split(',');
                // A stop from an unlock building, which is not saved, matches nothing.
                for (int i = 0; i + 1 < ids.Length; i += 2) {
                    this.idBuildings.TryGetValue(int.Parse(ids[i]), out source);
                    this.idBuildings.TryGetValue(int.Parse(ids[i + 1]), out target);
                    train.EnableStop(source as ExtractorBuilding, target);
                }
            }

            if (train.hasPath && train.pathI >= 0 && train.pathI < train.pathL) {
                train.currenTile = train.path[train.pathI];
            } else {
                // A train whose only station was deleted stays on its tile; one whose route was
                // emptied has no tile to stand on and is dropped.
                train.currenTile = train.station != null ? train.station.tile : first;
            }
            if (train.currenTile != null) {
                AddTrain(train);
            }
        }
        #endregion
    }
}

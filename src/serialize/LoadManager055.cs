/*
 * Loads a save in the older layout into the current game. Load first reads stats and per-resource
 * Earth drill counts, then builds the story map from the saved seed and sets its areas. It then
 * fills the map in order: tiles, buildings, each area's metropolis and launch pad, trains, the
 * map's final pass, and task state. Tiles and buildings go into two static id tables as they load,
 * because later steps resolve tiles, cargo endpoints and train stops by saved id. Clear empties
 * both tables when Load ends. The building loaders return on null input and log exceptions through
 * gameSparks.LogError instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.resources;
using meldenex.ui;


namespace meldenex.serialize
{
    public class LoadManager055
    {
        public static float VER = 0.55f;

        /// <summary>
        /// Maps saved tile ids to the tiles created during this load. LoadTiles and LoadRawTiles
        /// fill it, and every building, metropolis, launch pad and train lookup reads it, so tiles
        /// must be loaded before anything that refers to them.
        /// </summary>
        static Dictionary<int, Tile> idTiles = new Dictionary<int, Tile>();

        /// <summary>
        /// Load calls this at its end, so ids from one save do not resolve during the next load.
        /// </summary>
        public static void Clear()
        {
            LoadManager055.idTiles.Clear();
            LoadManager055.idBuildings.Clear();
        }

        static public void Load(Dictionary<string, object> data)
        {
            GameControl game = GameControl.game;
            object obj;
            int i, le, col, row;
            // Seed used for the story map when the stats section stores none.
            int seed = 123;
            Tile tile;
            Dictionary<string, object> d, d2;
            List<object> ol;
            Area area;
            // Becomes the map's last time stamp when the save has none.
            DateTime lastTimeStamp = DateTime.Now;


            if (data.TryGetValue(Fields.Stats, out obj))
            {
                d = obj as Dictionary<string, object>;
                game.gameData.Deserialize(d);
                // Each short key holds the Earth drill count for one resource. The (int) cast
                // unboxes, so the stored value must be a boxed int or the cast throws.
                if (d.TryGetValue("drw", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.RawWood] = (int)obj;
                }

                if (d.TryGetValue("dcp", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.CopperOre] = (int)obj;
                }

                if (d.TryGetValue("dcl", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Coal] = (int)obj;
                }

                if (d.TryGetValue("dwt", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Water] = (int)obj;
                }

                if (d.TryGetValue("dls", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Limestone] = (int)obj;
                }

                if (d.TryGetValue("dto", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.TinOre] = (int)obj;
                }

                if (d.TryGetValue("dco", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.CrudeOil] = (int)obj;
                }

                if (d.TryGetValue("dqu", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Quartz] = (int)obj;
                }

                if (d.TryGetValue("dgo", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.GalenaOre] = (int)obj;
                }

                if (d.TryGetValue("dgl", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Gold] = (int)obj;
                }

                if (d.TryGetValue("dsu", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.Sulfur] = (int)obj;
                }

                if (d.TryGetValue("dio", out obj))
                {
                    game.gameData.drills[MapAreaType.Earth][ResourceType.IronOre] = (int)obj;
                }


                if (d.TryGetValue(Fields.Seed, out obj))
                {
                    seed = (int)obj;
                }
                // The time stamp is looked up in the top-level data, not in the stats section, but
                // only when a stats section exists. It is stored as DateTime ticks.
                if (data.TryGetValue(Fields.LastTimeStamp, out obj))
                {
                    lastTimeStamp = new DateTime(Convert.ToInt64(obj));
                }
            }

            meldenex.data.location.Map map = null;
            // Only the Story case builds a map and its areas here.
            switch (game.gameData.mapType)
            {
                case MapType.Story:
                    // Built from the saved seed, so the map is regenerated the same way for this
                    // save.
                    game.maps[MapAreaType.Earth] = new StoryMap(seed, MapAreaType.Earth);
                    game.SetMap(MapAreaType.Earth, true);
                    map = game.map;
                    map.lastTimeStamp = lastTimeStamp;

                    if (data.TryGetValue(Fields.Areas, out obj))
                    {
                        ol = obj as List<object>;
                        le = ol.Count;
                        i = 0;
                        for (; i < le; i++)
                        {
                            d = ol[i] as Dictionary<string, object>;

                            // Each area is created at its saved row and column, then
                            // Area.Deserialize applies the rest of its saved fields before the
                            // area is set on the map.
                            row = (int)d[Fields.Row];
                            col = (int)d[Fields.Col];
                            area = new Area(AreaType.MetropolisArea, 0, new Coords(row, col));
                            area.Deserialize(d);
                            map.SetArea(area);
                        }
                    }
                    break;
                case MapType.FreePlay:
                    break;
            }

            // Called before any tile or building is added to the map.
            map.SetLoading(true);

            // Tiles may arrive as a list of dictionaries, as a packed comma string, or both.
            // Either way each tile is registered in idTiles.
            if (data.TryGetValue(Fields.Tiles, out obj))
            {
                LoadManager055.LoadTiles(map, obj as List<object>);
            }

            if (data.TryGetValue(Fields.RawTiles, out obj))
            {
                LoadManager055.LoadRawTiles(map, obj as string);
            }

            // Factories, fabricators and extractors are entered in idBuildings, which cargo and
            // train stops read later. Stations must be on their tiles before LoadTrains looks them
            // up there.
            if (data.TryGetValue(Fields.Factories, out obj))
            {
                LoadManager055.LoadFactories(map, obj as List<Dictionary<string, object>>);
            }

            if (data.TryGetValue(Fields.Fabricators, out obj))
            {
                LoadManager055.LoadFabricators(map, obj as List<Dictionary<string, object>>);
            }

            if (data.TryGetValue(Fields.Extractors, out obj))
            {
                LoadManager055.LoadExtractors(map, obj as List<Dictionary<string, object>>);
            }

            if (data.TryGetValue(Fields.TrainTracks, out obj))
            {
                LoadManager055.LoadTracks(map, obj as string[]);
            }

            if (data.TryGetValue(Fields.TrainStations, out obj))
            {
                LoadManager055.LoadStations(map, obj as List<Dictionary<string, object>>);
            }

            // The stats section is read a second time to set map-level totals, since the map
            // exists only after the switch above.
            if (data.TryGetValue(Fields.Stats, out obj))
            {
                d = obj as Dictionary<string, object>;
                if (d.TryGetValue(Fields.LifeTimeCash, out obj))
                {
                    map.lifeTimeCash = Convert.ToDouble(obj);
                }
                if (d.TryGetValue(Fields.RocketsLaunched, out obj))
                {
                    map.rocketsLaunched = Convert.ToDouble(obj);
                }
                if (d.TryGetValue(Fields.CashSession, out obj))
                {
                    map.cashSession = Convert.ToDouble(obj);
                }
                if (d.TryGetValue(Fields.Cash, out obj))
                {
                    map.cash = Convert.ToDouble(obj);
                }
                if (d.TryGetValue(Fields.CashSpecial, out obj))
                {
                    map.specialCash = Convert.ToDouble(obj);
                }
                if (d.TryGetValue(Fields.Keys, out obj))
                {
                    map.keys = Convert.ToInt32(obj);
                }
            }


            switch (game.gameData.mapType)
            {
                case MapType.Story:


                    if (data.TryGetValue(Fields.Areas, out obj))
                    {
                        ol = obj as List<object>;
                        // Computed once before the loop, so every unexplored area in the list gets
                        // the same level. Example: with unlockedAreas at 3, each unexplored area
                        // gets level 4.
                        int min = map.unlockedAreas + 1;
                        le = ol.Count;
                        i = 0;
                        for (; i < le; i++)
                        {
                            d = ol[i] as Dictionary<string, object>;

                            // Looks up the area by saved id, which relies on the areas set from
                            // this same list in the first switch.
                            area = map.GetAreaId((int)d[Fields.Id]);
                            if (area.explored == false)
                            {
                                area.level = min;
                                (map as StoryMap).SetUnlockBuildings(area);
                            }

                            // The metropolis is placed on a tile already in idTiles. It is added
                            // to its area, its task is loaded and it is put on the map, then the
                            // area boost is updated. Its id goes into idBuildings so cargo and
                            // stops can refer to it.
                            if (d.TryGetValue(Fields.Metropolis, out obj))
                            {
                                d2 = obj as Dictionary<string, object>;
                                tile = LoadManager055.idTiles[(int)d2[Fields.TileId]];
                                Metropolis m = new Metropolis(tile);
                                m.Deserialize(d2);
                                area.AddMetropolis(m);
                                m.LoadTask(false);
                                map.AddBuilding(tile, m);
                                area.UpdateBoost();
                                LoadManager055.idBuildings[m.id] = m;
                            }

                            // Launch pads are put on the map and into idBuildings, but are not
                            // added to the area.
                            if (d.TryGetValue(Fields.LaunchPad, out obj))
                            {
                                d2 = obj as Dictionary<string, object>;
                                tile = LoadManager055.idTiles[(int)d2[Fields.TileId]];
                                LaunchPad lp = new LaunchPad(tile);
                                lp.Deserialize(d2);
                                map.AddBuilding(tile, lp);
                                LoadManager055.idBuildings[lp.id] = lp;
                            }
                            // Runs for every area in the list, whether or not it had a metropolis
                            // or launch pad.
                            area.FriendlinessChanged();
                        }
                    }
                    break;
            }

            // Trains are read from the station entries again now that stations, metropolises and
            // launch pads all exist.
            if (data.TryGetValue(Fields.TrainStations, out obj))
            {
                LoadManager055.LoadTrains(map, obj as List<Dictionary<string, object>>);
            }

            // Receives the whole save dictionary after all objects have been added.
            map.DeserializeFinalize(data);

            if (data.TryGetValue(Fields.TaskMode, out obj))
            {
                // Task mode follows gameData.mapType, which the stats section set at the start.
                game.taskControl.SetMode(game.gameData.mapType);
                game.taskControl.Deserialize(obj as Dictionary<string, object>);
            }

            map.mapValues.UpdateAvailable(ResourceType.NULL);
            Clear();
            // Each call to Load adds 12 crystals to gameData.
            game.gameData.crystals+=12;
        }

        /// <summary>
        /// Builds tiles from a list of dictionaries. An entry with a Type sub-dictionary gets a
        /// TileResource deserialized from that sub-dictionary. Each tile is set on the map, added
        /// to the area whose id is stored under AreaType, and registered in idTiles.
        /// </summary>
        static void LoadTiles(meldenex.data.location.Map map, List<object> objList)
        {
            int i, le;
            Dictionary<string, object> d, data;
            ResourceType resourceType;
            Tile tile;
            int row, col;
            le = objList.Count;
            for (i = 0; i < le; i++)
            {
                d = objList[i] as Dictionary<string, object>;
                TileType type = (TileType)Convert.ToInt32(d[Fields.TileType]);
                row = (int)d[Fields.Row];
                col = (int)d[Fields.Col];
                if (d.ContainsKey(Fields.Type))
                {
                    data = d[Fields.Type] as Dictionary<string, object>;
                    // The sub-dictionary's own Type key gives the resource type. The 0 deposits
                    // passed to the constructor are replaced when the saved remaining and total
                    // are present.
                    resourceType = (ResourceType)Convert.ToInt32(data[Fields.Type]);
                    TileResource r = new TileResource(resourceType, 0);
                    r.Deserialize(data);
                    tile = map.CreateTile(type, new Coords(row, col), r);
                }
                else
                {
                    tile = map.CreateTile(type, new Coords(row, col));
                }
                // Deserialize runs before indexing, so idTiles is keyed by the id it applies.
                tile.Deserialize(d);
                map.SetTile(tile);
                // The area must already be set on the map, which only the Story branch of Load
                // does.
                map.GetAreaId((int)d[Fields.AreaType]).AddTile(tile);
                LoadManager055.idTiles[tile.id] = tile;
            }
        }



        /// <summary>
        /// Parses tiles from a flat comma-separated string with eight fields per tile, in this
        /// order: id, area id, tile type, graphic variation, resource type, row, column,
        /// friendliness level. The tile count uses integer division, so fields short of a full
        /// record at the end are ignored. Example: 17 fields give 2 tiles and the 17th field is
        /// dropped.
        /// </summary>
        static void LoadRawTiles(meldenex.data.location.Map map, string objList)
        {
            string[] props = objList.Split(new char[] { ',' });
            int i, le = props.Length / 8;
            int strI;
            int id, areaType, graphic, friendlinessLevel; int row, col;
            TileType type;

            ResourceType resourceType;
            Tile tile;
            for (i = 0; i < le; i++)
            {
                strI = i * 8;
                id = int.Parse(props[strI]);
                areaType = int.Parse(props[strI + 1]);
                type = (TileType)Convert.ToInt32(props[strI + 2]);
                graphic = int.Parse(props[strI + 3]);
                resourceType = (ResourceType)Convert.ToInt32(props[strI + 4]);
                row = int.Parse(props[strI + 5]);
                col = int.Parse(props[strI + 6]);
                friendlinessLevel = int.Parse(props[strI + 7]);
                tile = map.CreateTile(type, new Coords(row, col));
                // The resource is set through mapValues rather than as a TileResource. The saved
                // id is written after CreateTile and before the tile is indexed.
                map.mapValues.SetBaseResource(tile, resourceType);
                tile.id = id;
                tile.graphicVariation = graphic;
                tile.friendlinessLevel = friendlinessLevel;
                map.SetTile(tile);
                map.GetAreaId(areaType).AddTile(tile);
                LoadManager055.idTiles[tile.id] = tile;
            }
        }

        /// <summary>
        /// Maps saved building ids to loaded factories, fabricators, extractors, metropolises and
        /// launch pads. Cargo sources and targets and train stops are resolved through it. Stations
        /// and tracks are not entered.
        /// </summary>
        private static Dictionary<int, Building> idBuildings = new Dictionary<int, Building>();
        /// <summary>
        /// Walks the list from last to first. Each factory takes the tech entry for its saved
        /// resource type, and its tile is then marked as crafting that type. Because the try wraps
        /// the whole loop, one exception ends the remaining entries; it is logged and Load
        /// continues.
        /// </summary>
        static void LoadFactories(meldenex.data.location.Map map, List<Dictionary<string, object>> objs)
        {
            if (objs == null)
                return;
            try
            {
                Dictionary<string, object> d;
                Tile tile;
                ResourceType resourceType;
                Building building;
                for (int i = objs.Count - 1; i >= 0; i--)
                {
                    d = objs[i];
                    tile = LoadManager055.idTiles[(int)d[Fields.TileId]];
                    resourceType = (ResourceType)Convert.ToInt32(d[Fields.Type]);
                    building = new FactoryBuilding(tile, map.mapValues.techValues.resources[resourceType]);
                    building.Deserialize(d);
                    map.AddBuilding(tile, building, false);
                    tile.CraftingResource(resourceType);
                    LoadManager055.idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Fabricators need only their tile before Deserialize. Failures are handled as in
        /// LoadFactories.
        /// </summary>
        static void LoadFabricators(meldenex.data.location.Map map, List<Dictionary<string, object>> objs)
        {
            if (objs == null)
                return;
            try
            {
                Dictionary<string, object> d;
                Tile tile;
                Building building;
                for (int i = objs.Count - 1; i >= 0; i--)
                {
                    d = objs[i];
                    tile = LoadManager055.idTiles[(int)d[Fields.TileId]];
                    building = new Fabricator(tile);
                    building.Deserialize(d);
                    map.AddBuilding(tile, building, false);
                    LoadManager055.idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// The tech entry is chosen by the resource already on the tile, so the tile loaders must
        /// run first.
        /// </summary>
        static void LoadExtractors(meldenex.data.location.Map map, List<Dictionary<string, object>> objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                Dictionary<string, object> d;
                ExtractorBuilding building;
                for (int i = objs.Count - 1; i >= 0; i--)
                {
                    d = objs[i];
                    tile = LoadManager055.idTiles[(int)d[Fields.TileId]];
                    building = new ExtractorBuilding(tile, map.mapValues.techValues.resources[tile.resource.type]);
                    building.Deserialize(d);
                    map.AddBuilding(tile, building, false);
                    LoadManager055.idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }


        /// <summary>
        /// Each string is a tile id and a building id separated by a comma. Tracks get only an id,
        /// with no Deserialize, and are not entered in idBuildings.
        /// </summary>
        static void LoadTracks(meldenex.data.location.Map map, string[] objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                for (int i = 0, le = objs.Length; i < le; i++)
                {
                    string[] d = objs[i].Split(new char[] { ',' });
                    tile = LoadManager055.idTiles[int.Parse(d[0])];
                    Building building = new TrainTracks(tile);
                    building.id = int.Parse(d[1]);
                    map.AddBuilding(tile, building, false);
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Stations are put on the map but not in idBuildings. LoadTrains finds them through their
        /// tiles instead.
        /// </summary>
        static void LoadStations(meldenex.data.location.Map map, List<Dictionary<string, object>> objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                Dictionary<string, object> d;
                TrainStation building;
                for (int i = objs.Count - 1; i >= 0; i--)
                {
                    d = objs[i];
                    tile = LoadManager055.idTiles[(int)d[Fields.TileId]];
                    building = new TrainStation(tile);
                    building.Deserialize(d);
                    map.AddBuilding(tile, building, false);
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }


        /// <summary>
        /// Reads the Trains list stored under each station entry and skips entries whose tile holds
        /// no TrainStation. Each train is created and attached to its station and the map. Its
        /// route stations and path tiles are resolved by tile id, and its cargo by tile and
        /// building ids. Saved fields and enabled stops are then applied, and finally a current
        /// tile is chosen.
        /// </summary>
        static void LoadTrains(meldenex.data.location.Map map, List<Dictionary<string, object>> objs)
        {
            if (objs == null)
                return;
            try
            {
                // These lists are reused and cleared for each train. SetPath gets new copies and
                // AddRange copies the elements, so clearing does not affect trains already loaded.
                List<Cargo> cargos = new List<Cargo>();
                List<TrainStation> trainStations = new List<TrainStation>();
                List<Tile> pathT = new List<Tile>();
                Dictionary<string, object> d;
                Tile tile;
                object obj;
                List<Dictionary<string, object>> objDList;
                for (int i = objs.Count - 1, i2, le2, i3, le3; i >= 0; i--)
                {
                    d = objs[i];
                    tile = LoadManager055.idTiles[(int)d[Fields.TileId]];
                    TrainStation station;
                    if (tile.hasBuilding && tile.building is TrainStation)
                    {
                        station = tile.building as TrainStation;
                    }
                    else
                    {
                        continue;
                    }
                    if (d.TryGetValue(Fields.Trains, out obj))
                    {
                        List<Dictionary<string, object>> obTrains = obj as List<Dictionary<string, object>>;
                        Dictionary<string, object> dTrain;
                        Train train;
                        for (le2 = obTrains.Count, i2 = 0; i2 < le2; i2++)
                        {
                            dTrain = obTrains[i2];
                            train = new Train();
                            station.AddTrain(train);
                            map.AddTrain(train);
                            try
                            {
                            trainStations.Clear();
                                if (dTrain.TryGetValue(Fields.Route, out obj))
                                {
                                    int[] tileIds = obj as int[];
                                    for (i3 = 0, le3 = tileIds.Length; i3 < le3; i3++)
                                    {
                                        tile = LoadManager055.idTiles[tileIds[i3]];
                                        // Route ids whose tile holds no station are skipped.
                                        if (tile.hasBuilding && tile.building is TrainStation)
                                        {
                                            trainStations.Add(tile.building as TrainStation);
                                        }
                                    }
                                }
                                pathT.Clear();
                                if (dTrain.TryGetValue(Fields.Path, out obj))
                                {
                                    int[] tileIds = obj as int[];
                                    for (i3 = 0, le3 = tileIds.Length; i3 < le3; i3++)
                                    {
                                        pathT.Add(LoadManager055.idTiles[tileIds[i3]]);
                                    }
                                }
                                // The path is set only with at least one tile and one station;
                                // otherwise the fallback below places the train.
                                if (pathT.Count >= 1 && trainStations.Count >= 1)
                                {
                                    train.SetPath(new List<Tile>(pathT), new List<TrainStation>(trainStations));
                                    train.UpdateStops();
                                }
                                if (dTrain.TryGetValue(Fields.Cargo, out obj))
                                {
                                    cargos.Clear();
                                    objDList = obj as List<Dictionary<string, object>>;
                                    Cargo cargo;
                                    for (le3 = objDList.Count, i3 = 0; i3 < le3; i3++)
                                    {
                                        d = objDList[i3];
                                        cargo = new Cargo();
                                        cargo.Deserialize(d);
                                        cargo.targetTracks = LoadManager055.idTiles[(int)d[Fields.TargetTracks]];
                                        cargo.source = LoadManager055.idBuildings[(int)d[Fields.Source]];
                                        cargo.target = LoadManager055.idBuildings[(int)d[Fields.Target]];
                                        cargos.Add(cargo);
                                    }
                                    train.cargo.AddRange(cargos);
                                }
                                // Runs after the path and cargo are in place.
                                train.Deserialize(dTrain);
                                if (dTrain.TryGetValue(Fields.Stops, out obj))
                                {
                                    train.DisableAllStops();
                                    // Stops are stored as a comma string of id pairs: an extractor
                                    // id, then a second building id. DisableAllStops runs first,
                                    // then EnableStop for each pair. Example: "4,9,5,9" enables
                                    // two stops, both with building 9. An unpaired last id is
                                    // ignored.
                                    string[] props = (obj as string).Split(new char[] { ',' });
                                    for (i3 = 0, le3 = props.Length / 2; i3 < le3; i3++)
                                    {
                                        train.EnableStop(LoadManager055.idBuildings[int.Parse(props[i3 * 2])] as ExtractorBuilding, LoadManager055.idBuildings[int.Parse(props[(i3 * 2) + 1])]);
                                    }
                                }
                                // Picks the current tile. Without a path it is the first route
                                // station's tile, or else the first path tile. With a path it is
                                // the tile at pathI when pathI is in range, or else the station's
                                // tile.
                                if (!train.hasPath)
                                {
                                    if (trainStations.Count > 0)
                                    {
                                        // A null tile list with only the first station attaches
                                        // the train to that station before its tile is read.
                                        train.SetPath(null, new List<TrainStation>() { trainStations[0] });
                                        train.currenTile = train.station.tile;
                                    }
                                    else if (pathT.Count > 0)
                                    {
                                        train.currenTile = pathT[0];
                                    }
                                }
                                else if (train.pathI != -1 && train.path.Count > train.pathI)
                                {
                                    train.currenTile = train.path[train.pathI];
                                }
                                else if (train.station != null)
                                {
                                    train.currenTile = train.station.tile;
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure in one train is logged here, and the next train and
                                // station still load.
                                Debug.LogError(e.StackTrace);
                                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
                                Debug.Log(e.Message);
                                Debug.LogError(e.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors outside a single train end the rest of the train load. An example is a
                // station entry whose tile id is missing from idTiles, which throws
                // KeyNotFoundException.
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }



    }
}

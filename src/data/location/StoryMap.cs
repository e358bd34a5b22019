/*
 * Builds and persists a grid of 13-by-13 tile areas that is revealed one area at a time. InitMap
 * registers the start area at area coordinates (0,0) and explores it. ExploreArea fills the area's
 * tiles, puts a Metropolis on its center tile and registers the four orthogonal neighbours through
 * AddArea. AddArea in turn calls SetUnlockBuildings, which places UnlockBuilding markers on the
 * edge tiles of unexplored areas that face explored ones. Areas are kept twice, in the areas
 * row/column dictionaries and in idAreas by id, and SetArea keeps both in step. Deserialize
 * creates areas before the base map data is loaded, then reattaches unlock markers and Metropolis
 * buildings after it.
 */
using System;
using meldenex.resources;
using meldenex.serialize;
using System.Collections.Generic;
using meldenex.industry.equipment;
using meldenex.industry;

using meldenex.data.location;

using ResourceType = meldenex.data.ResourceType;
using BuildingType = meldenex.data.BuildingType;

using static meldenex.control.GameControl;

namespace meldenex.data.location {

    public class StoryMap : Map {

        /// <summary>
        /// Area size in tiles; area (row, col) is centred on tile (row * 13, col * 13).
        /// </summary>
        public const short AREA_WIDTH = 13;
        public const short AREA_HEIGHT = 13;

        /// <summary>
        /// Half the area size, 6, so an area spans center - 6 to center + 6 in each direction.
        /// </summary>
        public static short AREA_HWIDTH = (short)UnityEngine.Mathf.FloorToInt(6f);
        public static short AREA_HHEIGHT = (short)UnityEngine.Mathf.FloorToInt(6f);

        #region MAP CREATION METHODS

        /// <summary>
        /// Picks the values table for Earth or Mars; for any other area type mapValues is not
        /// assigned here. lastSpecialLimit is TechGoldCost times 1000, e.g. a cost of 5 gives 5000.
        /// </summary>
        public StoryMap(int seed, MapAreaType mapArea) : base(seed, mapArea) {
            switch (mapArea) {
                case MapAreaType.Earth:
                    this.mapValues = game.values.earthValues;
                    break;
                case MapAreaType.Mars:
                    this.mapValues = game.values.marsValues;
                    break;
            }
            this.lastSpecialLimit = this.mapValues.TechGoldCost * 1000L;
        }

        /// <summary>
        /// The start area gets level 1 at area coordinates (0,0); no neighbours exist yet, so
        /// AddArea leaves its unlockBuildings array all null before it is explored.
        /// </summary>
        public override void InitMap() {
            // Create Area data
            AddArea(AreaType.StartArea, 1, 0, 0);
            Area startArea = GetArea(0, 0);
            // Explore the start area to create tiles properly
            ExploreArea(startArea);
        }

        /// <summary>
        /// Reveals an area once: removes its unlock markers, creates missing tiles, adds a
        /// Metropolis, registers neighbours and moves frontier levels up. A call on an already
        /// explored area returns at once.
        /// </summary>
        public void ExploreArea(Area area) {
            // Check if area is already explored - should not be!
            if (area.explored) {
                return;
            }
            area.explored = true;

            // Remove build locks
            if (area.unlockBuildings != null) {
                // Slots 0 to 3 face the col - 1, col + 1, row - 1 and row + 1 neighbours, as
                // filled by SetUnlockBuildings; empty slots are null. Only the building is
                // removed, the tile stays and is skipped by the loop below.
                for (int i = 0; i < 4; i++) {
                    UnlockBuilding b = area.unlockBuildings[i];
                    if (b != null) {
                        b.tile.DeleteBuilding();
                    }
                }
            }

            // Get the bounds values
            int gRow = area.coords.row * StoryMap.AREA_WIDTH;
            int gCol = area.coords.col * StoryMap.AREA_HEIGHT;
            // Tile bounds with right and top exclusive: for area (0,1) gCol is 13, so columns 7 to
            // 19 and rows -6 to 6 are covered, 13 each.
            int left = gRow - StoryMap.AREA_HWIDTH;
            int right = gRow + StoryMap.AREA_HWIDTH + 1;
            int bottom = gCol - StoryMap.AREA_HHEIGHT;
            int top = gCol + StoryMap.AREA_HHEIGHT + 1;

            // Iterate each cell position
            TileType tileType;
            for (int r = left; r < right; r++) {
                for (int c = bottom; c < top; c++) {
                    Dictionary<int, Tile> tileRow = GetRow(r);
                    // Tiles that already exist, such as edge tiles created earlier for unlock
                    // markers, are kept and not added to the area again.
                    if (!tileRow.ContainsKey(c)) {
                        // Get the tile type
                        tileType = GetTileType(r,c);
                        Tile tile;
                        // Assign resource tile - start area only
                        if (area.type == AreaType.StartArea) {
                            // Only start-area tiles get a resource: a random plain type with a
                            // deposit of 1, after which the new tile and that type are passed to
                            // SetBaseResource.
                            ResourceType resourceType = this.mapValues.GetRandomPlainResource();
                            tile = CreateTile(tileType, new Coords(r, c), new TileResource(resourceType, 1));
                            this.mapValues.SetBaseResource(tile, resourceType);
                        } else {
                            tile = CreateTile(tileType, new Coords(r, c));
                        }
                        area.AddTile(tile);
                        // The tile is registered both with the area and with the map.
                        SetTile(tile);
                    }
                }
            }

            // Create the Metropolis at the center of the area
            int mRow = area.coords.row * StoryMap.AREA_WIDTH;
            int mCol = area.coords.col * StoryMap.AREA_HEIGHT;
            // The center tile always exists here, since it lies inside the bounds the loop just
            // filled.
            Tile metropolisTile = GetTile(mRow, mCol);
            if (!area.hasMetropolis) {
                area.AddMetropolis(new meldenex.industry.Metropolis(metropolisTile));
                // Set Metropolis workers
                area.metropolis.LoadTask(true);
                // Remove metropolis friendliness
                metropolisTile.friendlinessLevel = 0;
                // Add Metropolis Building to the tile
                AddBuilding(metropolisTile, area.metropolis, false);
            }

            // Create the neighbouring areas
            switch (area.type) {
                // All four start-area neighbours begin at level 2, and the start Metropolis
                // friendliness is set to 2.
                case AreaType.StartArea:
                    AddArea(AreaType.MetropolisArea, 2, area.coords.row,     area.coords.col - 1);
                    AddArea(AreaType.MetropolisArea, 2, area.coords.row,     area.coords.col + 1);
                    AddArea(AreaType.MetropolisArea, 2, area.coords.row - 1, area.coords.col);
                    AddArea(AreaType.MetropolisArea, 2, area.coords.row + 1, area.coords.col);
                    area.metropolis.friendliness = 2;
                    break;
                case AreaType.MetropolisArea:
                default:
                    // Neighbours one level above this area; for an area that already exists
                    // AddArea ignores the level and only refreshes its unlock markers.
                    AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row,     area.coords.col - 1);
                    AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row,     area.coords.col + 1);
                    AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row - 1, area.coords.col);
                    AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row + 1, area.coords.col);
                    break;
            }

            // Raise all other areas on the same level to level + 1
            foreach (KeyValuePair<int, Area> entry in this.idAreas) {
                if(entry.Value == area) {
                    continue;
                }
                if (entry.Value.level == area.level) {
                    entry.Value.level = area.level + 1;
                }
            }
            area.AreaUpdated();
        }

        /// <summary>
        /// Stores the area in the row/column grid and in idAreas and links it back to this map; an
        /// area with the same coordinates or id replaces the earlier entry.
        /// </summary>
        public override void SetArea(Area area) {
            GetAreaRow(area.coords.row)[area.coords.col] = area;
            this.idAreas[area.id] = area;
            area.map = this;
        }

        /// <summary>
        /// Puts an UnlockBuilding on each edge-center tile of this area that faces an explored
        /// neighbour. Slots for missing or unexplored neighbours keep whatever they held.
        /// </summary>
        public void SetUnlockBuildings(Area area) {
            
            // Instantiate a new building only if flags are not set
            if (area.unlockBuildings == null) {
                area.unlockBuildings = new UnlockBuilding[4];
            }
            
            // Get position of the area
            int gRow = area.coords.row * StoryMap.AREA_WIDTH;
            int gCol = area.coords.col * StoryMap.AREA_HEIGHT;
            int left = gRow - StoryMap.AREA_HWIDTH;
            // Unlike ExploreArea these bounds are inclusive, the outermost tile rows and columns
            // of the area, e.g. -6 and 6 for area (0,0).
            int right = gRow + StoryMap.AREA_HWIDTH;
            int bottom = gCol - StoryMap.AREA_HHEIGHT;
            int top = gCol + StoryMap.AREA_HHEIGHT;

            Tile tile;
            TileType tileType;
            
            Area next = GetArea(area.coords.row, area.coords.col - 1);
            if (next != null && next.explored) {
                // The tile may not exist yet because this area is unexplored; it is then created
                // and added to both map and area, so ExploreArea later skips it.
                tile = GetTile(gRow, bottom);
                if (tile == null) {
                    tileType = GetTileType(gRow, bottom);
                    tile = CreateTile(tileType, new Coords(gRow, bottom));
                    SetTile(tile);
                    area.AddTile(tile);
                }
                // An UnlockBuilding already on the tile is adopted rather than stacking a second
                // one when this method runs again for the same area.
                if (tile.hasBuilding && tile.building is UnlockBuilding) {
                    area.unlockBuildings[0] = tile.building as UnlockBuilding;
                } else {
                    area.unlockBuildings[0] = new UnlockBuilding(tile);
                    AddBuilding(tile, area.unlockBuildings[0], true);
                }
            }

            next = GetArea(area.coords.row, area.coords.col + 1);
            if (next != null && next.explored) {
                tile = GetTile(gRow, top);
                if (tile == null) {
                    tileType = GetTileType(gRow, top);
                    tile = CreateTile(tileType, new Coords(gRow, top));
                    SetTile(tile);
                    area.AddTile(tile);
                }
                if (tile.hasBuilding && tile.building is UnlockBuilding) {
                    area.unlockBuildings[1] = tile.building as UnlockBuilding;
                } else {
                    area.unlockBuildings[1] = new UnlockBuilding(tile);
                    AddBuilding(tile, area.unlockBuildings[1], true);
                }
            }

            next = GetArea(area.coords.row - 1, area.coords.col);
            if (next != null && next.explored) {
                tile = GetTile(left, gCol);
                if (tile == null) {
                    tileType = GetTileType(left, gCol);
                    tile = CreateTile(tileType, new Coords(left, gCol));
                    SetTile(tile);
                    area.AddTile(tile);
                }
                if (tile.hasBuilding && tile.building is UnlockBuilding) {
                    area.unlockBuildings[2] = tile.building as UnlockBuilding;
                } else {
                    area.unlockBuildings[2] = new UnlockBuilding(tile); 
                    AddBuilding(tile, area.unlockBuildings[2], true);
                }
            }

            next = GetArea(area.coords.row + 1, area.coords.col);
            if (next != null && next.explored) {
                tile = GetTile(right, gCol);
                if (tile == null) {
                    tileType = GetTileType(right, gCol);
                    tile = CreateTile(tileType, new Coords(right, gCol));
                    SetTile(tile);
                    area.AddTile(tile);
                }
                if (tile.hasBuilding && tile.building is UnlockBuilding) {
                    area.unlockBuildings[3] = tile.building as UnlockBuilding;
                } else {
                    area.unlockBuildings[3] = new UnlockBuilding(tile);
                    AddBuilding(tile, area.unlockBuildings[3], true);
                }
            }
        }
        #endregion

        #region GET METHODS

        /// <summary>
        /// Returns null when no area is registered at these coordinates; looking up a new row
        /// creates an empty row dictionary as a side effect.
        /// </summary>
        public override Area GetArea(int row, int col) {
            Dictionary<int, Area> areaRow = GetAreaRow(row);
            if (!areaRow.ContainsKey(col)) {
                return null;
            }
            return GetAreaRow(row)[col];
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        public override Area GetAreaId(int aid) {
            return this.idAreas[aid];
        }

        /// <summary>
        /// Returns the first area with this level in idAreas enumeration order, or null if none;
        /// several areas can share a level, and this code does not choose among them.
        /// </summary>
        public override Area GetAreaByLevel(int level) {
            foreach(KeyValuePair<int, Area> entry in this.idAreas) {
                Area area = entry.Value;
                if(area.level == level) {
                    return area;
                }
            }
            return null;
        }

        /// <summary>
        /// For unknown coordinates creates and registers a new area and its unlock markers; for an
        /// existing unexplored area only refreshes the markers. Type and level are used only for a
        /// new area.
        /// </summary>
        public void AddArea(AreaType type, int level, int row, int col) {
            Area area = GetArea(row, col);
            if (area != null) {
                if (!area.explored) {
                    SetUnlockBuildings(area);
                }
            }
            else {
                area = new Area(type, level, new Coords(row, col));
                SetArea(area);
                SetUnlockBuildings(area);
            }
        }

        /// <summary>
        /// Every tile gets a random friendliness of 1 to 5, since the integer Random.Range excludes
        /// its upper bound.
        /// </summary>
        public override Tile CreateTile(TileType type, Coords coords, TileResource manualResource = null) {
            Tile tile = base.CreateTile(type, coords, manualResource);
            tile.friendlinessLevel = UnityEngine.Random.Range(1, 6);
            return tile;
        }

        // TILE TYPE
        private TileType GetTileType(int row, int col) {
            // The values table picks the type from the map seed and the tile coordinates.
            return mapValues.RandomAreaTileType(seed, row, col);
        }

        #endregion

        /// <summary>
        /// Returns the column dictionary for a row, storing a new empty one first if the row is
        /// unknown.
        /// </summary>
        protected Dictionary<int, Area> GetAreaRow(int row) {
            if (!this.areas.ContainsKey(row)) {
                this.areas[row] = new Dictionary<int, Area>();
            }
            return this.areas[row];
        }

        /// <summary>
        /// Two passes over the same area list: before base.Deserialize, areas are created at level
        /// 0 and registered; after it, the second pass reads idTiles and unlockedAreas to rebuild
        /// unlock markers and Metropolis buildings.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> data) {
            // Create Areas
            object objAreaData = null;
            if(data.TryGetValue(Fields.Areas, out objAreaData)) {
                List<object> dataList = objAreaData as List<object>;
                int len = dataList.Count;
                Dictionary<string, object> areaData;
                for (int i = 0; i < len; i++) {
                    // Create the id
                    areaData = dataList[i] as Dictionary<string, object>;
                    AreaType areaType = (AreaType)Convert.ToInt32(areaData[Fields.AreaType]);
                    int row = Convert.ToInt32(areaData[Fields.Row]);
                    int col = Convert.ToInt32(areaData[Fields.Col]);
                    Area area = new Area(areaType, 0, new Coords(row, col));
                    area.Deserialize(areaData);
                    // Send it to the main map
                    SetArea(area);
                }
            }
            
            // Deserialize
            base.Deserialize(data);

            if (data.TryGetValue(Fields.Areas, out objAreaData)) {
                List<object> dataList = objAreaData as List<object>;
                // Every unexplored area gets the same level, one above unlockedAreas, overriding
                // any level set by area.Deserialize.
                int nextLevel = this.unlockedAreas + 1;
                int len = dataList.Count;
                Dictionary<string, object> areaData;
                Dictionary<string, object> metropolisData;
                Tile metropolisTile;
                for (int i = 0; i < len; i++) {
                    // Find match by id
                    areaData = dataList[i] as Dictionary<string, object>;
                    Area area = GetAreaId(Convert.ToInt32(areaData[Fields.Id]));
                    if (!area.explored) {
                        area.level = nextLevel;
                        SetUnlockBuildings(area);
                    }
                    if(areaData.TryGetValue(Fields.Metropolis, out objAreaData)) {
                        // Create the Metropolis Tile
                        metropolisData = objAreaData as Dictionary<string, object>;
                        // The Metropolis tile is looked up by its saved tile id, so an id not in
                        // idTiles throws KeyNotFoundException.
                        metropolisTile = this.idTiles[Convert.ToInt32(metropolisData[Fields.TileId])];
                        Metropolis metropolis = new meldenex.industry.Metropolis(metropolisTile);
                        metropolis.Deserialize(metropolisData);
                        area.AddMetropolis(metropolis);
                        // The boost comes first, since the task's cash reward is scaled by it.
                        area.UpdateBoost();
                        metropolis.LoadTask(false);
                        AddBuilding(metropolisTile, metropolis, true);
                        // Registered in idBuildings under the Metropolis id.
                        this.idBuildings[metropolis.id] = metropolis;
                    }
                    // Runs for every loaded area, with or without a Metropolis.
                    area.FriendlinessChanged();
                }
            }
            
            // Called last, after areas, tiles and Metropolis buildings are in place.
            DeserializeFinalize(data);
        }

        /// <summary>
        /// Adds the areas, each as its own serialized dictionary in idAreas order, under
        /// Fields.Areas on top of the base map data.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> data = base.Serialize();
            List<object> areaList = new List<object>();
            foreach (KeyValuePair<int, Area> entry in this.idAreas) {
                areaList.Add(entry.Value.Serialize());
            }
            data[Fields.Areas] = areaList;
            return data;
        }
    }
}

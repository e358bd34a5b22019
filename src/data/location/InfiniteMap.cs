/*
 * Provides a map where every tile belongs to one shared area and land is generated around each
 * built tile. InitMap places a forest tile at (2,0) and expands around it. After that, every
 * building added outside loading expands a 12-by-12 block around its tile, creating only the
 * positions that are missing. The first generated tile whose id reaches METROPOLIS_SPAWN receives
 * the map's single metropolis. Serialize and Deserialize save and restore that metropolis on top
 * of the base map data.
 */
using UnityEngine;
using System.Collections.Generic;
using meldenex.control;
using meldenex.serialize;
using meldenex.industry;
using meldenex.resources;
using System;

namespace meldenex.data.location
{
    public class InfiniteMap : Map
    {
        const int EXPAND_RANGE = 6;
        const int METROPOLIS_SPAWN = 100;
        const int LAUNCHPAD_SPAWN = 250;

        public bool hasMetropolis;
        public Metropolis metropolis;

        Area infiniteArea;

        public InfiniteMap(int seed, MapAreaType mapArea) : base(seed, mapArea)
        {
            // Mars uses the Mars value set, and every other map area type falls back to the Earth
            // values.
            mapValues = mapArea == MapAreaType.Mars ? GameControl.game.values.marsValues : GameControl.game.values.earthValues;
            // This single level 1 area at (0,0) starts explored. GetArea and GetAreaId return it
            // for any row, column or id.
            infiniteArea = new Area(AreaType.InfiniteArea, 1, new Coords(0, 0));
            infiniteArea.map = this;
            infiniteArea.explored = true;
        }

        public override void InitMap()
        {
            SetTile(CreateTile(TileType.ForestPlants, new Coords(2, 0),
                new TileResource(ResourceType.RawWood, -1)));
            ExpandTile(GetTile(2, 0));
        }

        public override Area GetArea(int row, int col)
        {
            return infiniteArea;
        }

        public override Area GetAreaId(int aid)
        {
            return infiniteArea;
        }

        public override void AddBuilding(Tile tile, Building building, bool informNeighboors = true)
        {
            base.AddBuilding(tile, building, informNeighboors);

            // Expansion is skipped while loading, so restored buildings do not generate new tiles.
            if (tile.hasBuilding && !loading)
            {
                ExpandTile(tile);
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            var dic = base.Serialize();

            if (hasMetropolis)
            {
                dic.Add(Fields.Metropolis, metropolis.Serialize());
            }

            return dic;
        }

        public override void Deserialize(Dictionary<string, object> data)
        {
            base.Deserialize(data);
  
            object temp;
            if (data.TryGetValue(Fields.Metropolis, out temp))
            {
                var metroDic = temp as Dictionary<string, object>;

                // The metropolis is rebuilt on the tile whose id is stored under TileId inside its
                // dictionary. This runs after base.Deserialize, so the lookup sees the tiles that
                // call loaded.
                var metroTile = GetTileById(Convert.ToInt32(metroDic[Fields.TileId]));
                this.metropolis = new Metropolis(metroTile);
                this.metropolis.Deserialize(metroDic);
                AddBuilding(metroTile, this.metropolis);
                this.hasMetropolis = true;
            }
            else
            {
                this.hasMetropolis = false;
            }
        }

        public void ExpandTile(Tile tile)
        {
            int trow = tile.coords.row;
            int tcol = tile.coords.col;

            int R1 = trow - EXPAND_RANGE;
            int R2 = trow + EXPAND_RANGE;
            int C1 = tcol - EXPAND_RANGE;
            int C2 = tcol + EXPAND_RANGE;

            // The upper bounds are exclusive, so the block spans rows trow-6 to trow+5 and columns
            // tcol-6 to tcol+5. For the start tile (2,0), that is rows -4..7 and columns -6..5,
            // which is 144 positions.
            for (int r = R1; r < R2; r++)
            {
                for (int c = C1; c < C2; c++)
                {
                    var row = GetRow(r);
                    if (!row.ContainsKey(c))
                    {
                        // The tile type is chosen from the map seed together with the row and
                        // column, and the tile is assigned to the shared area before it is stored.
                        var nTile = CreateTile(mapValues.RandomAreaTileType(seed, r, c), new Coords(r, c), null);
                        nTile.area = infiniteArea;
                        // The hasMetropolis flag limits spawning to once per map. The metropolis
                        // is attached to the area, its task is loaded, and it is placed on the
                        // tile before SetTile stores that tile.
                        if (!hasMetropolis && nTile.id >= METROPOLIS_SPAWN)
                        {
                            hasMetropolis = true;
                            metropolis = new Metropolis(nTile);
                            infiniteArea.AddMetropolis(metropolis);
                            metropolis.LoadTask(true);
                            nTile.AddBuilding(metropolis);
                        }
                        SetTile(nTile);
                    }
                }
            }
        }
    }
}

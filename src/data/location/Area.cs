/*
 * Groups a set of tiles into one region of a map, tracks the region's optional metropolis and
 * derives a production boost from it. AreaUpdated runs the steps in a fixed order: tile access is
 * refreshed first, then the boost is recomputed, then any subscribed callback is invoked with this
 * area. Serialize writes the id, level, type, coordinates, explored flag, color id and nested
 * metropolis data. Deserialize reads back only the id, level, explored flag and color id; type and
 * coordinates come from the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using meldenex.serialize;
using meldenex.control;
using meldenex.resources;
using meldenex.industry;

namespace meldenex.data.location
{
    public class Area : ISerializable
    {
        public delegate void AreaUpdate(Area area);
        public AreaUpdate areaUpdate;

        /// <summary>
        /// Shared by every area: each constructor takes the current value and then increments it,
        /// so the first area gets id 0. Deserialize can overwrite an id without moving this
        /// counter.
        /// </summary>
        public static int IDCOUNT = 0;
        public int id;
        public int level;
        public int colorid = -1;
        /// <summary>
        /// Starts at 1, the neutral multiplier, and only changes when UpdateBoost runs on an area
        /// that has a metropolis.
        /// </summary>
        public float boost = 1;
        public float techboost;
        public float metropolisboost;

        public Map map;
        public AreaType type;
        public bool explored;
        public bool hasMetropolis;
        public Metropolis metropolis;
        public Coords coords;
        public List<Tile> tiles;
        public UnlockBuilding[] unlockBuildings;

        public Area(AreaType type, int level, Coords coords)
        {
            this.type = type;
            this.level = level;
            this.coords = coords;
            this.tiles = new List<Tile>();
            this.id = IDCOUNT++;
        }

        public void AddTile(Tile tile)
        {
            // The tile's back-reference is set before the tile is added, so the tile and the list
            // agree on ownership.
            tile.area = this;
            tiles.Add(tile);
        }

        public void FriendlinessChanged()
        {
            // With a metropolis, a tile gains access only when its friendlinessLevel is at most
            // the metropolis friendliness. Without one, every tile gains access. No branch sets
            // hasAccess to false, so access once granted stays.
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                var t = tiles[i];
                if (hasMetropolis)
                {
                    if (t.friendlinessLevel <= this.metropolis.friendliness)
                    {
                        t.hasAccess = true;
                        t.OnTileUpdate();
                    }
                }
                else
                {
                    t.hasAccess = true;
                    t.OnTileUpdate();
                }
            }
        }

        public void AreaUpdated()
        {
            FriendlinessChanged();
            UpdateBoost();
            if (areaUpdate != null)
            {
                areaUpdate(this);
            }
        }

        public void UpdateBoost()
        {
            if (hasMetropolis)
            {
                // Example: baseLevel 3, AreaBoostPerLevel 0.1, techBoost 2 and TechBoostPerLevel
                // 0.05 give 0.2 + 0.1 + 1 = 1.3. A level 1 metropolis adds no area boost.
                metropolisboost = (metropolis.baseLevel - 1) * GameControl.game.values.AreaBoostPerLevel;
                techboost = metropolis.techBoost * GameControl.game.values.TechBoostPerLevel;
                boost = metropolisboost + techboost + 1;
            }
        }

        public void AddMetropolis(Metropolis metropolis)
        {
            // Only the first metropolis is kept; later calls leave the existing one in place.
            if (!hasMetropolis)
            {
                hasMetropolis = true;
                this.metropolis = metropolis;
            }
        }

        public Dictionary<string, object> Serialize()
        {
            var dic = new Dictionary<string, object>();

            dic.Add(Fields.Id, id);
            dic.Add(Fields.Level, level);
            if (hasMetropolis)
            {
                dic.Add(Fields.Metropolis, metropolis.Serialize());
            }
            dic.Add(Fields.AreaType, (int)type);
            dic.Add(Fields.Row, coords.row);
            dic.Add(Fields.Col, coords.col);
            // The explored flag and color id go under the generic Value and Value2 keys, and
            // Deserialize reads them from the same keys.
            dic.Add(Fields.Value, explored);
            dic.Add(Fields.Value2, colorid);

            return dic;
        }

        public void Deserialize(Dictionary<string, object> data)
        {
            object temp = null;
            // Every key is optional, and a missing key leaves the current field value.
            // Convert.ToInt32 accepts any boxed numeric type the deserializer produced, such as
            // long or double.
            if (data.TryGetValue(Fields.Id, out temp))
            {
                id = System.Convert.ToInt32(temp);
            }

            if (data.TryGetValue(Fields.Level, out temp))
            {
                level = System.Convert.ToInt32(temp);
            }

            if (data.TryGetValue(Fields.Value, out temp))
            {
                explored = System.Convert.ToBoolean(temp);
            }

            if (data.TryGetValue(Fields.Value2, out temp))
            {
                colorid = System.Convert.ToInt32(temp);
            }
        }
    }
}

/*
 * Holds one map cell: coordinates, terrain type, resource deposits, an optional building and flags
 * describing that building. AddBuilding and DeleteBuilding keep building, hasBuilding,
 * hasProduction and hasCrafting in step and then fire tileUpdated, so listeners hear of each
 * change. The resource property switches between the base deposit and the crafting resource
 * depending on whether a factory stands on the tile. Deserialize restores only ids, flags and
 * display values; type, coordinates and resources come through the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using meldenex.industry;
using meldenex.resources;
using meldenex.serialize;
using meldenex.data.location;

using Random = UnityEngine.Random;

namespace meldenex.data.location {
    public class Tile : ISerializable {

        /// <summary>
        /// Invoked through OnTileUpdate after a building is added or removed.
        /// </summary>
        public delegate void TileUpdated();
        public TileUpdated tileUpdated;

        public delegate void BuildingUpgraded();
        public BuildingUpgraded buildingUpgraded;

        #region GENERAL VALUES
        /// <summary>
        /// Shared counter; each new tile takes the current value and advances it, so ids follow
        /// creation order until Deserialize overwrites them.
        /// </summary>
        public static int IDCOUNT = 0;
        public int id;
        public Area area;

        public Building building;
        public bool hasAccess;
        public bool hasBuilding;
        public bool hasProduction;
        public bool hasCrafting;
        public bool modified;
        
        public TileResource baseResource;
        public TileResource craftingResource;
        public TileType type;
        public Coords coords;

        public int graphicVariation;
        #endregion

        /// <summary>
        /// StoryMap.CreateTile sets this to a random 1 to 5; Metropolis tiles are set to 0.
        /// </summary>
        public int friendlinessLevel;

        public Tile(TileType type, Coords coords, TileResource manualResource = null) {
            this.type = type;
            this.coords = coords;
            this.id = Tile.IDCOUNT++;
            this.hasAccess = false;
            this.hasBuilding = false;
            this.hasProduction = false;
            this.hasCrafting = false;
            this.modified = false;

            // The integer Random.Range excludes its maximum, so the variation is 1 or 2.
            this.graphicVariation = Random.Range(1, 3);
            this.baseResource = manualResource;
        }

        #region INFORMATION METHODS
        /// <summary>
        /// While a factory stands here, reads and depletions go to craftingResource, otherwise to
        /// baseResource.
        /// </summary>
        public TileResource resource {
            get {
                return (this.hasCrafting) ? this.craftingResource : this.baseResource;
            }
        }
        #endregion

        #region ACTION METHODS
        
        /// <summary>
        /// Flags follow the building's class: any ExtractorBuilding, subclasses included, sets
        /// hasProduction and any FactoryBuilding sets hasCrafting. modified stays true even after
        /// DeleteBuilding.
        /// </summary>
        public void AddBuilding(Building building) {
            this.building = building;
            this.hasBuilding = true;
            this.modified = true;
            this.hasProduction = building is ExtractorBuilding;
            this.hasCrafting = building is FactoryBuilding;
            OnTileUpdate();
        }

        public void DeleteBuilding() {
            this.building = null;
            this.hasBuilding = false;
            this.hasProduction = false;
            this.hasCrafting = false;
            OnTileUpdate();
        }

        public void BaseResource(ResourceType type, long deposits) {
            this.baseResource = new TileResource(type, deposits);
        }

        public void CraftingResource(ResourceType type) {
            // Crafting resources always carry a deposit of -1.
            this.craftingResource = new TileResource(type, -1L);
        }

        /// <summary>
        /// Acts on the tile's own deposit, even while a factory's crafting resource is in use. The
        /// tile must belong to an area linked to a map.
        /// </summary>
        public void ReplenishDepletedResource() {
            this.area.map.mapValues.SetBaseResource(this, this.baseResource.type);
            this.baseResource.depleted = false;
        }

        /// <summary>
        /// Deplete the resource on the tile. Returns true if depleted
        /// </summary>
        /// <param name="amount">Resource amount to deplete</param>
        /// <returns>If the resource has depleted or not</returns>
        public bool DepleteResource(int amount) {
            // Goes through the resource property, so on a factory tile it depletes the crafting
            // resource rather than the base deposit.
            this.resource.DepleteResource(amount);
            return this.resource.depleted;
        }
        
        /// <summary>
        /// Called when the tile has been updated
        /// </summary>
        public void OnTileUpdate() {
            if (this.tileUpdated != null) {
                this.tileUpdated();
            }
        }

        public void OnBuildingUpgrade() {
            if (this.buildingUpgraded != null) {
                this.buildingUpgraded();
            }
        }
        #endregion

        /// <summary>
        /// Needs area and baseResource set, since both are dereferenced. Generic keys carry
        /// specific values: Value holds graphicVariation, Value2 hasAccess, IsFull modified and
        /// AreaType the area id.
        /// </summary>
        public Dictionary<string, object> Serialize() {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Id, this.id);
            data.Add(Fields.AreaType, this.area.id);
            data.Add(Fields.Type, this.baseResource.Serialize());
            data.Add(Fields.TileType, (int)this.type);
            data.Add(Fields.Row, coords.row);
            data.Add(Fields.Col, coords.col);
            data.Add(Fields.Value, this.graphicVariation);
            data.Add(Fields.Value2, this.hasAccess);
            data.Add(Fields.IsFull, this.modified);
            data.Add(Fields.Friendliness, this.friendlinessLevel);
            return data;
        }

        /// <summary>
        /// Each key is optional; an absent key leaves the constructor's value in place.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data) {
            object value = null;

            if (data.TryGetValue(Fields.Id, out value)) {
                this.id = Convert.ToInt32(value);
            }

            if (data.TryGetValue(Fields.Value, out value)) {
                this.graphicVariation = Convert.ToInt32(value);
            }
            
            if (data.TryGetValue(Fields.Value2, out value)) {
                this.hasAccess = Convert.ToBoolean(value);
            }
            
            if (data.TryGetValue(Fields.IsFull, out value)) {
                this.modified = Convert.ToBoolean(value);
            }

            if (data.TryGetValue(Fields.Friendliness, out value)) {
                this.friendlinessLevel = Convert.ToInt32(value);
            }
        }
    }
}

/*
 * Builds a drill through one order at a time. StartCreate picks the drill type, and SetDrillType
 * looks up its recipe in the map's drill values and opens direct transfers to this tile.
 * AddResource then counts delivered engineers and the recipe's two ingredients, each capped at the
 * recipe amount. When all three counters reach their targets, CheckIfReady sets isReady and stops
 * gathering; CreateDrill then adds the drill to the game data, resets the counters and removes the
 * transfers. CancelCreate abandons an order, and the serialization pair saves and restores the
 * order and its progress.
 */
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.resources;
using meldenex.serialize;


namespace meldenex.industry
{
    public class Fabricator : Building
    {
        #region Fields
        /// <summary>
        /// Drill type of the current order; CancelCreate sets it back to ResourceType.NULL.
        /// </summary>
        public ResourceType drillType;
        /// <summary>
        /// Recipe found for drillType, supplying the engineer count and both ingredient types and
        /// quantities read by the counting methods.
        /// </summary>
        public FabricatorResource resource;
        /// <summary>
        /// True while deliveries are counted; while false, AddResource ignores input and the
        /// requirement queries answer false or 0.
        /// </summary>
        public bool isGathering;
        public bool isReady;
        
        /// <summary>
        /// Progress counters for the order; AddResource clamps each to its recipe amount.
        /// </summary>
        public long engineers;
        public long requirement1;
        public long requirement2;

        /// <summary>
        /// Ingredient types cached from the recipe by SetDrillType, so AddResource can match
        /// deliveries directly.
        /// </summary>
        private ResourceType type1;
        private ResourceType type2;
        #endregion
        
        
        #region Main methods
        public Fabricator(Tile tile) : base(tile)
        {
            type = BuildingType.Fabricator;
            name = "Fabricator";
        }
        #endregion
        
        
        #region Action methods
        /// <summary>
        /// Counters and the ready flag are reset after SetDrillType so a new order never inherits
        /// progress from an earlier one.
        /// </summary>
        public void StartCreate(ResourceType type)
        {
            isGathering = true;
            SetDrillType(type);
            engineers = 0;
            requirement1 = 0;
            requirement2 = 0;
            isReady = false;
        }
        
        public void CancelCreate()
        {
            isGathering = false;
            isReady = false;
            ClearTransfers();
            drillType = ResourceType.NULL;
            resource = null;
        }
        #endregion


        #region Custom methods
        /// <summary>
        /// A NULL type returns before the lookup, leaving resource and the cached types as they
        /// were; a lookup that finds no recipe sets resource to null but leaves the cached types
        /// and transfers unchanged.
        /// </summary>
        private void SetDrillType(ResourceType type)
        {
            drillType = type;
            if (drillType == ResourceType.NULL) return;

            resource = tile.area.map.mapValues.drillValues.GetEntry(drillType);
            if (resource != null)
            {
                type1 = resource.GetIngredient1Type();
                type2 = resource.GetIngredient2Type();
                tile.area.map.UpdateDirectTransfers(tile, this);
            }
        }

        /// <summary>
        /// Tears down both the direct and the track links of this tile; used when a drill is
        /// created or an order is cancelled.
        /// </summary>
        private void ClearTransfers()
        {
            tile.area.map.RemoveDirectNeighboors(tile, this);
            tile.area.map.DeleteTrackNeighboors(tile);
        }

        /// <summary>
        /// Does nothing until CheckIfReady has set isReady. isGathering is already false at that
        /// point, so another drill needs a new StartCreate.
        /// </summary>
        public void CreateDrill()
        {
            if (isReady)
            {
                engineers = 0;
                requirement1 = 0;
                requirement2 = 0;
                isReady = false;
                GameControl.game.gameData.AddDrill(drillType);
                ClearTransfers();
            }
        }
        
        /// <summary>
        /// Engineers are matched first, then the two cached ingredient types; any other type
        /// changes nothing. Example: the recipe needs 5 engineers, 3 are counted and 4 arrive, so
        /// the sum 7 is cut back to 5, the surplus is dropped and CheckIfReady runs.
        /// </summary>
        public override void AddResource(ResourceType type, long amount)
        {
            if (!isGathering) return;

            if (type == ResourceType.Engineer)
            {
                engineers += amount;
                if (engineers >= resource.GetEngineers())
                {
                    engineers = resource.GetEngineers();
                    CheckIfReady();
                }
            }
            else if (type == type1)
            {
                requirement1 += amount;
                if (requirement1 >= resource.GetIngredient1Quantity())
                {
                    requirement1 = resource.GetIngredient1Quantity();
                    CheckIfReady();
                }
            }
            else if (type == type2)
            {
                requirement2 += amount;
                if (requirement2 >= resource.GetIngredient2Quantity())
                {
                    requirement2 = resource.GetIngredient2Quantity();
                    CheckIfReady();
                }
            }
        }


        public override bool HasCraftingRequirement(ResourceType type)
        {
            if (!isGathering) return false;
            return resource.HasRequirement(type);
        }


        /// <summary>
        /// Returns what is still missing, not the full recipe amount: with 5 engineers needed and 3
        /// counted it answers 2.
        /// </summary>
        public override long CraftingRequiredAmount(ResourceType type)
        {
            if (!isGathering) return 0;

            if (type == ResourceType.Engineer)
            {
                return resource.GetEngineers() - engineers;
            }
            else if (type == type1)
            {
                return resource.GetIngredient1Quantity() - requirement1;
            }
            else if (type == type2)
            {
                return resource.GetIngredient2Quantity() - requirement2;
            }
            return 0;
        }


        /// <summary>
        /// All three counters must be at target; once they are, gathering stops and later
        /// deliveries are ignored until a new order starts.
        /// </summary>
        private void CheckIfReady()
        {
            isReady = engineers >= resource.GetEngineers() && requirement1 >= resource.GetIngredient1Quantity() && requirement2 >= resource.GetIngredient2Quantity();
            if (isReady) isGathering = false;
        }
        #endregion


        #region Serialization methods
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(Fields.Id, id);
            data.Add(Fields.TileId, tile.id);
            data.Add(Fields.Value, (int) drillType);
            
            data.Add(Fields.Value2, engineers);
            data.Add(Fields.Quantity1, requirement1);
            data.Add(Fields.Quantity2, requirement2);
            data.Add(Fields.Type1, isGathering);
            data.Add(Fields.Type2, isReady);

            return data;
        }

        public override void Deserialize(Dictionary<string, object> data)
        {
            object value = null;
            if (data.TryGetValue(Fields.Id, out value)) id = System.Convert.ToInt32(value);
            // Loading goes through SetDrillType so the recipe, cached types and transfers are
            // rebuilt before the saved counters overwrite the progress.
            if (data.TryGetValue(Fields.Value, out value)) SetDrillType((ResourceType)System.Convert.ToInt32(value));
            if (data.TryGetValue(Fields.Value2, out value)) engineers = System.Convert.ToInt64(value);
            if (data.TryGetValue(Fields.Quantity1, out value)) requirement1 = System.Convert.ToInt64(value);
            if (data.TryGetValue(Fields.Quantity2, out value)) requirement2 = System.Convert.ToInt32(value);
            if (data.TryGetValue(Fields.Type1, out value)) isGathering = System.Convert.ToBoolean(value);
            if (data.TryGetValue(Fields.Type2, out value)) isReady = System.Convert.ToBoolean(value);
        }
        #endregion
    }
}

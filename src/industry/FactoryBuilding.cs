/*
 * Turns one or two input resources into an output on each production step. The constructor builds
 * an input Storage per recipe ingredient, and AddResource fills those storages. UpdateValues
 * recomputes the per-step consumption from the current level. Produce then draws that amount, or
 * as many whole batches as the stock allows, and adds the matching output to produced.
 * HasCraftingRequirement and CraftingRequiredAmount report which inputs the building takes and in
 * what batch size, and serialization adds the product type and each input storage to the base
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.resources;
using meldenex.serialize;


namespace meldenex.industry
{
    public class FactoryBuilding : ExtractorBuilding
    {
        #region Fields
        /// <summary>
        /// One input storage per ingredient type, created only when the product type is not NULL;
        /// otherwise it stays null.
        /// </summary>
        public Dictionary<ResourceType, Storage> factoryStorages;
        /// <summary>
        /// The same resource object the base class received, cast so the ingredient fields can be
        /// read.
        /// </summary>
        public FactoryResource factoryResource;
		
        /// <summary>
        /// Inputs consumed by one full-level step, level times the ingredient quantity; in this
        /// class they are set only by UpdateAmounts.
        /// </summary>
        public long craftingAmount1;
        public long craftingAmount2;
        #endregion
        
        #region Main methods
        public FactoryBuilding(Tile tile, Resource resource) : base(tile, resource)
        {
            factoryResource = (FactoryResource) resource;
            tile.CraftingResource(resource.type);
            if (resource.type != ResourceType.NULL)
            {
                factoryStorages = new Dictionary<ResourceType, Storage>();
                InitializeCrafting();

                string resourceName = resource.type.ToString();
                // Type names longer than seven characters keep only their first seven before the
                // id is appended.
                if (resourceName.Length > 7) resourceName = resourceName.Substring(0, 7);
                name = resourceName + id;
            }
            
            depleted = false;
            type = BuildingType.Factory;
        }
        #endregion


        #region Extractor buildings methods
        /// <summary>
        /// Nothing happens while depleted, switched off or without a recipe, and an empty input
        /// storage raises a red warning and stops. Example with one ingredient, level 3 and 2 units
        /// per batch: craftingAmount1 is 6. With 4 stored, extract1 becomes 4 / 2 = 2, so 4 units
        /// are removed, production runs at level 2 and a yellow warning is set. With 1 stored, the
        /// division gives 0 and the warning is red.
        /// </summary>
        public override void Produce()
        {
            if (depleted || mode == BuildingMode.Off || factoryResource.ingredient1 == null)
            {
                return;
            }
            
            long extractLevel = level;
            ResourceQuantity ingredient1 = factoryResource.ingredient1;
            Storage storage1 = factoryStorages[ingredient1.type];
            
            if (storage1.stored == 0)
            {
                SetWarning(WarningType.Red);
                return;
            }

            long extract1 = level;
            if (storage1.stored < craftingAmount1)
            {
                extract1 = storage1.stored / ingredient1.quantity;
                if (extract1 == 0)
                {
                    SetWarning(WarningType.Red);
                    return;
                }
            }
            
            // With two ingredients, the step runs at the lower of the two reachable levels and
            // both storages pay for that many batches, so neither input is overdrawn.
            if (factoryResource.doubleIngredients)
            {
                ResourceQuantity ingredient2 = factoryResource.ingredient2;
                Storage storage2 = factoryStorages[ingredient2.type];
                
                if (storage2.stored == 0)
                {
                    SetWarning(WarningType.Red);
                    return;
                }

                long extract2 = level;
                if (storage2.stored < craftingAmount2)
                {
                    extract2 = storage2.stored / ingredient2.quantity;
                    if (extract2 == 0)
                    {
                        SetWarning(WarningType.Red);
                        return;
                    }
                }

                // Full level only when both inputs cover a whole step; the warning is cleared only
                // if one was set.
                if (extract1 == level && extract2 == level)
                {
                    storage1.RemoveAmount(craftingAmount1);
                    storage2.RemoveAmount(craftingAmount2);
                    if (warning) SetWarning(WarningType.None);
                }
                else
                {
                    // When extract1 equals extract2 or extract2 is smaller, the else branch uses
                    // extract2, so the smaller value always decides.
                    if (extract1 < extract2)
                    {
                        storage1.RemoveAmount(extract1 * ingredient1.quantity);
                        storage2.RemoveAmount(extract1 * ingredient2.quantity);
                        extractLevel = extract1;
                        SetWarning(WarningType.Yellow);
                    }
                    else
                    {
                        storage1.RemoveAmount(extract2 * ingredient1.quantity);
                        storage2.RemoveAmount(extract2 * ingredient2.quantity);
                        extractLevel = extract2;
                        SetWarning(WarningType.Yellow);
                    }
                }
            }
            else
            {
                if (extract1 == level)
                {
                    storage1.RemoveAmount(craftingAmount1);
                    if (warning) SetWarning(WarningType.None);
                }
                else
                {
                    storage1.RemoveAmount(extract1 * ingredient1.quantity);
                    extractLevel = extract1;
                    SetWarning(WarningType.Yellow);
                }
            }
            
            // Output follows the achieved level through management, then scales by the game boost
            // and the map boost; the product is truncated to a whole number.
            produced += (long) (resource.baseProduction * management.CalculateProduction(extractLevel) * GameControl.game.gameData.boostMultiplier * tile.area.map.boost);
        }

        /// <summary>
        /// A type with no storage makes the dictionary indexer throw KeyNotFoundException, so only
        /// types accepted by HasCraftingRequirement should be delivered.
        /// </summary>
        public override void AddResource(ResourceType type, long amount)
        {
            factoryStorages[type].StoreAmount(amount);
        }
        #endregion

        
        #region Crafting methods
        public override bool HasCraftingRequirement(ResourceType type)
        {
            if (factoryResource.ingredient1 == null) return false;
            if (factoryResource.ingredient1.type == type) return true;

            return factoryResource.doubleIngredients && factoryResource.ingredient2.type == type;
        }

        /// <summary>
        /// Answers with the full-step amount rather than a shortfall, so suppliers are asked for
        /// level times the ingredient quantity.
        /// </summary>
        public override long CraftingRequiredAmount(ResourceType type)
        {
            if (factoryResource.ingredient1 == null) return 0;
            
            if (factoryResource.ingredient1.type == type)
            {
                return craftingAmount1;
            }
			
            if (factoryResource.doubleIngredients && factoryResource.ingredient2.type == type)
            {
                return craftingAmount2;
            }
            return 0;
        }

        protected void InitializeCrafting()
        {
            if (factoryResource.ingredient1 != null)
            {
                AddCraftingStorage(factoryResource.ingredient1.type);
                if (factoryResource.doubleIngredients)
                {
                    AddCraftingStorage(factoryResource.ingredient2.type);
                }
            }
        }

        protected void AddCraftingStorage(ResourceType type)
        {
            factoryStorages[type] = new Storage(type);
        }
        
        /// <summary>
        /// Example: level 4 and an ingredient quantity of 3 give a crafting amount of 12.
        /// </summary>
        protected void UpdateAmounts()
        {
            if (factoryResource.ingredient1 == null) return;
            
            craftingAmount1 = level * factoryResource.ingredient1.quantity;

            if (factoryResource.doubleIngredients)
            {
                craftingAmount2 = level * factoryResource.ingredient2.quantity;
            }
        }
        #endregion
        

        #region Update methods
        /// <summary>
        /// The base update runs before UpdateAmounts, so the crafting amounts use the level the
        /// base update leaves.
        /// </summary>
        public override void UpdateValues()
        {
            base.UpdateValues();
            UpdateAmounts();

            if (factoryResource.ingredient1 == null) return;

            Storage storage = factoryStorages[factoryResource.ingredient1.type];
            storage.UpdateValues();

            if (factoryResource.doubleIngredients)
            {
                storage = factoryStorages[factoryResource.ingredient2.type];
                storage.UpdateValues();
            }
        }
        #endregion


        #region Serialization methods
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();

            data.Add(Fields.Type, (int) resource.type);
            if (factoryResource.ingredient1 != null)
            {
                data.Add(Fields.Crafted1, factoryStorages[factoryResource.ingredient1.type].Serialize());
                if (factoryResource.doubleIngredients)
                {
                    data.Add(Fields.Crafted2, factoryStorages[factoryResource.ingredient2.type].Serialize());
                }
            }
            return data;
        }

        /// <summary>
        /// The base data loads first. The saved storages are then restored into the dictionaries
        /// the constructor created, so the building must already have been built with the same
        /// recipe.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> data)
        {
            base.Deserialize(data);
            
            object value = null;
            
            if (data.TryGetValue(Fields.Crafted1, out value))
            {
                factoryStorages[factoryResource.ingredient1.type].Deserialize(value as Dictionary<string, object>);
            }

            if (factoryResource.doubleIngredients)
            {
                if (data.TryGetValue(Fields.Crafted2, out value))
                {
                    factoryStorages[factoryResource.ingredient2.type].Deserialize(value as Dictionary<string, object>);
                }
            }
        }
        #endregion
    }
}

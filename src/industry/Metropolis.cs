/*
 * Models a city that takes delivery tasks, requesting one resource at a time. When the requested
 * quantity is used up, Complete raises the city's level, grants engineers, may award a map key or
 * a passenger, completes the task and rebuilds the tile's links. A separate base level rises
 * through timed upgrades counted down by TickUpdate. The city also keeps an inventory of keys and
 * passengers, friendliness and a tech boost, and most changes raise dataUpdated and
 * inventoryChanged for other code to read. Serialization adds all of this to the task building
 * data and recomputes the required XP after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.assets;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using meldenex.serialize;
using meldenex.tasks;
using meldenex.tasks.task;
using Random = UnityEngine.Random;


namespace meldenex.industry
{
    public class Metropolis : TaskBuilding
    {
        #region Constants
        /// <summary>
        /// Task levels at which Complete adds a key to the map.
        /// </summary>
        public const byte KeyLevel1 = 10;
        public const byte KeyLevel2 = 25;
        #endregion
	    
	    
        #region Fields
        /// <summary>
        /// Set by DataUpdated after most changes; nothing in this class clears it.
        /// </summary>
        public bool dataUpdated;
        public bool inventoryChanged;
        /// <summary>
        /// Backing flag for justUpgraded, set by EndUpgrade.
        /// </summary>
        private bool _justUpgraded;

        public int techBoost;
        public long xp;
        /// <summary>
        /// XP needed for the next base level, looked up from quest values for baseLevel and
        /// refreshed whenever baseLevel changes or data is loaded.
        /// </summary>
        public long requieredXp;

        /// <summary>
        /// Engineers earned from completed tasks; Complete adds the new level and RemoveEngineers
        /// subtracts.
        /// </summary>
        public int engineers;

        public bool upgrading;
        /// <summary>
        /// Remaining upgrade ticks, counted down by TickUpdate.
        /// </summary>
        public int upgradeTime;

        public MetropolisQuestsType questsType;
        public MetropolisTask task;
        public List<BuildingResource> inventory;
        #endregion
        
        
        #region Properties
        /// <summary>
        /// Read-once flag: the first read after an upgrade returns true and clears it, and later
        /// reads return false.
        /// </summary>
        public bool justUpgraded
        {
            get
            {
                if (_justUpgraded)
                {
                    _justUpgraded = false;
                    return true;
                }
                return false;
            }
        }
        #endregion
        
        
        #region Main methods
        /// <summary>
        /// Both ingredients start as NULL with quantity 1 until SetTask assigns a real request.
        /// </summary>
        public Metropolis(Tile tile) : base(tile, new FactoryResource(ResourceType.NULL))
        {
            type = BuildingType.Metropolis;
            name = "City " + tile.area.level;
            
            factoryResource.SetIngredients(ResourceType.NULL, 1,  ResourceType.NULL, 1);
            questsType = RandomQuestsType();
            
            inventory = new List<BuildingResource>();
            baseLevel = 1;
            friendliness = 1;
            techBoost = 0;
            // Task level starts at 0 while baseLevel starts at 1; loading raises a saved level
            // below 1 to 1.
            level = 0;
            xp = 0;
            requieredXp = tile.area.map.mapValues.questValues.GetRequiredXP(baseLevel);
        }

        public void DataUpdated()
        {
            dataUpdated = true;
        }

        /// <summary>
        /// One tick of a running upgrade; at zero or below, the upgrade ends and the base level
        /// rises.
        /// </summary>
        public override void TickUpdate()
        {
            if (upgrading)
            {
                upgradeTime--;
                if (upgradeTime <= 0)
                {
                    EndUpgrade();
                }

                DataUpdated();
            }
        }

        public void StartUpgrade()
        {
            upgrading = true;
            // The duration is looked up for the level being reached, baseLevel + 1.
            upgradeTime = GameControl.game.map.mapValues.questValues.GetUpgradeTime(baseLevel + 1);
            tile.OnTileUpdate();
            DataUpdated();
        }
        
        public void EndUpgrade()
        {
            _justUpgraded = true;
            upgrading = false;
            IncreaseLevel(1);
        }
        
        /// <summary>
        /// Subtracts a whole span of ticks at once; the upgrade itself ends on the next TickUpdate
        /// that finds the time at or below zero.
        /// </summary>
        public void WrapUpgrade(int remaining)
        {
            if (upgrading)
                upgradeTime -= remaining;
        }
        #endregion

        
        #region Action methods
        public void AddItem(BuildingResource item)
        {
            inventory.Add(item);
            DataUpdated();
            InventoryChanged();
        }

        /// <summary>
        /// Keeps one passenger per destination area: an existing entry with the same id stops the
        /// method.
        /// </summary>
        public void AddPassenger(int toAreaId)
        {
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                if (inventory[i].type == ResourceType.Passenger && inventory[i].id == toAreaId)
                {
                    return;
                }
            }
            AddItem(new BuildingResource(ResourceType.Passenger, 1, toAreaId));
        }

        /// <summary>
        /// Removes only the most recently added item of that type, since the search runs from the
        /// end.
        /// </summary>
        public void RemoveKey(ResourceType keyType)
        {
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                if (inventory[i].type == keyType)
                {
                    inventory.RemoveAt(i);
                    DataUpdated();
                    InventoryChanged();
                    return;
                }
            }
        }
        
        public void RemovePassenger(int level)
        {
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                if (inventory[i].type == ResourceType.Passenger && inventory[i].id == level)
                {
                    inventory.RemoveAt(i);
                    DataUpdated();
                    InventoryChanged();
                    return;
                }
            }
        }

        public void AddXP(long amount)
        {
            xp += amount;
            DataUpdated();
        }

        public void RemoveEngineers(int amount)
        {
            engineers -= amount;
            DataUpdated();
        }
        
        /// <summary>
        /// A new task draws a random resource; otherwise the stored ingredient type and remaining
        /// quantity are passed back in.
        /// </summary>
        public void LoadTask(bool newTask)
        {
            if (newTask)
            {
                //create new random
                SetTask(true, ResourceType.NULL, -1);
            }
            else
            {
                //create from resource info
                SetTask(false, factoryResource.ingredient1.type, factoryResource.ingredient1.quantity);
            }
        }
        
        /// <summary>
        /// The task object is filled by reference through GetMetropolisTask and tied back to this
        /// city. Its cash reward is then scaled by the area boost and the game's gold multiplier.
        /// </summary>
        public void SetTask(bool newTask, ResourceType resourceType = ResourceType.NULL, long quantity = -1)
        {
            MapValues mapValues = tile.area.map.mapValues;
            if (resourceType == ResourceType.NULL)
            {
                resourceType = mapValues.questValues.GetRandomTypeBasedOnLevel(mapValues, level, questsType,
                    factoryResource.ingredient1.type);
            }

            // The level is divided by 5 as integers before flooring, so levels 10 to 14 give 2; in
            // an area of level 3, the multiplier's last argument is then 6.
            int increments = Mathf.FloorToInt(level / 5);
            float levelMultiplier = (float) Values.CalculateMultiplier(1.05f, 1, increments * tile.area.level);


            GameControl.game.taskControl.quests.GetMetropolisTask(ref task, level, levelMultiplier, mapValues, resourceType);
            task.metropolis = this;
            task.cashReward *= tile.area.boost;
            task.cashReward  *= GameControl.game.gameData.boostGoldMultiplier;
            
            // A positive quantity overrides the task's own, which keeps the remaining amount of a
            // reused request.
            if (quantity > 0)
            {
                task.quantity = quantity;
            }

            // A new task replaces the request and its total. A reused request keeps its remaining
            // quantity unless that has run out, in which case it is refilled from the task, never
            // below 1.
            if (newTask)
            {
                factoryResource.ingredient1.type = task.resourceType;
                factoryResource.ingredient1.quantity = task.quantity;
                factoryResource.ingredient1.quantityTotal = factoryResource.ingredient1.quantity;
            }
            else if(factoryResource.ingredient1.quantity <= 0)
            {
                if (task.quantity >= 1)
                {
                    factoryResource.ingredient1.quantity = task.quantity;
                    factoryResource.ingredient1.quantityTotal = factoryResource.ingredient1.quantity;
                }
                else
                {
                    factoryResource.ingredient1.quantity = 1;
                    factoryResource.ingredient1.quantityTotal = 1;
                }
            }
            DataUpdated();
            tile.OnTileUpdate();
        }
        #endregion
        
        #region Crafting methods

        /// <summary>
        /// Every delivery also marks the data as changed, after TaskBuilding has counted it and
        /// possibly run Complete.
        /// </summary>
        public override void AddResource(ResourceType type, long amount)
        {
            base.AddResource(type, amount);
            DataUpdated();
        }
		
        /// <summary>
        /// Asks for everything still outstanding in one go, unlike FactoryBuilding's per-step
        /// amount.
        /// </summary>
        public override long CraftingRequiredAmount(ResourceType type)
        {
            if (type == factoryResource.ingredient1.type)
            {
                return factoryResource.ingredient1.quantity;
            }
            return 0;
        }

        /// <summary>
        /// Example: reaching level 6 adds 6 engineers and, as a multiple of 3, may add a passenger;
        /// reaching level 10 or 25 also adds a map key.
        /// </summary>
        public override void Complete()
        {
            level++;
            engineers += level;

            if (level == KeyLevel1 || level == KeyLevel2)
            {
                GameControl.game.map.AddKey();
            }

            if (level % 3 == 0)
            {
                int max = GameControl.game.map.unlockedAreas + 1;
                // Passengers are added only once at least four areas are unlocked.
                if (max > 4)
                {
                    int areaId;
                    // Random.Range excludes max, so the destination is one of the levels 1 to
                    // unlockedAreas, each explored area having its own; the loop skips this city's
                    // own area, which ends because at least four levels are possible.
                    do
                    {
                        areaId = Random.Range(1, max);
                    } while (areaId == tile.area.level);
                    AddPassenger(areaId);
                }
            }

            // The task completes first; the tile's direct and track links are then removed and
            // created again for the city.
            task.Complete();
            
            DataUpdated();
            tile.area.map.RemoveDirectNeighboors(tile, this);
            tile.area.map.DeleteTrackNeighboors(tile);
            tile.area.map.UpdateDirectTransfers(tile, this);
        }
        #endregion
        
        
        #region Level methods
        public void IncreaseFriendliness()
        {
            // Friendliness stays between 1 and 5, so a call at 5 changes nothing but still raises
            // the update events.
            friendliness = Mathf.Clamp(friendliness + 1, 1, 5);
            tile.OnTileUpdate();
            tile.area.AreaUpdated();
            DataUpdated();
        }

        public void IncreaseTechBoost(int levels)
        {
            techBoost += levels;
            tile.area.AreaUpdated();
            DataUpdated();
        }

        /// <summary>
        /// buyAmount is ignored: each call raises baseLevel by exactly one and looks up the new
        /// required XP.
        /// </summary>
        public override void IncreaseLevel(int buyAmount)
        {
            baseLevel++;
            requieredXp = GameControl.game.map.mapValues.questValues.GetRequiredXP(baseLevel);
            
            tile.OnTileUpdate();
            tile.area.AreaUpdated();
            DataUpdated();
        }
        
        #endregion
        
        #region Inventory Methods

        /// <summary>
        /// Matches by type only; passengers are matched by destination id in HasPassenger.
        /// </summary>
        public bool HasKey(ResourceType keyType)
        {
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                if (inventory[i].type == keyType)
                {
                    return true;
                }
            }

            return false;
        }
		
        public bool HasPassenger(int level)
        {
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                if (inventory[i].type == ResourceType.Passenger && inventory[i].id == level)
                {
                    return true;
                }
            }

            return false;
        }

        public void DeliverPassenger()
        {
            GameControl.game.PassengerDelivered(this);
        }
        #endregion


        #region Utility methods

        /// <summary>
        /// Area 1 always gets Starting quests. Areas above 3 get OnlySecondary with a one-in-six
        /// chance, since integer Random.Range excludes 6, and every other case is Normal.
        /// </summary>
        private MetropolisQuestsType RandomQuestsType()
        {
            if (tile.area.level == 1) return MetropolisQuestsType.Starting;

            if (tile.area.level > 3)
            {
                if (Random.Range(0, 6) == 0) return MetropolisQuestsType.OnlySecondary;
            }
			
            return MetropolisQuestsType.Normal;
        }
        #endregion

        #region Serialization methods

        /// <summary>
        /// Quantities are cast to int when saved, and the upgrading flag is not stored; loading
        /// infers it from a positive upgradeTime.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();

            data.Add(Fields.Name, name);
            data.Add(Fields.Level, level);
            data.Add(Fields.BaseLevel, baseLevel);
            
            data.Add(Fields.BoostMultiplier, techBoost);
            data.Add(Fields.Quantity2, xp);
            data.Add(Fields.BoostTime, upgradeTime);
            
            data.Add(Fields.Type2, (int)questsType);

            data.Add(Fields.Type1, (int)factoryResource.ingredient1.type);
            data.Add(Fields.Quantity1, (int)factoryResource.ingredient1.quantity);
            data.Add(Fields.Storage, (int)factoryResource.ingredient1.quantityTotal);

            List<object> inventoryData = new List<object>();
            foreach (BuildingResource item in inventory)
            {
                inventoryData.Add(item.Serialize());
            }
            data.Add(Fields.Value2, inventoryData);

            data.Add(Fields.TechPoints, engineers);
            return data;
        }

        public override void Deserialize(Dictionary<string, object> data)
        {
            base.Deserialize(data);
            
            object value = null;

            if (data.TryGetValue(Fields.Name, out value))
            {
                name = value.ToString();
            }
            
            if (data.TryGetValue(Fields.BaseLevel, out value))
            {
                baseLevel = Mathf.Max(1, Convert.ToInt32(value));
            }
            
            if (data.TryGetValue(Fields.Quantity2, out value))
            {
                xp = Convert.ToInt64(value);
            }

            // A negative loaded xp is replaced by a fixed value.
            if (xp < 0)
            {
                xp = 1000000;
            }
            
            if (data.TryGetValue(Fields.Level, out value))
            {
                level = Mathf.Max(1, Convert.ToInt32(value));
            }
            
            if (data.TryGetValue(Fields.BoostMultiplier, out value))
            {
                techBoost = Convert.ToInt32(value);
            }
            if (data.TryGetValue(Fields.TechPoints, out value)) engineers = Convert.ToInt32(value);
            
            
            if (data.TryGetValue(Fields.BoostTime, out value))
            {
                upgradeTime = Convert.ToInt32(value);
                // A saved upgrade time above zero resumes the upgrade.
                if (upgradeTime > 0) upgrading = true;
            }
            
            if (data.TryGetValue(Fields.Type1, out value))
            {
                factoryResource.ingredient1.type = (ResourceType)Convert.ToInt32(value);
            }

            // Saves without a quest type get a fresh random one.
            if (data.TryGetValue(Fields.Type2, out value))
            {
                questsType = (MetropolisQuestsType)Convert.ToInt32(value);
            }
            else
            {
                questsType = RandomQuestsType();
            }
            
            if (data.TryGetValue(Fields.Quantity1, out value))
            {
                factoryResource.ingredient1.quantity = Convert.ToInt32(value);
                factoryResource.ingredient1.quantityTotal = factoryResource.ingredient1.quantity;
            }
            // A saved total takes precedence; without one, the total equals the remaining
            // quantity.
            if (data.TryGetValue(Fields.Storage, out value))
            {
                factoryResource.ingredient1.quantityTotal = Convert.ToInt32(value);
            }
            else
            {
                factoryResource.ingredient1.quantityTotal = factoryResource.ingredient1.quantity;
            }


            if (data.TryGetValue(Fields.Value2, out value))
            {
                List<object> inventoryData = value as List<object>;
                for (int i = 0, count = inventoryData.Count; i < count; i++)
                {
                    Dictionary<string, object> itemData = inventoryData[i] as Dictionary<string, object>;
                    int type = Convert.ToInt32(itemData[Fields.Type]);

                    // Entries with a positive type other than passengers become map keys instead of
                    // city inventory; only the others are loaded back into the inventory.
                    if (type > 0 && type != (int)ResourceType.Passenger)
                    {
                        GameControl.game.map.AddKey();
                        continue;
                    }

                    BuildingResource resource = new BuildingResource((ResourceType)type, -1, -1);
                    resource.Deserialize(itemData);
                    inventory.Add(resource);
                }
            }

            // Recomputed from the loaded baseLevel, so it holds a value even when the saved data
            // had none.
            requieredXp = GameControl.game.map.mapValues.questValues.GetRequiredXP(baseLevel);
            
            DataUpdated();
            InventoryChanged();
        }
        #endregion
        
        #region Events
        /// <summary>
        /// Raises a flag that stays set; nothing in this class clears it.
        /// </summary>
        private void InventoryChanged()
        {
            inventoryChanged = true;
        }
        #endregion
    }
}

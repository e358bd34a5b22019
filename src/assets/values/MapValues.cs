/*
 * Holds one map's tuning numbers and tracks which resources the player has unlocked, can craft,
 * and has not yet built for. Apply pushes the tuning fields into a shared Values object, and the
 * virtual members return defaults that a map-specific subclass overrides with its own materials,
 * tech tree and terrain. UpdateUnlocked rebuilds the unlocked list from the tech tree and then
 * calls UpdateAvailable. That method rebuilds the craftable list from the buildings recorded by
 * SetBuilding and then calls UpdateNew, so each step reads the list the previous step just wrote.
 * ClearBuildings resets the building and explored state that these steps share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TileType = meldenex.data.TileType;
using meldenex.resources;
using meldenex.data;
using meldenex.data.location;
using meldenex.control;

namespace meldenex.assets.values
{
    public class MapValues : MonoBehaviour
    {
        /// <summary>
        /// Resources granted by every tech level below the current one, without duplicates;
        /// UpdateUnlocked clears and refills it on each call.
        /// </summary>
        protected List<ResourceType> _resourcesUnlocked = new List<ResourceType>();
        /// <summary>
        /// Unlocked resources, raw or currently craftable, that have no building yet; UpdateNew
        /// clears and rebuilds it.
        /// </summary>
        protected List<ResourceType> _resourcesNew = new List<ResourceType>();
        /// <summary>
        /// Crafted materials whose ingredients all have buildings and which are themselves
        /// unlocked; UpdateAvailable clears and rebuilds it.
        /// </summary>
        protected List<ResourceType> _resourcesAvailable = new List<ResourceType>();
        /// <summary>
        /// Only the presence of a key matters: SetBuilding always stores true and HasBuilding
        /// checks ContainsKey, so the stored bool is never read.
        /// </summary>
        protected Dictionary<ResourceType, bool> _hasBuilding = new Dictionary<ResourceType, bool>();
        /// <summary>
        /// Types already passed to UpdateAvailable. A repeat call with the same type does nothing
        /// until ClearBuildings empties this list.
        /// </summary>
        protected List<ResourceType> _exploredType = new List<ResourceType>();

        public float AreaBoostPerLevel;
        public float TechBoostPerLevel;
        public int SpecialCashPerRocket;
        public long TechGoldCost;
        public long TechGoldValue;
        public int TechLevelMax;
        public GameObject techTabs;

        public QuestValues questValues;
        public DrillValues drillValues;
        public TechTreeValues techValues;

        /// <summary>
        /// Apply hands these arrays to Values by reference, so later changes to their elements are
        /// seen through both objects.
        /// </summary>
        public int[] storageUpdateCost;
        public int[] storageUpdateLimits;
        public int[] trainUpdateCost;
        public int[] trainUpdateLimits;

        public int TechBaseCost = 0;
        public int TracksBaseCost = 0;
        public int StationBaseCost = 0;
        public int TrainBaseCost = 0;
        public long WarehouseBaseCost = 0;
        public long FabricatorBaseCost = 0;

        public virtual List<ResourceType> rawMaterials { get { return null; } }
        public virtual List<ResourceType> craftedMaterials { get { return null; } }
        public virtual List<List<ResourceType>> craftedLevels { get { return null; } }
        public virtual Dictionary<MetropolisQuestsType, List<int>> questsLevels { get { return null; } }
        public virtual List<ResourceType> startingQuests { get { return null; } }
        public List<ResourceType> unlockedResources { get { return _resourcesUnlocked; } }

        /// <summary>
        /// Copies the tuning fields onto values, sharing the cost and limit arrays rather than
        /// copying them. Passing graphics as false skips the tech tree tab swap, which is the only
        /// step here that reaches into GameControl's UI.
        /// </summary>
        public virtual void Apply(Values values, bool graphics = true)
        {
            values.AreaBoostPerLevel = AreaBoostPerLevel;
            values.TechBoostPerLevel = TechBoostPerLevel;
            values.storageUpdateCost = storageUpdateCost;
            values.storageUpdateLimits = storageUpdateLimits;
            values.trainUpdateCost = trainUpdateCost;
            values.trainUpdateLimits = trainUpdateLimits;

            values.TechBaseCost = TechBaseCost;
            values.TracksBaseCost = TracksBaseCost;
            values.StationBaseCost = StationBaseCost;
            values.TrainBaseCost = TrainBaseCost;
            values.WarehouseBaseCost = WarehouseBaseCost;
            values.FabricatorBaseCost = FabricatorBaseCost;
            if (graphics)
            {
                GameControl.game.uiGame.techTree.SetTabs(techTabs);
            }
        }

        /// <summary>
        /// Default terrain for every cell, ignoring the seed and position; a subclass can replace
        /// it with its own generator.
        /// </summary>
        public virtual TileType RandomAreaTileType(int mapSeed, int row, int col)
        {
            return TileType.DesertPlain;
        }

        /// <summary>
        /// Gives the resources one tech level grants. With the null default, UpdateUnlocked unlocks
        /// nothing.
        /// </summary>
        public virtual List<ResourceType> TechTreeResources(int techLevel)
        {
            return null;
        }

        public virtual TileType startTileType { get { return TileType.DesertPlain; } }

        public virtual List<ResourceType> techTreeTabs { get { return null; } }

        /// <summary>
        /// Also clears the explored set, so the next UpdateAvailable call for any type recomputes
        /// again.
        /// </summary>
        public void ClearBuildings()
        {
            _hasBuilding.Clear();
            _exploredType.Clear();
        }

        public void SetBuilding(ResourceType type)
        {
            _hasBuilding[type] = true;
        }

        public bool HasBuilding(ResourceType type)
        {
            return _hasBuilding.ContainsKey(type);
        }

        public bool IsUnlocked(ResourceType type)
        {
            return _resourcesUnlocked.Contains(type);
        }

        public int unlockedResourcesCount
        {
            get
            {
                return _resourcesUnlocked.Count;
            }
        }

        public virtual bool UpdateTechLevel(int techLevel, ResourceType type)
        {
            return false;
        }

        /// <summary>
        /// Clamps techLevel into 0..TechLevelMax, inclusive at both ends. With TechLevelMax 10, -3
        /// gives 0, 12 gives 10 and 5 stays 5.
        /// </summary>
        public void NormalizeTechLevel(int techLevel, out int finalTechLevel)
        {
            if (techLevel < 0)
            {
                techLevel = 0;
            }

            if (techLevel >= TechLevelMax)
            {
                techLevel = TechLevelMax;
            }
            finalTechLevel = techLevel;
        }

        public void UpdateUnlocked(int techLevel)
        {
            // Levels run from 0 up to techLevel minus one, so techLevel 3 merges the lists of
            // levels 0, 1 and 2, and techLevel 0 leaves nothing unlocked.
            NormalizeTechLevel(techLevel, out techLevel);
            _resourcesUnlocked.Clear();
            for (int i = 0; i < techLevel; i++)
            {
                List<ResourceType> resources = TechTreeResources(i);
                if (resources != null)
                {
                    int k, count;
                    for (count = resources.Count, k = 0; k < count; k++)
                    {
                        ResourceType type = resources[k];
                        if (!_resourcesUnlocked.Contains(type))
                        {
                            _resourcesUnlocked.Add(type);
                        }
                    }
                }
            }
            // Called with no type, so the availability list is always recomputed after the unlocks
            // change.
            UpdateAvailable();
        }

        /// <summary>
        /// With no argument it always recomputes. With a type it recomputes only the first time
        /// that type is seen and then remembers it, so later calls for the same type are ignored.
        /// </summary>
        public void UpdateAvailable(ResourceType newtype = ResourceType.NULL)
        {
            if (newtype == ResourceType.NULL || !_exploredType.Contains(newtype))
            {
                _resourcesAvailable.Clear();
                bool available;
                // craftedMaterials must return a non-null list here, because the foreach reads it
                // directly.
                foreach (ResourceType type in craftedMaterials)
                {
                    // Entries that are not a FactoryResource are skipped. A material needs a
                    // building for its first ingredient, needs one for its second only when
                    // doubleIngredients is set, and must itself be unlocked. For example,
                    // ingredients A and B with only A built make it unavailable.
                    FactoryResource resource = techValues.resources[type] as FactoryResource;
                    if (resource != null)
                    {
                        available = true;
                        if (!HasBuilding(resource.ingredient1.type))
                        {
                            available = false;
                        }
                        if (resource.doubleIngredients && !HasBuilding(resource.ingredient2.type))
                        {
                            available = false;
                        }
                        available = available && IsUnlocked(type);
                        if (available && !_resourcesAvailable.Contains(type))
                        {
                            _resourcesAvailable.Add(type);
                        }
                    }
                }
                // Recorded after the rebuild, so the skip check above takes effect from the next
                // call on.
                if (newtype != ResourceType.NULL)
                {
                    _exploredType.Add(newtype);
                }
                UpdateNew();
            }
        }

        /// <summary>
        /// Raw materials are added first and available crafted ones after, and the list keeps that
        /// order.
        /// </summary>
        public void UpdateNew()
        {
            _resourcesNew.Clear();
            foreach (ResourceType type in rawMaterials)
            {
                AddNewResource(type);
            }
            foreach (ResourceType type in _resourcesAvailable)
            {
                AddNewResource(type);
            }
        }

        /// <summary>
        /// A resource counts as new when it is unlocked and has no building yet. The first check
        /// drops duplicates, since both source lists may hold the same type.
        /// </summary>
        private void AddNewResource(ResourceType type)
        {
            if (_resourcesNew.Contains(type))
            {
                return;
            }

            if (HasBuilding(type))
            {
                if (_resourcesNew.Contains(type))
                {
                    _resourcesNew.Remove(type);
                }
                return;
            }

            if (IsUnlocked(type))
            {
                _resourcesNew.Add(type);
            }

        }

        public int newMaterials
        {
            get
            {
                return _resourcesNew.Count;
            }
        }

        public virtual void CreateResource(Tile tile)
        {
                
        }

        public virtual void SetBaseResource(Tile tile, ResourceType type)
        {
            
        }

        public virtual ResourceType GetRandomPlainResource()
        {
            return ResourceType.RawWood;
        }

        public List<ResourceType> resourcesNew
        {
            get
            {
                return _resourcesNew;
            }
        }

        public List<ResourceType> resourcesAvailable
        {
            get
            {
                return _resourcesAvailable;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.serialize;


namespace meldenex.industry
{
    /// <summary>
    /// Base of everything built on a tile. It produces nothing and takes no deliveries, so
    /// transfers and trains can ask any building, tracks and stations included.
    /// </summary>
    public abstract class Building : ITickable, ISerializable
    {
        #region Fields
        /// <summary>
        /// Shared id counter across all buildings. Deserialize overwrites id with the saved value
        /// without moving the counter.
        /// </summary>
        public static int IDCOUNT = 0;

        public int id;
        public string name;
        public BuildingType type;
        public Tile tile;
        public int level;
        public int baseLevel;
        public BuildingMode mode;
        public bool warning;
        public WarningType warningType;
        public double updateCost;
        #endregion


        #region Main methods
        /// <summary>
        /// The tile is set first, because subclass constructors already read it. New buildings
        /// start at level 1 in store mode.
        /// </summary>
        protected Building(Tile tile)
        {
            this.tile = tile;
            id = IDCOUNT++;
            level = 1;
            mode = BuildingMode.Store;
        }

        public virtual void TickUpdate()
        {
        }

        public virtual void UpdateValues()
        {
        }

        public virtual void IncreaseLevel(int buyAmount)
        {
            level += buyAmount;
            UpdateValues();
        }

        /// <summary>
        /// None clears the warning; any other type, Off included, sets it.
        /// </summary>
        public virtual void SetWarning(WarningType type)
        {
            warningType = type;
            warning = type != WarningType.None;
        }
        #endregion


        #region Crafting methods
        public virtual ResourceType GetProductionType()
        {
            return ResourceType.NULL;
        }

        public virtual void AddResource(ResourceType type, long amount)
        {
        }

        public virtual bool HasCraftingRequirement(ResourceType type)
        {
            return false;
        }

        public virtual long CraftingRequiredAmount(ResourceType type)
        {
            return 0;
        }
        #endregion


        #region Serialization methods
        /// <summary>
        /// Subclasses add their own keys to this dictionary, so it must not hold Storage, Type,
        /// Crafted1 or Crafted2. The mode is saved as its int value under Value.
        /// </summary>
        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(Fields.Id, id);
            data.Add(Fields.TileId, tile.id);
            data.Add(Fields.Name, name);
            data.Add(Fields.Level, level);
            data.Add(Fields.Value, (int) mode);

            return data;
        }

        /// <summary>
        /// The tile is not read here; the building must be created on its tile before loading.
        /// Values are refreshed at the end so costs and crafting amounts follow the loaded level.
        /// </summary>
        public virtual void Deserialize(Dictionary<string, object> data)
        {
            object value = null;
            if (data.TryGetValue(Fields.Id, out value)) id = Convert.ToInt32(value);
            if (data.TryGetValue(Fields.Name, out value)) name = value.ToString();
            if (data.TryGetValue(Fields.Level, out value)) level = Convert.ToInt32(value);
            if (data.TryGetValue(Fields.Value, out value)) mode = (BuildingMode) Convert.ToInt32(value);
            // Warnings are not saved; a building switched off shows its off warning again.
            if (mode == BuildingMode.Off) SetWarning(WarningType.Off);

            UpdateValues();
        }
        #endregion
    }
}

/*
 * Launch site that counts the rockets delivered to it and keeps the time of its last launch. It
 * reuses the task building's transfer hooks. On Earth its recipe asks for rockets in an
 * effectively unlimited quantity, so its demand never runs out, and AddResource only adds them to
 * the count. Production, levelling, warnings and updates are switched off, and only the id, tile,
 * rocket count and last launch time are saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using meldenex.serialize;
using Random = UnityEngine.Random;


namespace meldenex.industry
{
    public class LaunchPad : TaskBuilding
    {
        #region Fields
        public long rockets;
        public DateTime lastLaunch;
        #endregion


        #region Main methods
        public LaunchPad(Tile tile) : base(tile, new FactoryResource(ResourceType.NULL))
        {
            type = BuildingType.LaunchPad;
            name = "LaunchPad";
            
            switch (tile.area.map.mapArea)
            {
                case MapAreaType.Earth:
                    // Only an Earth pad is given a rocket recipe; a Mars pad sets nothing here.
                    factoryResource.SetIngredients(ResourceType.Rocket, int.MaxValue);
                    break;
                
                case MapAreaType.Mars:
                    break;
            }
            
            // Starts one day in the past, so the pad counts as having last launched a day ago.
            lastLaunch = DateTime.Now - TimeSpan.FromDays(1);
            baseLevel = 1;
            level = 1;
            friendliness = 0;
        }
        #endregion
        
        
        #region ActionMethods
        /// <summary>
        /// Moves the last launch earlier, so the time elapsed since launch grows by the given
        /// seconds.
        /// </summary>
        public void ReduceLaunchTime(int seconds)
        {
            lastLaunch -= TimeSpan.FromSeconds(seconds);
        }

        public void SetLaunchDate()
        {
            lastLaunch = DateTime.Now;
        }
        #endregion

        #region Level methods
        public override void IncreaseLevel(int buyAmount)
        {
        }
        #endregion
        
        
        #region Extractor methods
        public override void SetWarning(WarningType type)
        {
        }

        /// <summary>
        /// Only rockets are counted. The TaskBuilding quantity is not reduced, so Complete is never
        /// triggered here.
        /// </summary>
        public override void AddResource(ResourceType type, long amount)
        {
            if (type == ResourceType.Rocket)
            {
                rockets += amount;
            }
        }
        #endregion
        
        
        #region Update methods
        public override void UpdateValues()
        {
        }

        public override void Produce()
        {
        }

        public override void TickUpdate()
        {
        }
        #endregion
        
        #region Crafting methods
        public override long CraftingRequiredAmount(ResourceType type)
        {
            if (type == ResourceType.Rocket)
            {
                // Always reports the largest long for rockets, so the request is never satisfied.
                return long.MaxValue;
            }

            return 0;
        }
        #endregion
        
        
        #region Serialization methods
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(Fields.Id, id);
            data.Add(Fields.TileId, tile.id);
            data.Add(Fields.Value, rockets);
            // Ticks are saved as a string and parsed back with Convert.ToInt64 on load.
            data.Add(Fields.LastTimeStamp, lastLaunch.Ticks.ToString());

            return data;
        }

        public override void Deserialize(Dictionary<string, object> data)
        {
            object value = null;
            if (data.TryGetValue(Fields.Id, out value)) id = System.Convert.ToInt32(value);
            if (data.TryGetValue(Fields.LastTimeStamp, out value)) lastLaunch = new DateTime(System.Convert.ToInt64(value));
            if (data.TryGetValue(Fields.Value, out value)) rockets = System.Convert.ToInt64(value);
        }
        #endregion
    }
}

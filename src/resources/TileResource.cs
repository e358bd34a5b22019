/*
 * Tracks one resource deposit on a map tile: how much remains, the starting total, and whether it
 * is depleted or unlimited. An amount of -1 marks an unlimited deposit, both when constructed and
 * in saved data. Serialize stores only the type and the two amounts. Deserialize rebuilds both
 * flags from the remaining amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.resources
{
    public class TileResource : ISerializable
    {
        public ResourceType type;
        public long remainingDeposits;
        public long totalDeposits;
        public bool depleted = false;
        public bool unlimited = false;

        public TileResource(ResourceType type, long deposits)
        {
            this.type = type;
            this.totalDeposits = deposits;
            this.remainingDeposits = deposits;
            this.depleted = false;
            this.unlimited = deposits == -1;
        }        

        public void SetUnlimited()
        {
            unlimited = true;
            // Saved as -1 remaining, which Deserialize reads back as unlimited.
            remainingDeposits = -1;
        }


        /// <summary>
        /// Returns true once the deposit is used up, and false while any remains or when it is
        /// unlimited. Example: with 5 remaining, depleting 8 gives -3, which is clamped to 0;
        /// depleted is set and one Depleted event is logged. Later calls return true without
        /// subtracting or logging again.
        /// </summary>
        public bool DepleteResource(long amount)
        {
            if (unlimited) return false;
            if (depleted) return true;
            remainingDeposits -= amount;
            if (remainingDeposits <= 0)
            {
                depleted = true;
                remainingDeposits = 0;
                GameControl.game.gameSparks.LogEvent("Depleted", new Dictionary<string, object>() { { "ResourceType", this.type } });
            }
            return depleted;
        }


        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Type, (int)type);
            data.Add(Fields.Value, remainingDeposits);
            data.Add(Fields.Value2, totalDeposits);
            return data;
        }

        /// <summary>
        /// Keys that are absent keep their current values. The unlimited and depleted flags are
        /// rebuilt from the remaining deposits, because they are not stored.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data)
        {
            object obj = null;
            if (data.TryGetValue(Fields.Type, out obj))
            {
                type = (ResourceType)Convert.ToInt32(obj);
            }
            if (data.TryGetValue(Fields.Value, out obj))
            {
                remainingDeposits = Convert.ToInt64(obj);
            }
            if (data.TryGetValue(Fields.Value2, out obj))
            {
                totalDeposits = Convert.ToInt64(obj);
            }
            // Depleted is true only at exactly 0. Any negative value other than -1 leaves both
            // flags false.
            unlimited = remainingDeposits == -1;
            depleted = remainingDeposits == 0;
        }

    }
}

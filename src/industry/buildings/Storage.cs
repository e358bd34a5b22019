/*
 * Tracks a capped stock of one resource type whose limit and upgrade cost follow its level through
 * the game values. StoreAmount clamps at the limit and sets isFull, RemoveAmount clears isFull,
 * and the unlimited flag bypasses the cap.
 */
using meldenex.serialize;
using System;
using System.Collections.Generic;

using meldenex.control;
using meldenex.data;

namespace meldenex.industry.buildings {
    public class Storage : ISerializable {

        #region STORAGE VALUES

        public ResourceType type;
        public int level;
        
        public double updateCost;

        // Limit on stored resources in this building
        public long limit;
        // The current stored resource amount
        public long stored;
        public bool isFull;
        public bool unlimited;

        #endregion

        #region STORAGE LIFETIME

        public Storage(ResourceType type) {
            this.type = type;
            this.limit = 0L;
            this.stored = 0L;
            SetLevel(1);
        }

        /// <summary>
        /// Reloads limit and cost for the level and clears isFull; stored is left unchanged.
        /// </summary>
        public void SetLevel(int level) {
            this.level = level;
            this.isFull = false;
            this.limit = GameControl.game.values.GetStorageLimit(level);
            UpdateValues();
        }

        public void UpdateValues() {
            this.updateCost = GameControl.game.values.GetStorageUpdateCost(GameControl.game.GetBuyAmount(level), level);
            // A negative cost result is replaced by long.MaxValue.
            if(updateCost < 0) {
                updateCost = long.MaxValue;
            }
        }

        public void IncreaseLevel(int buyAmount) {
            SetLevel(this.level + buyAmount);
        }

        /// <summary>
        /// Adds the full amount or clamps to the limit, e.g. limit 100, stored 95 and amount 10
        /// give stored 100 and isFull. When unlimited, stored grows without a cap and isFull is
        /// ignored.
        /// </summary>
        public void StoreAmount(long amount) {
            if (!this.unlimited) {
                if (this.isFull) {
                    return;
                }
                if (this.stored + amount > this.limit) {
                    this.stored = this.limit;
                    this.isFull = true;
                    return;
                }
            }
            this.stored += amount;
        }

        /// <summary>
        /// All or nothing: if stored is below amount, nothing is removed.
        /// </summary>
        public void RemoveAmount(long amount) {
            if (this.stored >= amount) {
                this.isFull = false;
                this.stored -= amount;
            }
        }
        #endregion

        #region SERIALIZATION METHODS

        public Dictionary<string, object> Serialize() {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Level, this.level);
            data.Add(Fields.Value, this.stored);
            data.Add(Fields.Type, (int)this.type);
            return data;
        }

        /// <summary>
        /// Level is applied before the stored amount, because SetLevel resets the limit and isFull.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data) {
            object value = null;
            if (data.TryGetValue(Fields.Level, out value)) {
                this.SetLevel(Convert.ToInt32(value));
            }
            if (data.TryGetValue(Fields.Value, out value)) {
                this.stored = Convert.ToInt64(value);
            }
            
            if (data.TryGetValue(Fields.Type, out value)) {
                type = (ResourceType)Convert.ToInt32(value);
            }
        }

        #endregion
    }
}

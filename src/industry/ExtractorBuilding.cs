/*
 * Runs one resource-producing building per game tick. TickUpdate calls Produce, which draws on the
 * tile deposit and adds boosted output to produced, then stores or sells that output according to
 * the building mode through Storage and Management. After that, stored goods are pushed to the
 * linked buildings in directTransfer, with the serving order reversed on each call. A depleted
 * building stops producing but keeps emptying its storage to those targets, and UpdateValues
 * recomputes upgrade cost, storage values and sell boost from the current level.
 */
using UnityEngine;

using meldenex.data;
using meldenex.data.location;
using meldenex.control;
using meldenex.assets;

using meldenex.industry;
using meldenex.industry.equipment;
using meldenex.resources;
using meldenex.industry.buildings;
using System.Collections.Generic;

namespace meldenex.industry {
    /// <summary>
    /// Extraction Building is the neutral building that extracts and sells products or store
    /// </summary>
    public class ExtractorBuilding : Building {

        #region DATA VALUES
        
        public Resource resource;
        public Storage storage;
        public Management management;

        public long produced;
        public long lastTickProduced;

        /// <summary>
        /// Targets fed each tick; directs mirrors their count and is kept in step by AddDirectCargo
        /// and RemoveDirectCargo.
        /// </summary>
        protected List<Building> directTransfer;
        protected int directs = 0;
        /// <summary>
        /// Flipped on each HandleDirectTransfers call to alternate the serving order.
        /// </summary>
        public bool reverseDirect;

        /// <summary>
        /// Refreshed on each non-depleted tick; it only decides whether transfers are shown as
        /// moving cargo.
        /// </summary>
        protected bool inScreen;

        public bool depleted;
        #endregion
        public ExtractorBuilding(Tile tile, Resource resource) : base(tile) {
            this.resource = resource;
            // A building placed on a depleted tile starts depleted and flagged red.
            this.depleted = tile.resource.depleted;
            if (this.depleted) {
                this.SetWarning(WarningType.Red);
            }
            this.storage = new Storage(resource.type);
            this.management = new Management(this, resource);
            this.directTransfer = new List<Building>();
            this.directs = 0;
            this.reverseDirect = false;

            // The name is the resource type name cut to at most 7 characters plus the building id,
            // e.g. a 9-letter name with id 12 gives its first 7 letters followed by 12.
            string resName = resource.type.ToString();
            if(resName.Length > 7) {
                resName = resName.Substring(0, 7);
            }
            this.name = resName + this.id;
            this.type = BuildingType.Extractor;
        }

        #region GENERAL METHODS
        /// <summary>
        /// Output per tick is baseProduction times level, and that unboosted amount is taken from
        /// the tile deposit. Example: baseProduction 3 at level 4 draws 12; productionBoost 1.5
        /// makes 18, and boostMultiplier 2 with map boost 1 adds 36 to produced.
        /// </summary>
        public virtual void Produce() {
            if (depleted || mode == BuildingMode.Off) {
                return;
            }
            int productionPS = resource.baseProduction * this.level;
            // The tick on which the deposit runs out still produces.
            this.depleted = this.tile.resource.DepleteResource(productionPS);
            if (depleted) {
                this.SetWarning(WarningType.Red);
            }
            this.produced += (long)(this.management.CalculateProduction(productionPS) * GameControl.game.gameData.boostMultiplier * this.tile.area.map.boost);
        }

        public override ResourceType GetProductionType() {
            return resource.type;
        }

        public void AddDirectCargo(Building targetBuilding) {
            if (targetBuilding != this && !directTransfer.Contains(targetBuilding)) {
                this.directTransfer.Add(targetBuilding);
                this.directs++;
            }
        }

        public void RemoveDirectCargo(Building targetBuilding) {
            if (directTransfer.Contains(targetBuilding)) {
                this.directTransfer.Remove(targetBuilding);
                this.directs--;
            }
        }

        public void SellAllStorage() {
            long storageToSell = this.storage.stored;
            this.storage.RemoveAmount(storageToSell);
            this.management.SellProduct(storageToSell);
        }

        #endregion

        /// <summary>
        /// Produce must run before the mode switch, because it fills produced.
        /// </summary>
        public override void TickUpdate() {
            if (this.depleted) {
                if (this.storage.stored > 0) {
                    HandleDirectTransfers();
                }
                // Both counters are zeroed so a depleted building reports no output.
                this.lastTickProduced = this.produced = 0;
                return;
            }

            this.Produce();
            if (this.produced > 0) {
                switch (this.mode) {
                    // DEFAULT MODE STORE
                    case BuildingMode.Store:
                        // A full store sells the whole tick's output instead. If the output
                        // exceeds the remaining room, StoreAmount clamps stored at the limit and
                        // the rest is neither stored nor sold, e.g. limit 100, stored 95 and
                        // output 10 leave 100.
                        if (this.storage.isFull) {
                            this.management.SellProduct(this.produced);
                        } else {
                            this.storage.StoreAmount(this.produced);
                        }
                        break;
                    // SELL MODE
                    case BuildingMode.Sell:
                        this.management.SellProduct(this.produced);
                        break;
                    case BuildingMode.Off:
                        break;
                }

                // lastTickProduced keeps this tick's output while produced restarts at zero.
                this.lastTickProduced = this.produced;
                this.produced = 0;
            } else {
                this.lastTickProduced = 0;
            }

            inScreen = GameControl.game.InScreen(tile.coords);
            // Handle the direct transfer
            HandleDirectTransfers();
        }

        /// <summary>
        /// Reversing the order each tick means that when stock runs short, the first and last
        /// targets take turns being served first.
        /// </summary>
        private void HandleDirectTransfers() {
            if (reverseDirect) {
                for (int i = 0; i < directs; i++) {
                    this.SendDirectTransfer(directTransfer[i]);
                }
                this.reverseDirect = false;
            } else {
                for (int i = directs - 1; i >= 0; i--) {
                    this.SendDirectTransfer(directTransfer[i]);
                }
                this.reverseDirect = true;
            }
        }

        /// <summary>
        /// Works out how much one target takes based on its type, then moves that amount from this
        /// storage to the target; targets that are switched off get nothing.
        /// </summary>
        private void SendDirectTransfer(Building target) {
            if(target.mode == BuildingMode.Off) {
                return;
            }
            long transferAmount = 0L;
            switch (target.type) {
                case BuildingType.Metropolis:
                    // A Metropolis target takes at most the quantity of its first ingredient.
                    transferAmount = (long)Mathf.Min(this.storage.stored, (target as FactoryBuilding).factoryResource.ingredient1.quantity);
                    break;
                case BuildingType.Fabricator:
                    if(this.type == BuildingType.Metropolis) {
                        transferAmount = (long)Mathf.Min((this as Metropolis).engineers, (target as Fabricator).CraftingRequiredAmount(ResourceType.Engineer));
                    } else {
                        transferAmount = (long)Mathf.Min(this.storage.stored, (target as Fabricator).CraftingRequiredAmount(resource.type));
                    }
                    break;
                case BuildingType.LaunchPad:
                    // A launch pad takes the whole stock.
                    transferAmount = this.storage.stored;
                    break;
                case BuildingType.Warehouse:
                    if((target as Warehouse).HasCraftingRequirement(this.resource.type)) {
                        Storage warehouseStorage = (target as Warehouse).GetStorage(this.resource.type);
                        if (warehouseStorage != null && !warehouseStorage.isFull) {
                            // Warehouses and factories get up to 1.5 times the target's crafting
                            // requirement, trimmed to free room. Example: stored 500 and
                            // requirement 100 give 150; with limit 1000 and 900 stored it becomes
                            // 100.
                            transferAmount = (long)Mathf.Min(this.storage.stored, target.CraftingRequiredAmount(resource.type) * 1.5f);
                            if(warehouseStorage.stored + transferAmount > warehouseStorage.limit) { 
                                transferAmount = (int)(warehouseStorage.limit - warehouseStorage.stored);
                            }
                        }
                    }
                    break;
                default:
                    // Any other target type is handled as a FactoryBuilding holding one storage
                    // per resource type.
                    Storage storage = (target as FactoryBuilding).factoryStorages[this.resource.type];
                    if (storage == null || storage.isFull) {
                        break;
                    }
                    transferAmount = (long)Mathf.Min(this.storage.stored, target.CraftingRequiredAmount(resource.type) * 1.5f);
                    if (storage.stored + transferAmount > storage.limit) {
                        transferAmount = (int)(storage.limit - storage.stored);
                    }
                    break;
            }

            if (transferAmount > 0) {
                this.storage.RemoveAmount(transferAmount);
                target.AddResource(resource.type, transferAmount);
                if (inScreen) {
                    GameControl.game.AddDirectMovingCargo(this, target, resource.type, transferAmount);
                }
            }
        }
        
        /// <summary>
        /// The upgrade cost covers buyAmount levels from the current one through
        /// CalculateValueBulk; storage cost and the level-based sell boost are refreshed too.
        /// </summary>
        public override void UpdateValues() {
            int buyAmount = GameControl.game.GetBuyAmount(level);
            this.updateCost = Values.CalculateValueBulk(resource.baseCost, resource.baseCostMultiplier, buyAmount, this.level);
            this.storage.UpdateValues();
            this.management.SetLevel(this.level);
        }
        #region SERIALIZATION METHODS

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> data = base.Serialize();
            data.Add(Fields.Storage, this.storage.Serialize());
            return data;
        }

        /// <summary>
        /// Storage data is applied after the base fields; if it is absent the fresh level-1 storage
        /// stays.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> data) {
            base.Deserialize(data);
            object value = null;
            if (data.TryGetValue(Fields.Storage, out value)) {
                this.storage.Deserialize(value as Dictionary<string, object>);
            }
        }
        #endregion
    }
}

/*
 * Card effects that each switch one boost or flag on a building's Management, Storage or tile
 * resource while active. Activate sets the effect's value, and Deactivate restores the default of
 * 1.0 or false, not the value held before activation.
 */
using meldenex.data;

namespace meldenex.industry.cards.effects {
    public class Production : CardEffect {

        public float productionBoost;

        public Production(float productionBoost) : base(CardEffectType.Production) {
            this.productionBoost = productionBoost;
        }

        /// <summary>
        /// Applies to any ExtractorBuilding, subclasses included; other buildings and null are
        /// ignored.
        /// </summary>
        public override void Activate(Building building) {
            if(building != null && building is ExtractorBuilding) {
                (building as ExtractorBuilding).management.productionBoost = this.productionBoost;
            }
        }

        public override void Deactivate(Building building) {
            if(building != null && building is ExtractorBuilding) { 
                (building as ExtractorBuilding).management.productionBoost = 1.0f;
            }
        }
    }

    /// <summary>
    /// The boost multiplies the money from each SellProduct call after SellAmount has applied level
    /// and area boosts.
    /// </summary>
    public class SellPrice : CardEffect {

        public float sellBoost;

        public SellPrice(float sellBoost) : base(CardEffectType.SellPrice) {
            this.sellBoost = sellBoost;
        }

        public override void Activate(Building building) {
            if(building != null && building is ExtractorBuilding) {
                (building as ExtractorBuilding).management.sellBoost = this.sellBoost;
            }
        }

        public override void Deactivate(Building building) {
            if(building != null && building is ExtractorBuilding) {
                (building as ExtractorBuilding).management.sellBoost = 1.0f;
            }
        }
    }

    /// <summary>
    /// Sets unlimited on whichever resource the tile property currently returns.
    /// </summary>
    public class UnlimitedDeposits : CardEffect {
        public UnlimitedDeposits() : base(CardEffectType.Deposits) {

        }

        /// <summary>
        /// Checks the building type rather than the class, so only buildings whose type is
        /// Extractor qualify.
        /// </summary>
        public override void Activate(Building building) {
            if(building != null && building.type == meldenex.data.BuildingType.Extractor) {
                building.tile.resource.unlimited = true;
            }
        }

        public override void Deactivate(Building building) {
            if (building != null && building.type == meldenex.data.BuildingType.Extractor) {
                building.tile.resource.unlimited = false;
            }
        }
    }

    public class UnlimitedStorage : CardEffect {
        public UnlimitedStorage() : base(CardEffectType.Storage) {

        }

        /// <summary>
        /// Same type check; the storage's unlimited flag makes StoreAmount skip its cap.
        /// </summary>
        public override void Activate(Building building) {
            if (building != null && building.type == meldenex.data.BuildingType.Extractor) {
                (building as ExtractorBuilding).storage.unlimited = true;
            }
        }

        public override void Deactivate(Building building) {
            if (building != null && building.type == meldenex.data.BuildingType.Extractor) {
                (building as ExtractorBuilding).storage.unlimited = false;
            }
        }
    }
}

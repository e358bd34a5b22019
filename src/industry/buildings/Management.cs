/*
 * Turns an extractor's output into money and scales its production, applying upgrade, area and
 * card boosts. Sales accumulate in moneyPS until GetMoneyPS reads and resets them.
 */
using meldenex.control;
using meldenex.resources;
using meldenex.industry.equipment;

namespace meldenex.industry.buildings {
    public class Management {
        
        public ExtractorBuilding building;
        
        public double moneyPS;
        public  double lastMoneyPS;

        public Resource resource;
        public float sellBoost;
        public float upgradeSellBoost;

        public float productionBoost;
        
        private Card card;

        public Management(ExtractorBuilding building, Resource resource) {
            this.building = building;
            this.resource = resource;
            this.sellBoost = 1f;
            this.upgradeSellBoost = 1f;
            this.productionBoost = 1f;
        }

        public void SetLevel(int level) {
            // Adds 0.5% per level, e.g. level 20 gives 1.1.
            this.upgradeSellBoost = 1f + level * 0.005f;
        }
        
        public double SellAmount(long amount) {
            // Example: 10 units at baseValue 2, level 20 and area boost 1 give 22; SellProduct
            // then multiplies by sellBoost, so 1.5 makes 33.
            return (amount * resource.baseValue * upgradeSellBoost) * building.tile.area.boost;
        }

        public void AddCard(Card card) {
            this.card = card;
            this.card.Activate(this.building);
        }

        /// <summary>
        /// Needs a prior AddCard, since the stored card is dereferenced.
        /// </summary>
        public void RemoveCard() {
            this.card.Deactivate(this.building);
            this.card = null;
        }

        public void SellProduct(long productionPS) {
            this.moneyPS += SellAmount(productionPS) * this.sellBoost;
        }
        /// <summary>
        /// Returns what accumulated since the last call and restarts the total at zero.
        /// </summary>
        public double GetMoneyPS() {
            lastMoneyPS = moneyPS;
            moneyPS = 0;
            return lastMoneyPS;
        }

        public long CalculateProduction(long productionPS) {
            return (long)(productionPS * this.productionBoost);
        }
    }
}

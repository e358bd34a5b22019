using meldenex.data;

namespace meldenex.industry.cards.effects {
    /// <summary>
    /// One effect of a card: Activate applies it to a building and Deactivate takes it off again.
    /// </summary>
    public abstract class CardEffect {

        public CardEffectType type;

        protected CardEffect(CardEffectType type) {
            this.type = type;
        }

        public abstract void Activate(Building building);

        public abstract void Deactivate(Building building);
    }
}

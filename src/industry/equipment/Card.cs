using System.Collections.Generic;
using meldenex.industry.cards.effects;

namespace meldenex.industry.equipment {
    /// <summary>
    /// Equipment slotted into a building; it applies all its effects on Activate and takes them
    /// off on Deactivate.
    /// </summary>
    public class Card {

        public List<CardEffect> effects;

        public Card(params CardEffect[] effects) {
            this.effects = new List<CardEffect>(effects);
        }

        public void Activate(Building building) {
            for (int i = 0; i < effects.Count; i++) {
                effects[i].Activate(building);
            }
        }

        public void Deactivate(Building building) {
            for (int i = 0; i < effects.Count; i++) {
                effects[i].Deactivate(building);
            }
        }
    }
}

/*
 * Shows one buildable resource as a selectable card. Setup reads the icon, name and base cost from
 * the game's tech values and, for crafted resources, up to two ingredients; TickUpdate then
 * re-checks that cost against the cash it is given. Either button passes the card's type to
 * resourceSelected, so Setup must run before any click or tick.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.resources;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UICreateBuildingType : MonoBehaviour {
        /// <summary>
        /// Callback type for a card press; it receives the ResourceType stored by Setup.
        /// </summary>
        public delegate void ResourceSelected(ResourceType type);

        public ResourceSelected resourceSelected;

        public Image        icon;
        public TextMeshProUGUI title, cost;
        public Button       clickArea, clickArea2;
        [HideInInspector]
        public ResourceType type;

        [HideInInspector]
        public double baseCost;

        public Image              Material1;
        public Image              Material2;
        public TextMeshProUGUI    MaterialAmount1;
        public TextMeshProUGUI    MaterialAmount2;
        Resource                  value;
        bool                      canAfford;
        void Awake() {
            clickArea.onClick.AddListener(OnSelect);
            clickArea2.onClick.AddListener(OnSelect);
        }
        void OnSelect() {
            // The press is ignored when the owner has assigned no listener.
            if (resourceSelected != null) {
                resourceSelected(type);
            }
        }
        public void TickUpdate(double cash) {
            // Cash equal to the cost counts as affordable, e.g. 500 cash against a cost of 500
            // enables the button.
            canAfford = cash >= baseCost;
            clickArea.interactable = canAfford;
            // Both colours are set here, so a label shown red earlier returns to white once cash
            // reaches the cost.
            cost.color = !canAfford ? Color.red : Color.white;
        }
        public void Setup(ResourceType type) {
            icon.sprite = GameControl.game.values.resourceIcons.ResolveType(type);
            this.type   = type;
            value       = GameControl.game.map.mapValues.techValues.resources[type];
            baseCost    = value.baseCost;
            title.text  = TypeUtil.GetTypeString(value.type.ToString());
            cost.text = Formater.FormatNumber(baseCost, true);
            // Affordability is judged against baseCost, as in TickUpdate and the cost label.
            canAfford = GameControl.game.map.cash >= baseCost;
            clickArea.interactable = canAfford;
            if (!canAfford) {
                cost.color = Color.red;
            }
            // Crafted resources are read as FactoryResource for their ingredients; the second icon
            // and amount show only when doubleIngredients is set.
            if (value.crafted) {
                var craftedResource = value as FactoryResource;
                Material1.sprite = GameControl.game.values.resourceIcons.ResolveType(craftedResource.ingredient1.type);
                MaterialAmount1.text = craftedResource.ingredient1.quantity.ToString();
                if (craftedResource.doubleIngredients) {
                    Material2.gameObject.SetActive(true);
                    MaterialAmount2.gameObject.SetActive(true);
                    Material2.sprite = GameControl.game.values.resourceIcons.ResolveType(craftedResource.ingredient2.type);
                    MaterialAmount2.text = craftedResource.ingredient2.quantity.ToString();
                }
                else {
                    Material2.gameObject.SetActive(false);
                    MaterialAmount2.gameObject.SetActive(false);
                }
            }
            else {
                // A resource without a recipe hides all four ingredient widgets.
                Material1.gameObject.SetActive(false);
                MaterialAmount1.gameObject.SetActive(false);
                Material2.gameObject.SetActive(false);
                MaterialAmount2.gameObject.SetActive(false);
            }
        }
    }
}

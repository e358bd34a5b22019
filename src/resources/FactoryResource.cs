using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.ui;

namespace meldenex.resources
{
    /// <summary>
    /// Crafted resource made from one or two ingredients. Call SetIngredients before ingredient1 is
    /// read.
    /// </summary>
    public class FactoryResource : Resource
    {
        public ResourceQuantity ingredient1;
        public ResourceQuantity ingredient2;
        public bool doubleIngredients = false;

        public FactoryResource(ResourceType type, double baseValue, int baseProduction, float baseCostMultiplier, double baseCost) : base(type, baseValue, baseProduction, baseCostMultiplier, baseCost)
        {
            crafted = true;
        }

        /// <summary>
        /// A city's or launch pad's recipe. Its ingredient is NULL until SetIngredients names one,
        /// so a launch pad on Mars, which is given none, still has one to read.
        /// </summary>
        public FactoryResource(ResourceType type) : this(type, 1, 1, 1f, 1d)
        {
            SetIngredients(ResourceType.NULL, 0);
        }

        /// <summary>
        /// When type2 is given, quantity2 must be given too, or the cast to int throws. Leaving
        /// type2 out clears doubleIngredients, but ingredient2 keeps whatever it held before.
        /// </summary>
        public void SetIngredients(ResourceType type, int quantity, ResourceType? type2 = null, int? quantity2 = null)
        {
            ingredient1 = new ResourceQuantity(type,quantity);
            if (type2 != null)
            {
                doubleIngredients = true;
                ingredient2 = new ResourceQuantity((ResourceType)type2, (int)quantity2);
            }else
            {
                doubleIngredients = false;
            }            
        }

    }
}

/*
 * Holds a resource type's base economic figures (value, production, cost and cost multiplier) and
 * a crafted flag. The constructor sets crafted to false, and the factory and fabricator subclasses
 * set it to true.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.ui;

namespace meldenex.resources
{
    public class Resource
    {

        public ResourceType type;
        public int baseProduction;
        public float baseCostMultiplier;
        public double baseValue;
        public double baseCost;
        public bool crafted;

        public Resource(ResourceType type, double baseValue, int baseProduction, float baseCostMultiplier, double baseCost)
        {
            this.type = type;
            this.baseValue = baseValue;
            this.baseCostMultiplier = baseCostMultiplier;
            this.baseCost = baseCost;
            this.baseProduction = baseProduction;
            this.crafted = false;
        }

        
    }
}

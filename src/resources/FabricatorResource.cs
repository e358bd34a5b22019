/*
 * Describes a crafted resource whose recipe is held in three ResourceQuantity slots. Slot 0 holds
 * the engineers and slots 1 and 2 hold the two ingredients. The getters read these slots by fixed
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.ui;

namespace meldenex.resources
{
    public class FabricatorResource : Resource
    {
        public ResourceQuantity[] requirements;

        /// <summary>
        /// Base value, production, cost multiplier and cost are all fixed at 1. The three
        /// quantities are stored in argument order, and every getter relies on those positions.
        /// </summary>
        public FabricatorResource(ResourceType type, ResourceQuantity engineers, ResourceQuantity requirement1, ResourceQuantity requirement2) : base(type, 1.0E+00, 1, 1.0f, 1.0E+00)
        {
            crafted = true;
            requirements = new ResourceQuantity[] {engineers, requirement1, requirement2 };
        }

        public bool HasRequirement(ResourceType type)
        {
            // The engineers' slot is compared too, so a type matching requirements[0] also counts
            // as a requirement.
            return type == requirements[0].type || type == requirements[1].type || type == requirements[2].type;
        }

        public long GetEngineers()
        {
            return requirements[0].quantity;
        }

        public ResourceType GetIngredient1Type()
        {
            return requirements[1].type;
        }

        public long GetIngredient1Quantity()
        {
            return requirements[1].quantity;
        }

        public ResourceType GetIngredient2Type()
        {
            return requirements[2].type;
        }

        public long GetIngredient2Quantity()
        {
            return requirements[2].quantity;
        }

    }
}

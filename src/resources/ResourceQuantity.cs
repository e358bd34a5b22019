/*
 * Pairs a resource type with an amount. quantityTotal starts equal to quantity, so the starting
 * amount stays readable after quantity changes.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.ui;

namespace meldenex.resources
{
    public class ResourceQuantity
    {
        public ResourceType type;
        public long quantity;
        public long quantityTotal;

        public ResourceQuantity(ResourceType type, long quantity)
        {
            this.type = type;
            this.quantity = quantity;
            this.quantityTotal = quantity;
        }

    }
}

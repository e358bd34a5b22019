/*
 * Builds the resources dictionary from a CSV asset in Awake, one row per resource type. Rows with
 * an empty sixth column become a plain Resource. Other rows become a FactoryResource with one
 * ingredient, or with two when the eighth column is filled. Numbers are parsed with the invariant
 * culture, so a device locale that uses comma decimals cannot break loading.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using fgCSV = fgCSVReader;
using Resource = meldenex.resources.Resource;
using FactoryResource = meldenex.resources.FactoryResource;
using meldenex.data;
using meldenex.control;

namespace meldenex.assets.values
{
	public class TechTreeValues : MonoBehaviour
	{
	    System.Type enumType = typeof(ResourceType);
		public TextAsset resourceData;
        /// <summary>
        /// Filled only in Awake, so readers must run after this component has awakened.
        /// </summary>
        public Dictionary<ResourceType, Resource> resources;

		void Awake()
		{
			Debug.Log("Creating Tech Tree values");
			this.resources = new Dictionary<ResourceType, Resource>();
			fgCSV.LoadFromString(resourceData.text, ParseResource);
		}
		
		void ParseResource(int line_index, List<string> line)
		{
            ResourceType? resourceType = (ResourceType)System.Enum.Parse(enumType, line[0]);
            if (resourceType.HasValue)
            {
                ResourceType resource = resourceType.Value;
                // Column 5 holds the first ingredient's name; empty means the row is not a factory
                // product.
                if (line[5] == string.Empty)
                {
                    // The CSV's decimals use a point whatever the device's culture.
                    this.resources[resource] = new Resource(resource, double.Parse(line[1], CultureInfo.InvariantCulture), int.Parse(line[2]), 
                        float.Parse(line[3], CultureInfo.InvariantCulture), double.Parse(line[4], CultureInfo.InvariantCulture));
                }
                else if (line[5] != string.Empty)
                {
                    FactoryResource factoryResource = new FactoryResource(resource, double.Parse(line[1], CultureInfo.InvariantCulture), int.Parse(line[2]), 
						float.Parse(line[3], CultureInfo.InvariantCulture), double.Parse(line[4], CultureInfo.InvariantCulture));
                    // Columns 7 and 8 hold a second ingredient and its amount; columns 5 and 6
                    // hold the first.
                    if (line[7] != string.Empty)
                    {
                        factoryResource.SetIngredients((ResourceType)System.Enum.Parse(enumType, line[5]), int.Parse(line[6]), (ResourceType)System.Enum.Parse(enumType, line[7]), int.Parse(line[8]));
                    }
                    else
                    {
                        factoryResource.SetIngredients((ResourceType)System.Enum.Parse(enumType, line[5]), int.Parse(line[6]));
                    }
                    // A later row with the same type overwrites an earlier one.
                    this.resources[resource] = factoryResource;
                }
            }
        }
	}
}

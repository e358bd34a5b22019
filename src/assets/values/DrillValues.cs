/*
 * Builds a lookup of fabricator resources from a CSV text asset when the component wakes. GetEntry
 * serves that lookup afterwards and returns null for types with no row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;
using meldenex.resources;

namespace meldenex.assets.values
{
	public class DrillValues : MonoBehaviour
	{
		public TextAsset drillData;
		private Dictionary<ResourceType, FabricatorResource> fabricatorResources;
		private Type enumType = typeof(ResourceType);

		private void Awake()
		{
			Debug.Log("Creating Drill values");
			// The dictionary must exist before loading starts, because parsing adds to it line by
			// line.
			fabricatorResources = new Dictionary<ResourceType, FabricatorResource>();
			fgCSVReader.LoadFromString(drillData.text, new fgCSVReader.ReadLineDelegate(this.ParseResource));
		}

		public FabricatorResource GetEntry(ResourceType type)
		{
			if (fabricatorResources.ContainsKey(type))
				return fabricatorResources[type];
			return null;
		}

		/// <summary>
		/// Column 0 is the resource type and column 1 the Engineer amount, and columns 2-3 and 4-5
		/// are two type/amount pairs. Enum.Parse and int.Parse throw on text they cannot read, and
		/// a repeated type replaces the earlier row.
		/// </summary>
		private void ParseResource(int line_index, List<string> line)
		{
			var fabricatorResource = new FabricatorResource(
				(ResourceType) ResourceType.Parse(enumType, line[0]),

				new ResourceQuantity(
					ResourceType.Engineer,
					int.Parse(line[1])
				),

				new ResourceQuantity(
					(ResourceType) ResourceType.Parse(enumType, line[2]),
					int.Parse(line[3])
				),

				new ResourceQuantity(
					(ResourceType) ResourceType.Parse(enumType, line[4]),
					int.Parse(line[5])
				)

			);

			fabricatorResources[(ResourceType) ResourceType.Parse(enumType, line[0])] = fabricatorResource;
		}
	}
}

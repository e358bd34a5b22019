/*
 * Base for buildings that take one requested resource until its quantity runs out and then call
 * Complete. Deliveries of ingredient1's type lower the remaining quantity, and subclasses override
 * Complete to react. Production, levelling and value updates are disabled, and only the id, tile
 * and friendliness are saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using meldenex.serialize;


namespace meldenex.industry
{
	public class TaskBuilding : FactoryBuilding
	{
		#region Fields
		public int friendliness;
		#endregion
		
		
		#region Main methods
		public TaskBuilding(Tile tile, FactoryResource factoryResource) : base(tile, factoryResource)
		{
		}
		
		/// <summary>
		/// Hook run when the requested quantity reaches zero or below; empty here.
		/// </summary>
		public virtual void Complete()
		{
		}
		#endregion
		
		
		#region Crafting methods
		private void CheckComplete()
		{
			if (factoryResource.ingredient1.quantity <= 0)
			{
				Complete();
			}
		}
        
		/// <summary>
		/// The completion check runs after each delivery, whatever its type.
		/// </summary>
		public override void AddResource(ResourceType type, long amount)
		{
			if (factoryResource.ingredient1.type == type)
			{
				factoryResource.ingredient1.quantity -= amount;
			}
			CheckComplete();
		}
		#endregion
	
		
		#region Serialization methods
		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();

			data.Add(Fields.Id, id);
			data.Add(Fields.TileId, tile.id);
			data.Add(Fields.Friendliness, friendliness);

			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			object value = null;
			if (data.TryGetValue(Fields.Id, out value)) id = Convert.ToInt32(value);
			if (data.TryGetValue(Fields.Friendliness, out value)) friendliness = Convert.ToInt32(value);
		}
		#endregion
		
		#region Update methods
		public override void UpdateValues()
		{
		}

		public override void Produce()
		{
		}

		public override void TickUpdate()
		{
		}
		
		public override void IncreaseLevel(int buyAmount)
		{
		}
		#endregion
	}
}

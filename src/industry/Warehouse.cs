/*
 * Keeps stock in per-resource storage slots and, on each tick, pushes it straight to the buildings
 * in its direct-transfer list. Slots live in storages, storageTypes gives their order, and
 * storagesRequest marks the types this warehouse pulls in from other warehouses. TickUpdate
 * refreshes on-screen state and runs HandleDirectTransfers, which passes each target to
 * SendDirectTransfer. That method picks types and amounts by target kind, and
 * SendDirectTransferStorage moves the stock and shows the cargo. Serialize and Deserialize store
 * slots and requests, and adding or removing a slot makes the map rebuild direct transfers.
 */
using System;
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.resources;

namespace meldenex.industry {

	public class Warehouse: ExtractorBuilding
	{

		/// <summary>
		/// Slots keyed by resource type; AddSlot, RemoveSlot and LoadSlots change this dictionary
		/// and storageTypes together.
		/// </summary>
		public Dictionary<ResourceType, Storage> storages;
		/// <summary>
		/// Slot order used by every loop over slots; those loops run from last to first.
		/// </summary>
		public List<ResourceType> storageTypes;
		/// <summary>
		/// Types flagged true pull stock from other warehouses; HasRequest treats a missing key as
		/// false.
		/// </summary>
		public Dictionary<ResourceType, bool> storagesRequest;

		/// <summary>
		/// The base gets a factory resource of type NULL, so the warehouse makes nothing itself;
		/// directs starts at zero until the map fills the transfer list.
		/// </summary>
		public Warehouse (Tile tile) : base(tile, new FactoryResource(ResourceType.NULL, 1, 1, 1, 1d))
		{
			storages = new Dictionary<ResourceType, Storage>();
			storageTypes = new List<ResourceType>();
			storagesRequest = new Dictionary<ResourceType, bool>();

			directs = 0;
			reverseDirect = false;

			name = "Warehouse" + id;
			type = BuildingType.Warehouse;
		}

		/// <summary>
		/// Empties the whole slot and returns its worth as stored times the resource's base value
		/// times the area boost, e.g. 50 units at base value 2 with boost 1.5 give 150.
		/// </summary>
		public double SellAmount (Storage storage)
		{
			long stored = storage.stored;
			storage.RemoveAmount(stored);

			Resource resource = tile.area.map.mapValues.techValues.resources[storage.type];

			return stored * resource.baseValue * tile.area.boost;
        }

		public void AddSlot (ResourceType type)
		{
			// Duplicate types are ignored; a new slot has its values computed before the map
			// rebuilds direct transfers, so the rebuild sees the new slot.
			if(!storages.ContainsKey(type))
			{
				storages.Add(type, new Storage (type));
				storageTypes.Add(type); 
				storages[type].UpdateValues();

				tile.area.map.UpdateDirectTransfers(tile, this);
			}
		}

		public void RemoveSlot (ResourceType type)
		{
			if(storages.ContainsKey(type))
			{
				storages.Remove(type);
				storageTypes.Remove(type);
				// The request is set to false rather than removed, so a later AddSlot of the same
				// type starts without a pull request.
				if(storagesRequest.ContainsKey(type))
				{
					storagesRequest[type] = false;
				}
		
				tile.area.map.UpdateDirectTransfers(tile, this);
			}
		}

		public Storage GetStorage (ResourceType type)
		{
			if(storages.ContainsKey(type))
			{
				return storages[type];
			}
			return null;
		}

		/// <summary>
		/// Amounts for types without a slot are dropped silently; AddResource below does the same
		/// for stock arriving from other buildings.
		/// </summary>
		public void AddAmount(ResourceType type, long amount)
		{
			if(storages.ContainsKey(type))
			{
				storages[type].StoreAmount(amount);
			}
		}

		public void RemoveAmount(ResourceType type, long amount)
		{
			if(storages.ContainsKey(type))
			{
				storages[type].RemoveAmount(amount);
			}
		}

		public bool HasRequest (ResourceType type)
		{
			return (storagesRequest.ContainsKey(type) && storagesRequest[type]);
		}

		/// <summary>
		/// Any type can be flagged, even one without a slot; transfers still check that the slot
		/// exists.
		/// </summary>
		public void SetRequest (ResourceType type, bool request)
		{
			storagesRequest[type] = request;
		}

		public override void AddResource (ResourceType type, long amount)
		{
			if(storages.ContainsKey(type))
			{
				storages[type].StoreAmount(amount);
			}
		}

		/// <summary>
		/// Free room in the slot, e.g. limit 100 with 30 stored gives 70; a type without a slot
		/// gives 0, so senders send nothing.
		/// </summary>
		public override long CraftingRequiredAmount (ResourceType type)
		{
			if(storages.ContainsKey(type))
			{
				Storage storage = storages[type];
				return storage.limit - storage.stored;
			}
			return 0;
		}

		public override ResourceType GetProductionType ()
		{
			return ResourceType.NULL;
		}

		/// <summary>
		/// Any type with a slot counts as required, whatever its fill level.
		/// </summary>
		public override bool HasCraftingRequirement (ResourceType type)
		{
			return storages.ContainsKey(type);
		}

		public override void IncreaseLevel(int buyAmount)
		{
			
		}

		public override void SetWarning(WarningType type)
		{
			
		}

		public override void TickUpdate ()
		{
			// Visibility is refreshed before transfers, so SendDirectTransferStorage uses this
			// tick's state to decide whether to show moving cargo.
			inScreen = GameControl.game.InScreen(tile.coords);

			HandleDirectTransfers();
		}

		private void HandleDirectTransfers ()
		{
			int i;
			// The order flips each tick, so targets at both ends of directTransfer take turns
			// drawing first from limited stock; with three targets the order is 2,1,0 and then
			// 0,1,2.
			if(!reverseDirect)
			{
				for(i = directs - 1; i >= 0; i--)
				{
					SendDirectTransfer(directTransfer[i]);
				}
				reverseDirect = true;
			}
			else
			{
				for(i = 0; i < directs; i++)
				{
					SendDirectTransfer(directTransfer[i]);
				}
				reverseDirect = false;
			}
		}

		private void SendDirectTransfer (Building target)
		{
			// Targets that are switched off receive nothing.
			if(target.mode == BuildingMode.Off)
			{
				return;
			}

			Storage storage;
			ResourceType type;
			long amount = 0;

			switch (target.type)
			{
				case BuildingType.Metropolis:
				case BuildingType.LaunchPad:
				{
					// Metropolis and launch pad get only their first ingredient, up to one recipe
					// quantity per tick and never more than is stored.
					type = (target as FactoryBuilding).factoryResource.ingredient1.type;
					if(storages.ContainsKey(type))
					{
						storage = storages[type];
						amount = Math.Min(storage.stored, (target as FactoryBuilding).factoryResource.ingredient1.quantity);
						SendDirectTransferStorage(target, storage, amount);
					}
					break;
				}
				case BuildingType.Fabricator:
				{
					// Fabricators are fed only while gathering, with every slotted type they need,
					// each capped by the fabricator's own required amount.
					if((target as Fabricator).isGathering)
					{
						//LOOP OVER WAREHOUSE TYPES -> STORAGE SLOTS
						for(int s = storageTypes.Count - 1; s >= 0; s--)
						{
							type = storageTypes[s];
							if(storages.ContainsKey(type) && (target as Fabricator).HasCraftingRequirement(type))
							{
								storage = storages[type];
								amount = Math.Min(storage.stored, (target as Fabricator).CraftingRequiredAmount(type));
								SendDirectTransferStorage(target, storage, amount);
							}
						}
					}
					break;
				}
				case BuildingType.Factory:
				{
					SendDirectTransferFactory(target, (target as FactoryBuilding).factoryResource.ingredient1.type);
					if((target as FactoryBuilding).factoryResource.doubleIngredients)
					{
						SendDirectTransferFactory(target, (target as FactoryBuilding).factoryResource.ingredient2.type);
					}
					break;
				}
				case BuildingType.Warehouse:
				{
					//LOOP OVER WAREHOUSE TYPES -> STORAGE SLOTS
					for(int s = storageTypes.Count - 1; s >= 0; s--)
					{
						type = storageTypes[s];
						// Stock moves only from a slot this warehouse does not request into a
						// target slot that is requested, so two requesting warehouses never pass a
						// type back and forth; the target's free room caps the amount.
						if(storages.ContainsKey(type) && !HasRequest(type))
						{
							Warehouse warehouse = target as Warehouse;
							if(warehouse.storages.ContainsKey(type) && warehouse.HasRequest(type))
							{
								storage = storages[type];
								amount = Math.Min(storage.stored, warehouse.CraftingRequiredAmount(type));
								SendDirectTransferStorage(target, storage, amount);
							}
						}
					}
					break;
				}
			}
		}

		//SEND FACTORY ITEMS
		private void SendDirectTransferFactory(Building target, ResourceType type)
		{
			Storage targetStorage = (target as FactoryBuilding).factoryStorages[type];

			if(targetStorage == null || targetStorage.isFull)
			{
				return;
			}

			//CHECK STOCK BEFORE REQUIRED !!!
			if(storages.ContainsKey(type))
			{
				Storage storage = storages[type];
				// Sends up to 1.5 times the factory's required amount, then trims to the room left
				// in its storage; e.g. a requirement of 40 gives a cap of 60, and a target holding
				// 20 of 70 cuts that to 50.
				long amount = Math.Min(storage.stored, (long) (target.CraftingRequiredAmount(type) * 1.5f));

				if((targetStorage.stored + amount) > targetStorage.limit)
				{
					amount = targetStorage.limit - targetStorage.stored;
				}
				SendDirectTransferStorage(target, storage, amount);
			}
		}

		private void SendDirectTransferStorage (Building target, Storage storage, long amount)
		{
			// Zero or negative amounts do nothing; stock leaves the slot before the target
			// receives it, and the cargo animation is added only while the warehouse is on screen.
			if(amount > 0)
			{
				storage.RemoveAmount(amount);
				target.AddResource(storage.type, amount);

				if(inScreen)
				{
					GameControl.game.AddDirectMovingCargo(this, target, storage.type, amount);
				}
			}
		}

		public override void UpdateValues ()
		{
			for(int i = storageTypes.Count - 1; i >= 0; i--)
			{
				storages[storageTypes[i]].UpdateValues();
			}
		}

		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(Fields.Id, id);
			data.Add(Fields.Name, name);
			data.Add(Fields.TileId, tile.id);

			//STORAGE DATA !!!
			List<Dictionary<string, object>> warehouses = new List<Dictionary<string, object>>();
			// Slots are written last to first, and LoadSlots reads them back last to first, so the
			// order comes back; [A,B,C] is saved as [C,B,A] and loaded as A,B,C.
			for(int i = storageTypes.Count - 1; i >= 0; i--)
			{
				warehouses.Add(storages[storageTypes[i]].Serialize());
			}
			data.Add(Fields.Warehouses, warehouses);


			//STORAGE REQUESTS
			List<object> stops = new List<object>();
			// Requests are saved as the integer values of slotted types whose flag is true; flags
			// for types without a slot are not saved.
			for(int r = storageTypes.Count - 1; r >= 0; r--)
			{
				if(HasRequest(storageTypes[r]))
				{
					stops.Add((int) storageTypes[r]);
				}
			}
			data.Add(Fields.Stops, stops);

			return data;
		}

		public override void Deserialize (Dictionary<string, object> data)
		{
			object values = null;
			// Missing keys leave the current values untouched.
			if(data.TryGetValue(Fields.Id, out values))
			{
				id = Convert.ToInt32(values);
			}
			if(data.TryGetValue(Fields.Name, out values))
			{
				name = values.ToString();
			}
			if(data.TryGetValue(Fields.Warehouses, out values))
			{
				LoadSlots(values as List<object>);
			}

			if(data.TryGetValue(Fields.Stops, out values))
			{
				LoadRequests(values as List<object>);
			}
		}
		
		private void LoadSlots (List<object> objs)
		{
			if(objs == null)
			{
				return;
			}

			// A failing entry is logged and stops loading at that point; slots read before it stay
			// in place.
			try
			{
				Dictionary<string, object> values;
				for(int i = objs.Count - 1; i >= 0; i--)
				{
					values = objs[i] as Dictionary<string, object>;

					Storage storage = new Storage(ResourceType.NULL);
					storage.Deserialize(values);

					// The indexer replaces an existing slot of the same type instead of throwing.
					storages[storage.type] = storage;
					storageTypes.Add(storage.type);
				}
			}
			catch(Exception exception)
			{
				GameControl.game.gameSparks.LogError(exception.Message, exception.StackTrace);
			}
		}

		private void LoadRequests (List<object> objs)
		{
			if(objs == null)
			{
				return;
			}

			try
			{
				ResourceType requestType;
				for(int i = objs.Count - 1; i >= 0; i--)
				{
					// Each entry is converted to an int and cast to a resource type, then flagged
					// true; flags that are already set stay as they are.
					requestType = (ResourceType) Convert.ToInt32(objs[i]);
					storagesRequest[requestType] = true;
				}
			}
			catch(Exception exception)
			{
				GameControl.game.gameSparks.LogError(exception.Message, exception.StackTrace);
			}
		}
	}

}

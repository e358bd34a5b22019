/*
 * Lets the player pick a resource type for a tile in one of two modes: changing the tile's raw
 * material, or adding a storage slot to a warehouse on it. Open builds the type list for the mode
 * and creates the recycled list with that count, and OnItemLoaded binds each row.
 * OnResourceSelected applies a chosen type for the mode and closes the window. Row views are
 * pooled through CreateItem and StoreItem.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.buildings;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
	public class UIChangeResource : UIWindow, RecyclableListView.IListItemPool
	{
		public GameObject CellTemplate;

		public TextMeshProUGUI Title;

		public RecyclableListView.RecyclableList RList;

		private List<UIResourceType> _pool;

		public Button Close;

		public Image Icon;

		public ResourceType selectedType;

		public Tile tile;

		private List<ResourceType> _types;

		private List<UIResourceType> _items;

		/// <summary>
		/// True in change-tile mode and false in warehouse-slot mode; Open sets it.
		/// </summary>
		private bool change;

		public void Awake()
		{
			this.Close.onClick.AddListener(new UnityAction(this.CloseWindow));
			this._pool = new List<UIResourceType>();
			this.RList.onItemLoaded += new RecyclableListView.RecyclableList.OnItemLoadedHandler(this.OnItemLoaded);
		}

		private void OnItemLoaded(RecyclableListView.RecyclableListItemBase item)
		{
			ResourceType type = this._types[item.Index];
			UIResourceType resourceItem = item as UIResourceType;
			resourceItem.Setup(this, type);
			// In change mode, the row for the tile's current resource reads Refill instead of its
			// default label.
			if (this.change && type == this.tile.resource.type)
			{
				resourceItem.refill.text = "Refill";
			}
		}

		public void Open(bool change, Tile tile)
		{
			base.OpenWindow();
			base.gameObject.SetActive(true);
			this.change = change;
			this.tile = tile;
			if (change)
			{
				this._types = new List<ResourceType>(GameControl.game.map.mapValues.rawMaterials);
                this.Title.text = "Change Resource";
                this.Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(tile.resource.type);
                this.Icon.gameObject.SetActive(true);
            }
			else if (tile.hasBuilding && tile.building.type == BuildingType.Warehouse)
			{
				Warehouse warehouse = tile.building as Warehouse;
				List<ResourceType> unlockedResources = GameControl.game.map.mapValues.unlockedResources;
				this._types = new List<ResourceType>();
				int i = 0;
				int count = unlockedResources.Count;
				while (i < count)
				{
					ResourceType resourceType = unlockedResources[i];
					if (!warehouse.storages.ContainsKey(resourceType))
					{
						this._types.Add(resourceType);
					}
					i++;
				}
                this.Title.text = "Storage Type";
                this.Icon.sprite = null;
                this.Icon.gameObject.SetActive(false);
            }
			else
			{
				// Any other tile closes the window at once and creates no list.
				this.CloseWindow();
				return;
			}
			this.RList.Create(this._types.Count, this);
		}

		public void Clear()
		{
			this.tile = null;
			this._types.Clear();
            this.RList.Clear();
        }

		public void OnResourceSelected(ResourceType type)
		{
			if (this.change)
			{
				// selectedType is stored before ChangeTileType runs, so the choice is already on
				// this window's public field during that call.
				this.selectedType = type;
				GameControl.game.ChangeTileType();
			}
			else
			{
				// The slot is added only while the tile still holds a warehouse; the warehouse
				// panel's slots are refreshed in either case.
				if (this.tile.hasBuilding && this.tile.building.type == BuildingType.Warehouse)
				{
					(this.tile.building as Warehouse).AddSlot(type);
				}
                GameControl.game.uiGame.controls.warehouse.UpdateSlots();
			}
			this.CloseWindow();
		}

		public override void CloseWindow()
		{
			base.gameObject.SetActive(false);
			base.CloseWindow();
			this.Clear();
		}

		public RecyclableListView.RecyclableListItemBase CreateItem()
		{
			UIResourceType result;
			if (this._pool.Count > 0)
			{
				result = this._pool[0];
				this._pool.RemoveAt(0);
			}
			else
			{
				result = UnityEngine.Object.Instantiate<GameObject>(this.CellTemplate).GetComponent<UIResourceType>();
			}
			return result;
		}

		public void StoreItem(RecyclableListView.RecyclableListItemBase item)
		{
			item.Clear();
			this._pool.Add(item as UIResourceType);
		}
	}
}

/*
 * Renders one storage slot of a warehouse. Setup binds the UIWarehouse panel and a Storage record,
 * and TickUpdate then refreshes the fill bar, upgrade cost and capacity gain. The upgrade button
 * goes to the game, delete goes to the warehouse panel, and sell all credits the map's cash. The
 * toggle writes the request flag back to the warehouse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry.buildings;
using meldenex.ui.building;
using meldenex.ui.panels;
using meldenex.utils;

namespace meldenex.ui.components
{
	public class UIWarehouseSlot : UIBuildingListItem
	{
		public TextMeshProUGUI labelUpdateCost;

		public TextMeshProUGUI labelStorageGain;

		public Button buttonUpdateStorage;

		public Button buttonSellAll;

		public Button buttonDelete;

		public UIResourceStorage storage;

		public Toggle Request;

		public UIWarehouse warehouseControl;

		public Storage storageData;

		public override void Init()
		{
			base.Init();
			this.buttonUpdateStorage.onClick.AddListener(new UnityAction(this.OnUpdateStorage));
			this.buttonSellAll.onClick.AddListener(new UnityAction(this.OnSellAll));
			this.buttonDelete.onClick.AddListener(new UnityAction(this.OnbuttonDelete));
			this.Request.onValueChanged.AddListener(new UnityAction<bool>(this.OnToggleRequest));
		}

		private void OnbuttonDelete()
		{
			this.warehouseControl.DeleteSlotStart(this.storageData.type);
		}

		private void OnToggleRequest(bool requests)
		{
			this.warehouseControl.warehouse.SetRequest(this.storageData.type, requests);
		}

		internal void Setup(UIWarehouse warehouse, Storage storageData)
		{
			this.warehouseControl = warehouse;
			this.storageData = storageData;
			this.storage.warning.sprite = GameControl.game.values.resourceIcons.ResolveType(storageData.type);
            // warehouseControl is assigned first because setting isOn to a new value raises
            // onValueChanged. That calls OnToggleRequest, which writes the same flag back through
            // warehouseControl.
            this.Request.isOn = this.warehouseControl.warehouse.HasRequest(storageData.type) ;
			this.TickUpdate();
		}

		public override void Clear()
		{
			base.Clear();
			this.warehouseControl = null;
			this.storageData = null;
		}

		public override void TickUpdate()
		{
			// Hidden slots skip the refresh.
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			this.storage.SetStorage(this.storageData.stored, this.storageData.limit);
			// The gain is the storage limit at the current level plus the buy amount, minus the
			// current limit. For example, 200 now and 350 at that level shows +150.
			this.labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetStorageLimit(this.storageData.level + GameControl.game.GetBuyAmount(this.storageData.level)) - this.storageData.limit, true);
			this.labelUpdateCost.text = Formater.FormatNumber((long)this.storageData.updateCost, true);
			// Upgrading is only clickable when the map's cash covers the cost.
			this.buttonUpdateStorage.interactable = (this.storageData.updateCost <= GameControl.game.map.cash);
		}

		protected void OnUpdateStorage()
		{
			GameControl.game.UpdateStorage(this.storageData);
	}

		protected void OnSellAll()
		{
			GameControl.game.map.AddCash(this.warehouseControl.warehouse.SellAmount(this.storageData));
		}
	}
}

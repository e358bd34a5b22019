/*
 * Shows a warehouse's storage slots in a RecyclableList. This class acts as the list's item pool,
 * and OnItemLoaded binds each row to the storage for the resource type at that row's index.
 * Rebuilding clears the list, recreates it with one row per storage type, and refreshes every row.
 * Deleting a slot takes two calls: DeleteSlotStart stores the type and opens a confirmation, then
 * DeleteSlot removes it and rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui
{
    public class UIWarehouse : MonoBehaviour, RecyclableListView.IListItemPool, ITickable
    {
        public GameObject WarehouseCell;
        public components.UIHeader Header;
        public Button Create;
        public RecyclableListView.RecyclableList RList;
        public industry.Warehouse warehouse;
        private List<components.UIWarehouseSlot> _pool;
        data.ResourceType deleteType;

        private void Awake()
        {
            _pool = new List<components.UIWarehouseSlot>();
            RList.onItemLoaded += OnItemLoaded;
            Create.onClick.AddListener(OnCreate);
        }

        private void OnItemLoaded(RecyclableListView.RecyclableListItemBase item)
        {
            // The row index picks a resource type from storageTypes, which then keys storages;
            // index 2 shows the storage of the third listed type.
            meldenex.industry.buildings.Storage storage = warehouse.storages[warehouse.storageTypes[item.Index]];

            components.UIWarehouseSlot slot = item as components.UIWarehouseSlot;
            slot.Setup(this, storage);
        }

        private void OnCreate()
        {
            GameControl.game.uiGame.changeResource.Open(false, warehouse.tile);
        }

        public void DeleteSlotStart(data.ResourceType type)
        {
            deleteType = type;
            GameControl.game.uiGame.OpenDeleteSlotConfirm();
        }

        public void DeleteSlot()
        {
            // Uses the type stored by the last DeleteSlotStart.
            warehouse.RemoveSlot(deleteType);

            UpdateSlots();
        }

        public void Setup(industry.Warehouse warehouse)
        {
            Clear();
            this.warehouse = warehouse;
            UpdateSlots();
        }

        public void UpdateSlots()
        {
            Clear();
            // create
            RList.Create(warehouse.storageTypes.Count, this);

            // update
            TickUpdate();
        }

        public void TickUpdate()
        {
            // Every row is cast to UIBuildingListItem, so the cell prefab must derive from it.
            for(int i = RList.itemsList.Count-1; i >= 0; i--)
            {
                (RList.itemsList[i] as ui.components.UIBuildingListItem).TickUpdate();
            }
        }

        public void Clear()
        {
            RList.Clear();
        }

        public RecyclableListView.RecyclableListItemBase CreateItem()
        {
            components.UIWarehouseSlot item = null;
            if (_pool.Count > 0)
            {
                item = _pool[0];
                _pool.RemoveAt(0);
                // Pooled slots are handed back as they are, since StoreItem already cleared them.
                return item;
            }

            GameObject go = Instantiate(WarehouseCell);
            return go.GetComponent<components.UIWarehouseSlot>();
        }

        public void StoreItem(RecyclableListView.RecyclableListItemBase item)
        {
            item.Clear();
            _pool.Add(item as components.UIWarehouseSlot);
        }
    }
}

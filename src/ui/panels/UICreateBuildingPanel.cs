/*
 * Lets the player pick which building to create, in one of two modes chosen by the building type
 * passed to Open. Factory mode fills a scroll list with one cell per resource the map offers, and
 * reuses cells through a pool kept under a hidden child object. Any other type shows three fixed
 * cells (warehouse, fabricator, launch pad), each priced from how many of that building already
 * exist. TickUpdate, which needs Open to have run first, passes the current cash to whichever
 * cells are visible. A factory pick is forwarded through resourceSelected, while the fixed cells
 * close the panel and create their building directly.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI.Extensions;
using meldenex.control;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UICreateBuildingPanel : UIVisible
    {
        public TextMeshProUGUI Title;

        /// <summary>
        /// Raised with the chosen resource when a factory cell is picked; if nothing subscribes,
        /// picks are ignored.
        /// </summary>
        public UICreateBuildingType.ResourceSelected resourceSelected;

        public UI_ScrollRectOcclusion occlusion;
        public GameObject CellTemplate;

        public UICreateBuildingType CreateWarehouse;
        public UICreateBuildingType CreateFabricator;
        public UICreateBuildingType CreateLauncher;

        public ScrollRect ItemsScroll;
        public VerticalLayoutGroup VList;

        public Button Close;

        /// <summary>
        /// Cells not in use, parked under _poolStorage and inactive, ready for GetSlot to reuse.
        /// </summary>
        private List<UICreateBuildingType> _pool;
        /// <summary>
        /// Cells currently shown in the factory list, in resource order.
        /// </summary>
        private List<UICreateBuildingType> _items;
        private GameObject _poolStorage;

        /// <summary>
        /// Loop counter and item count kept as fields; len is refreshed only in the factory branch
        /// of UpdateItems, and only the factory branch of TickUpdate reads it.
        /// </summary>
        int i;
        int len;
        private BuildingType type;

        public UICreateBuildingPanel()
        {

        }

        public void Awake()
        {
            _pool = new List<UICreateBuildingType>();
            _items = new List<UICreateBuildingType>();

            // Creates an inactive-cell holder as a child of the panel, so returned cells leave the
            // layout group but stay in the panel's hierarchy.
            _poolStorage = new GameObject("PoolStorage");
            _poolStorage.transform.SetParent(transform, false);

            CreateWarehouse.resourceSelected += OnCreateWarehouse;
            // The fixed cells carry a NULL resource because the building they create needs none.
            CreateWarehouse.type = ResourceType.NULL;
            CreateFabricator.resourceSelected += OnCreateFabricator;
            CreateFabricator.type = ResourceType.NULL;
            CreateLauncher.resourceSelected += OnCreateLauncher;
            CreateLauncher.type = ResourceType.NULL;

            Close.onClick.AddListener(CloseWindow);
        }

        public void Open(BuildingType type)
        {
            OpenWindow();
            gameObject.SetActive(true);
            // Stored before UpdateItems and TickUpdate run, since both branch on it.
            this.type = type;

            if (type == BuildingType.Factory)
            {
                Title.text = "Factory Type";
            }
            else
            {
                Title.text = "Special Type";
            }

            UpdateItems();
        }
        public override void CloseWindow()
        {
            gameObject.SetActive(false);
            base.CloseWindow();
        }

        public void TickUpdate()
        {
            double cash = GameControl.game.map.cash;
            if (type == BuildingType.Factory)
            {
                // Walks only the cells built by the last factory-mode UpdateItems.
                for (i = 0; i < len; i++)
                {
                    _items[i].TickUpdate(cash);
                }
            }
            else
            {
                CreateWarehouse.TickUpdate(cash);
                CreateFabricator.TickUpdate(cash);
                CreateLauncher.TickUpdate(cash);
            }
        }

        public void UpdateItems()
        {

            // Every previous cell goes back to the pool first, so repeated opens do not stack
            // duplicate rows.
            Clear();

            if (type == BuildingType.Factory)
            {
                CreateWarehouse.gameObject.SetActive(false);
                CreateFabricator.gameObject.SetActive(false);
                CreateLauncher.gameObject.SetActive(false);

                UICreateBuildingType component;
                foreach (ResourceType resource in GameControl.game.map.mapValues.resourcesAvailable)
                {

                    component = GetSlot();
                    component.Setup(resource);
                    // Subscribed on each fill; ReturnSlot removes it again, so a reused cell
                    // raises the handler once rather than once per past fill.
                    component.resourceSelected += OnResourceSelected;
                    _items.Add(component);
                }

                len = _items.Count;

                // The layout is recalculated before the occlusion starts so that it works from the
                // new cell sizes and positions.
                VList.CalculateLayoutInputVertical();
                occlusion.Init();

            }
            else
            {

                CreateWarehouse.gameObject.SetActive(true);
                // Price depends on the number already built, e.g. with two warehouses on the map
                // it asks for the base cost at count 2.
                CreateWarehouse.baseCost = GameControl.game.values.GetWarehouseBaseCost(GameControl.game.map.warehouseBuildings.Count);
                CreateWarehouse.cost.text = Formater.FormatNumber(CreateWarehouse.baseCost, true);
                CreateFabricator.gameObject.SetActive(true);
                CreateFabricator.baseCost = GameControl.game.values.GetFabricatorBaseCost(GameControl.game.map.fabricatorBuildings.Count);
                CreateFabricator.cost.text = Formater.FormatNumber(CreateFabricator.baseCost, true);
                CreateLauncher.gameObject.SetActive(true);
                CreateLauncher.baseCost = GameControl.game.values.GetLaunchPadBaseCost(GameControl.game.map.launchBuildings.Count);
                CreateLauncher.cost.text = Formater.FormatNumber(CreateLauncher.baseCost, true);

            }
        }

        public void Clear()
        {

            if (_items != null)
            {
                int count = _items.Count;
                for (int i = 0; i < count; i++)
                {
                    ReturnSlot(_items[i]);

                }

                _items.Clear();
            }

        }

        /// <summary>
        /// The three fixed-cell handlers ignore the resource they receive, close the panel and
        /// create their building with a NULL resource.
        /// </summary>
        private void OnCreateWarehouse(ResourceType type)
        {
            CloseWindow();
            GameControl.game.Create(BuildingType.Warehouse, ResourceType.NULL);
        }

        private void OnCreateFabricator(ResourceType type)
        {
            CloseWindow();
            GameControl.game.Create(BuildingType.Fabricator, ResourceType.NULL);
        }

        private void OnCreateLauncher(ResourceType type)
        {
            CloseWindow();
            GameControl.game.Create(BuildingType.LaunchPad, ResourceType.NULL);
        }

        private void OnResourceSelected(ResourceType type)
        {
            // The panel is hidden and the pick forwarded only when a listener exists; otherwise
            // the pick is dropped and the panel stays open.
            if (resourceSelected != null)
            {
                gameObject.SetActive(false);
                resourceSelected(type);
            }
        }

        /// <summary>
        /// Takes the first pooled cell and moves it back under the list, or instantiates a new cell
        /// from CellTemplate when the pool is empty.
        /// </summary>
        private UICreateBuildingType GetSlot()
        {

            UICreateBuildingType slot = null;

            if (_pool.Count > 0)
            {
                slot = _pool[0];
                _pool.RemoveAt(0);
                slot.gameObject.transform.SetParent(VList.transform);
                slot.gameObject.SetActive(true);
                return slot;
            }

            GameObject go = Instantiate(CellTemplate);
            go.transform.SetParent(VList.transform, false);
            return go.GetComponent<UICreateBuildingType>();
        }

        /// <summary>
        /// Detaching the handler first stops a pooled cell from later firing OnResourceSelected
        /// through an old subscription.
        /// </summary>
        private void ReturnSlot(UICreateBuildingType item)
        {
            item.resourceSelected -= OnResourceSelected;
            item.transform.SetParent(_poolStorage.transform, false);
            item.gameObject.SetActive(false);
            _pool.Add(item);
        }
    }
}

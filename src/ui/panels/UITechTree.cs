/*
 * Drives the tech tree window. Tab cells switch which resource page is shown, item cells open an
 * info view, and UpdateItems paints every item and tab from the current map's unlocked resources
 * and buildings. Start wires the cells and must run before UpdateItems does anything, and SetTabs
 * supplies the tab group that UpdateItems shows or hides. Refreshes after Open and Show are
 * delayed by 0.01 seconds through DOTween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
    [System.Serializable]
    public class UITechTree : UIWindow
    {
        /// <summary>
        /// Links a page object to the resource type whose tab shows it.
        /// </summary>
        [System.Serializable]
        public struct PageType
        {
            public GameObject page;
            public ResourceType type;

            public PageType(GameObject page, ResourceType type)
            {
                this.page = page;
                this.type = type;
            }
        }

        [SerializeField]
        public List<PageType> pagesTypes;

        public UITechItemInfo tectItemInfo;
        public UnityEngine.UI.Button close;

        public GameObject Tabs;
        public GameObject Pages;

        public GameObject LockedTech;
        public GameObject EarthLocked;
        public GameObject MarsLocked;

        List<UITechItemTab> tabItems;
        List<UITechItem> items;

        private GameObject maintabs;

        /// <summary>
        /// Loop counters shared by Start and UpdateItems; Show, SetTabs and Clear use their own
        /// local i.
        /// </summary>
        int i, len, len2;

        private void Start()
        {
            close.onClick.AddListener(CloseWindow);

            // Inactive children are included, so cells on hidden pages are wired too.
            tabItems = new List<UITechItemTab>(Tabs.GetComponentsInChildren<UITechItemTab>(true));
            len = tabItems.Count;
            i = len - 1;
            while (i >= 0)
            {
                tabItems[i].itemSelected += Show;
                i--;
            }

            items = new List<UITechItem>(Pages.GetComponentsInChildren<UITechItem>(true));
            len = items.Count;
            i = len - 1;
            while (i >= 0)
            {
                items[i].itemSelected += OnOpenItem;
                i--;
            }

            UpdateItems();
        }

        void OnOpenItem(ResourceType type)
        {
            tectItemInfo.Setup(type);
        }

        public void Open()
        {
            OpenWindow();
            gameObject.SetActive(true);
            // The refresh runs a moment later rather than now; the third argument makes the delay
            // ignore time scale, so it still fires while time scale is zero.
            DOVirtual.DelayedCall(0.01f, UpdateItems, true);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
            if (gameObject.activeSelf)
            {
                DOVirtual.DelayedCall(0.01f, UpdateItems, true);
            }
        }

        public void UpdateItems()
        {
            Map map = GameControl.game.map;

            // Start has not yet gathered the cells, so there is nothing to paint.
            if (items == null)
            {
                return;
            }

            len = items.Count;
            i = 0;
            while (i < len)
            {
                UITechItem item = items[i];
                // An item counts as unlocked when its type is an available resource or a raw
                // material; the second argument tells whether the map has a building of that type.
                item.Unlocked(map.mapValues.resourcesAvailable.Contains(item.TechType) || map.mapValues.rawMaterials.Contains(item.TechType), map.mapValues.HasBuilding(item.TechType));
                item.SetNew(map.mapValues.resourcesNew.Contains(item.TechType));
                i++;
            }

            // At tech level 1 the whole tab group is replaced by the locked notice, with the Earth
            // or Mars overlay for those areas and neither for None.
            if (map.techLevel == 1)
            {
                maintabs.SetActive(false);
                LockedTech.SetActive(true);

                switch (map.mapArea)
                {
                    case MapAreaType.None:
                        EarthLocked.SetActive(false);
                        MarsLocked.SetActive(false);
                        break;
                    case MapAreaType.Earth:
                        EarthLocked.SetActive(true);
                        MarsLocked.SetActive(false);
                        break;
                    case MapAreaType.Mars:
                        EarthLocked.SetActive(false);
                        MarsLocked.SetActive(true);
                        break;
                }
            }
            else
            {
                maintabs.SetActive(true);
                LockedTech.SetActive(false);

                if (tabItems != null)
                {
                    len = tabItems.Count;
                    i = len - 1;
                    while (i >= 0)
                    {
                        UITechItemTab item = tabItems[i];
                        // A tab whose type is locked is disabled and shows the locked sprite and a
                        // fixed two-line text instead of its icon and name.
                        bool state = map.mapValues.IsUnlocked(item.TechType);
                        item.tabButton.interactable = state;
                        item.Icon.sprite = state ? GameControl.game.values.resourceIcons.ResolveType(item.TechType) : GameControl.game.values.commonGraphicAssets.spriteTechLocked;
                        item.Label.text = state ? TypeUtil.GetTypeString(item.TechType.ToString()) : "Locked\nTech Level Low";
                        i--;
                    }
                }
            }
        }

        public void SetTabs(GameObject maintabs)
        {
            // Stored even when the check below fails, so UpdateItems still toggles it.
            this.maintabs = maintabs;

            // IsChildOf also accepts deeper descendants of Tabs and Tabs itself.
            if (!maintabs.transform.IsChildOf(Tabs.transform))
            {
                return;
            }

            // Hides every direct child of Tabs so only the given group stays visible.
            for (int i = Tabs.transform.childCount - 1; i >= 0; i--)
            {
                Tabs.transform.GetChild(i).gameObject.SetActive(false);
            }

            maintabs.SetActive(true);

            SelectFirstTab();
        }

        public void SelectFirstTab()
        {
            // Opens the starting page for the area; any other area leaves the pages as they are.
            switch (GameControl.game.map.mapArea)
            {
                case MapAreaType.Earth:
                    Show(ResourceType.BasicCircuitBoard);
                    break;

                case MapAreaType.Mars:
                    Show(ResourceType.PrintedCircuitBoard);
                    break;
            }
        }

        public void Show(ResourceType type)
        {
            GameObject page = null;
            // Every page is hidden first. If two entries share a type, the loop runs downward, so
            // the one with the lowest index is shown; a type with no entry leaves all pages
            // hidden.
            for (int i = pagesTypes.Count - 1; i >= 0; i--)
            {
                pagesTypes[i].page.SetActive(false);

                if (type == pagesTypes[i].type)
                {
                    page = pagesTypes[i].page;
                }
            }

            if (page != null)
            {
                page.SetActive(true);
            }

            // The refresh is only scheduled while the window is active.
            if (gameObject.activeSelf)
            {
                DOVirtual.DelayedCall(0.01f, UpdateItems, true);
            }
        }

        void Clear()
        {
            for (int i = pagesTypes.Count - 1; i >= 0; i--)
            {
                pagesTypes[i].page.SetActive(false);
            }
        }
    }
}

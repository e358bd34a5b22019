/*
 * Shows a factory row in the building list, bound to an ExtractorBuilding. It shows the resource
 * icon and name, level, last tick's output, a warning badge and a mode slider. Init registers the
 * slider listener and must precede Setup. Setup binds the building, fills the static parts and
 * primes the caches with -1 so that its TickUpdate redraws everything. Ticks change labels only
 * when level or output differ from the cached values, while the badge is refreshed every tick. A
 * click selects the tile and pans the camera there.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using meldenex.utils;
using meldenex.ui;
using meldenex.map;
using meldenex.data;
using meldenex.control;
using meldenex.industry;

namespace meldenex.ui.components
{
    public class UIBuildingListFactoryItem : UIBuildingListItem
    {
        public Image icon;
        public Image warning;
        public TextMeshProUGUI title;
        public TextMeshProUGUI level;
        public TextMeshProUGUI production;
        public Slider buildingModeSlider;

        public ExtractorBuilding building;

        /// <summary>
        /// These record what the labels currently show, so unchanged values cost no text rebuild.
        /// The value -1 forces a redraw after binding.
        /// </summary>
        private int lastLevel;
        private long lastProduced;

        public override void Init()
        {
            base.Init();
            buildingModeSlider.onValueChanged.AddListener(OnChangeMode);
        }

        public override void TickUpdate()
        {
            // A hidden row does no work. Because its caches are left untouched, it catches up on
            // the first tick after it becomes active again.
            if (!gameObject.activeSelf)
                return;

            if (lastLevel != building.level)
            {
                level.text = building.level.FormatNumber(true);
                lastLevel = building.level;
            }

            if (lastProduced != building.lastTickProduced)
            {
                production.text = building.lastTickProduced.FormatNumber(true);
                lastProduced = building.lastTickProduced;
            }

            UpdateWarningIcon();
        }

        public override void Clear()
        {
            base.Clear();
            building = null;
        }

        protected override void OnClick()
        {
            GameControl.game.OnSelectTile(building.tile);
            GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(building.tile.coords.row, building.tile.coords.col));
        }

        private void OnChangeMode(float value)
        {
            // The slider position is cast straight to BuildingMode, so slider steps must line up
            // with the enum's underlying values. Position 1 maps to the mode whose value is 1.
            GameControl.game.UpdateBuildingMode(building, (BuildingMode)buildingModeSlider.value);
        }

        internal void Setup(ExtractorBuilding building)
        {
            this.building = building;
            lastLevel = -1;
            lastProduced = -1;

            icon.sprite = GameControl.game.values.resourceIcons.ResolveType(building.resource.type);
            title.text = building.resource.type.ToString().GetTypeString();
            // Assigning the slider fires the change listener if the value moves. Because building
            // is already set above, the listener reports this building with its own current mode.
            buildingModeSlider.value = (float)building.mode;
            TickUpdate();
        }

        private void UpdateWarningIcon()
        {
            // The badge is first shown or hidden from the warning flag. The None case then hides
            // it anyway. Green, Yellow, Red and Off each pick their sprite, and any other value
            // leaves the sprite unchanged.
            warning.gameObject.SetActive(building.warning);

            if (building.warning)
            {
                switch (building.warningType)
                {
                    case WarningType.None:
                        warning.gameObject.SetActive(false);
                        break;

                    case WarningType.Green:
                        warning.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningGreen;
                        break;
                    case WarningType.Yellow:
                        warning.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningYellow;
                        break;
                    case WarningType.Red:
                        warning.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningRed;
                        break;

                    case WarningType.Off:
                        warning.sprite = GameControl.game.values.commonGraphicAssets.spriteOff;
                        break;


                }
            }
        }
    }
}

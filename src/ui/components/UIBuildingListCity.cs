/*
 * Shows one metropolis as a row in a building list, with its resource icon and amount, engineer
 * count, XP bar and area boost. Setup binds the metropolis, writes the title and fills every value
 * at once. Later ticks redraw only when the metropolis has its dataUpdated flag set. A click
 * selects the city's tile and moves the camera to it. Clear drops the reference, so Setup must run
 * again before the next tick.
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
    public class UIBuildingListCity : UIBuildingListItem
    {
        public Image icon;
        public TextMeshProUGUI title;
        public TextMeshProUGUI amount;
        public TextMeshProUGUI engineers;
        public Image xpBar;
        public TextMeshProUGUI xpLabel;
        public TextMeshProUGUI boost;

        public Metropolis building;

        public override void Init()
        {
            base.Init();
        }

        public override void TickUpdate()
        {
            if (building.dataUpdated)
            {
                UpdateValues();
            }
        }

        private void UpdateValues()
        {
            // When the task has no resource type, the icon is hidden and the amount label shows a
            // completion message. Otherwise the icon and quantity are both taken from ingredient1
            // of factoryResource, not from the task.
            if (building.task.resourceType != ResourceType.NULL)
            {
                icon.gameObject.SetActive(true);
                icon.sprite = GameControl.game.values.resourceIcons.ResolveType(building.factoryResource.ingredient1.type);
                amount.text = building.factoryResource.ingredient1.quantity.ToString();
            }
            else
            {
                icon.gameObject.SetActive(false);
                amount.text = "Quests Complete!";
            }

            engineers.text = building.engineers.ToString();
            // The fill is clamped to 0..1. For example, 50 of 200 XP gives 0.25, and 250 of 200
            // gives 1, a full bar rather than an overflow.
            xpBar.fillAmount = Mathf.Clamp01((float)building.xp / (float)building.requieredXp);
            xpLabel.text = building.xp.FormatNumber(true) + "/" + building.requieredXp.FormatNumber(true);
            // The area boost is scaled by 100 for display, so a boost of 0.25 reads "25%".
            boost.text = (building.tile.area.boost * 100) + "%";
        }



        public override void Clear()
        {
            base.Clear();
            // TickUpdate reads building without a null check, so a cleared row must not be ticked
            // until Setup binds a new metropolis.
            building = null;
        }

        protected override void OnClick()
        {
            GameControl.game.OnSelectTile(building.tile);
            GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(building.tile.coords.row, building.tile.coords.col));

        }

        internal void Setup(Metropolis building)
        {
            this.building = building;
            title.text = building.name;

            UpdateValues();


        }
    }
}

/*
 * One row of a recyclable resource list: Setup binds the row to its owning UIChangeResource panel
 * and a resource type, fills the icon and name and clears the refill text, and a click hands that
 * type back to the panel's OnResourceSelected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.ui.panels;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UIResourceType : RecyclableListView.RecyclableListItemBase {
        public Image              icon;
        public TextMeshProUGUI    title;
        public TextMeshProUGUI    refill;

        public ResourceType type;
        UIChangeResource    changeResource;

        /// <summary>
        /// changeResource is set only by Setup, so a click must come after Setup.
        /// </summary>
        protected override void OnClick() {
            changeResource.OnResourceSelected(type);
        }

        public void Setup(UIChangeResource changeResource, ResourceType type) {
            this.changeResource = changeResource;
            this.type = type;
            icon.sprite = GameControl.game.values.resourceIcons.ResolveType(type);
            title.text = TypeUtil.GetTypeString(type.ToString());
            this.refill.text = string.Empty;
        }
    }
}

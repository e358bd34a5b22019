/*
 * Shows one drill choice for the ResourceType set on the component: Awake fills the title,
 * resource icon and drill sprite from that type once, and a press on the optional Select button
 * hands the type to drillSelected when a listener is assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UIFabricatorSlot : MonoBehaviour {
        public delegate void DrillSelected(ResourceType type);

        public DrillSelected drillSelected;

        public ResourceType  type;
        public TextMeshProUGUI Title;
        public Image           Icon, DrillIcon;
        public Button          Select;

        void Awake() {
            Title.text = TypeUtil.GetTypeString(type.ToString());
            Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(type);
            DrillIcon.sprite = GameControl.game.values.graphicAssets.GetDrill(type);

            // With Select left empty no click is wired, so the slot only displays.
            if (Select != null) {
                Select.onClick.AddListener(OnSelect);
            }
        }

        void OnSelect() {
            if (drillSelected != null) {
                drillSelected.Invoke(type);
            }
        }
    }
}

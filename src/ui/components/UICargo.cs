/*
 * One cargo entry in a train row, showing the resource icon, the amount and the name of the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using meldenex.utils;
using meldenex.ui;
using meldenex.ui.panels;
using meldenex.map;
using meldenex.data;
using meldenex.control;


using meldenex.industry.transport;

namespace meldenex.ui.components
{
    public class UICargo : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI labelAmount;
        public TextMeshProUGUI labelTarget;


        internal void Setup(Cargo cargoItem)
        {
            // An inactive entry is left untouched and keeps whatever it showed before.
            if (!gameObject.activeSelf)
                return;

            Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(cargoItem.type);
            labelAmount.text = cargoItem.amount.FormatNumber(true);
            labelTarget.text = cargoItem.target.name;
        }
    }

}

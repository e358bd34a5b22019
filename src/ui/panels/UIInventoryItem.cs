/*
 * Fills an inventory row from a building resource. Only passenger resources are handled, showing a
 * fixed title, the passenger sprite and the resource id as the target city; for any other type the
 * row keeps whatever text and icon it already had.
 */
using TMPro;
using meldenex.control;
using meldenex.data;
using meldenex.resources;

using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIInventoryItem : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;

        public UIInventoryItem()
        {
        }

        public void Setup(BuildingResource resource)
        {


            switch (resource.type)
            {
                case ResourceType.Passenger:

                    title.text = "Passenger";
                    icon.sprite = GameControl.game.values.commonGraphicAssets.spritePassenger;

                    description.text = "For City " + resource.id;
                    break;



            }



        }

    }
}

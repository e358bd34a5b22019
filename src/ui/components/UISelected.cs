/*
 * Shows the icon, label and coordinates of a selected map tile, activating its own object on first
 * use. Unexplored tiles reveal nothing but an unlock building's key count; explored tiles show
 * their resource only when the tile has access, otherwise an unknown icon with a Metropolis name
 * when one is there.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UISelected : MonoBehaviour {
        public Image Icon;
        public TextMeshProUGUI ResType, Coords;

        public void UpdateTile(Tile tile) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }

            if (!tile.area.explored) {
                // An unexplored tile holding an UnlockBuilding shows the key sprite and the map's
                // key count, e.g. "3" when map.keys is 3.
                if (tile.hasBuilding && tile.building is UnlockBuilding) {
                    Icon.sprite = GameControl.game.values.commonGraphicAssets.spriteKey;
                    ResType.text = GameControl.game.map.keys.ToString();
                }
                else {
                    Icon.sprite = GameControl.game.values.commonGraphicAssets.spriteUnknown;
                    ResType.text = string.Empty;
                }
                // The early return means this branch writes the coordinates itself, with a space
                // after the comma.
                Coords.text = tile.coords.row + ", " + tile.coords.col;
                return;
            }
            else {
                ResourceType resourceType = tile.resource.type;
                // Both access and a non-NULL resource are needed; a tile lacking either gets the
                // unknown icon.
                if (tile.hasAccess && resourceType != ResourceType.NULL) {
                    Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(resourceType);
                    ResType.text = TypeUtil.GetTypeString(resourceType.ToString());
                }
                else {
                    Icon.sprite = GameControl.game.values.commonGraphicAssets.spriteUnknown;
                    if (tile.hasBuilding && tile.building.type == BuildingType.Metropolis) {
                        ResType.text = tile.building.name;
                    }
                    else {
                        ResType.text = string.Empty;
                    }
                }
            }

            Coords.text = tile.coords.row + "," + tile.coords.col;
        }
    }
}

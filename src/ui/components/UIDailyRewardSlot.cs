/*
 * Fills one daily-reward tile with an icon, a "Day N" label and an amount text; Setup skips all of
 * it while the tile's own GameObject is inactive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.components {
    public class UIDailyRewardSlot : MonoBehaviour {
        public Image              Icon;
        public TextMeshProUGUI    labelDay;
        public TextMeshProUGUI    labelAmount;

        public void Setup(Sprite iconType, string day, string display) {
            if (!gameObject.activeSelf) return;
            Icon.sprite     = iconType;
            labelDay.text   = "Day " + day;
            labelAmount.text= display;
        }
    }
}

/*
 * A tap button that, after the base press handling, flips Screen.fullScreen, so each press toggles
 * between windowed and full screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace meldenex.ui.components {
    public class UIFullScreen : UITapButton {
        public override void OnPointerDown(PointerEventData eventData) {
            base.OnPointerDown(eventData);
            Screen.fullScreen = !Screen.fullScreen;
        }
    }
}

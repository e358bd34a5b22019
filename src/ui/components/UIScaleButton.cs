/*
 * Extends the tap button by shrinking the whole transform to pressedScale while pressed and
 * restoring unit scale in the normal state.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace meldenex.ui.components {
    [System.Serializable]
    public class UIScaleButton : UITapButton {
        [Range(0, 1)]
        public float pressedScale = 0.8f;

        protected override void SetNormal() {
            base.SetNormal();
            transform.localScale = new Vector3(1, 1, 1);
        }

        protected override void SetPressed() {
            base.SetPressed();
            // The scale applies even when the base skips its sprite swap for lack of a pressed
            // sprite.
            transform.localScale = new Vector3(pressedScale, pressedScale, pressedScale);
        }
    }
}

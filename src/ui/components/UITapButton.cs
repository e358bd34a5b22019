/*
 * A Button that sets its own look rather than using the base transition: each state swaps between
 * the sprite captured in Awake and the spriteState sprites, resizes the graphic to that sprite,
 * and slides an optional text container to 70% of its resting Y when pressed or disabled.
 * Subclasses extend SetNormal and SetPressed, and other code may replace defaultSprite after
 * Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.components {
    [System.Serializable]
    public class UITapButton : Button {
        const float PressedPercent = 0.7f;
        public RectTransform TextContainer;
        public int           startY;
        
        /// <summary>
        /// Sprite restored in the normal state; while it is null, no state transition changes
        /// anything.
        /// </summary>
        public Sprite defaultSprite;

        SelectionState currentState;

        protected override void Awake() {
            base.Awake();
            if (TextContainer != null) {
                startY = (int)TextContainer.anchoredPosition.y;
            }

            defaultSprite = image.sprite;
            SetNormal();
        }

        protected override void OnDisable() {
            base.OnDisable();
            SetDisabled();
        }

        protected override void DoStateTransition(SelectionState state, bool instant) {
            if (defaultSprite == null) { return; }
            switch (state) {
                case SelectionState.Normal:
                case SelectionState.Highlighted:
                    SetNormal();
                    break;
                case SelectionState.Pressed:
                    SetPressed();
                    break;
                case SelectionState.Disabled:
                    SetDisabled();
                    break;
            }
        }

        protected virtual void SetNormal() {
            if (defaultSprite == null) { return; }
            image.sprite = defaultSprite;
            targetGraphic.SetNativeSize();
            AnimateTextY(startY);
        }

        protected virtual void SetPressed() {
            if (defaultSprite == null) { return; }
            if (spriteState.pressedSprite != null) {
                image.sprite = spriteState.pressedSprite;
                targetGraphic.SetNativeSize();
                // With startY 25 the text slides to FloorToInt(17.5) = 17 over 0.03 seconds;
                // without a pressed sprite neither the sprite nor the text moves.
                AnimateTextY(Mathf.FloorToInt(startY*PressedPercent));
            }
        }
        
        protected virtual void SetDisabled() {
            if (TextContainer != null) {
                DOTween.Kill(TextContainer);
                // Kills any running slide and sets the pressed offset at once, here without
                // flooring.
                TextContainer.anchoredPosition = new Vector2(TextContainer.anchoredPosition.x, startY*PressedPercent);
            }

            if (defaultSprite == null) { return; }
            // Falls back to the pressed sprite when no disabled sprite is set.
            if (spriteState.disabledSprite != null) {
                image.sprite = spriteState.disabledSprite;
            } else if (spriteState.pressedSprite != null) {
                image.sprite = spriteState.pressedSprite;
            }
            targetGraphic.SetNativeSize();
        }

        protected void AnimateTextY(int ny) {
            if (TextContainer != null) {
                // Killing the old tween first keeps two slides from driving the same position.
                DOTween.Kill(TextContainer);
                TextContainer.DOAnchorPosY(ny, 0.03f).SetEase(Ease.Linear);
            }
        }
        
    }
}

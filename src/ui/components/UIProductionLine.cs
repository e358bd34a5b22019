/*
 * Animates a production belt from the units produced in the last tick: UpdateProduction turns that
 * number into how many item images each of two image arrays shows and into the animator's playback
 * speed. Awake sets both caches to -1 so the first update always applies, then shows the idle
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.components {
    public class UIProductionLine : MonoBehaviour {
        public Animator animator;
        public Image[]  batch1, batch2;
        int   current;
        int   itemsCount;
        float speed;

        void Awake() {
            itemsCount = batch1.Length;
            current = -1;
            speed = -1;
            UpdateProduction(0);
        }

        public void UpdateProduction(long lastTickProduced) {
            // Zero output freezes the animator and rewinds it near the start of the
            // "ProductionLine" state; one item stays visible because SetItems clamps to at least
            // 1.
            if (lastTickProduced == 0) {
                SetItems(0);
                SetSpeed(0);
                animator.Play("ProductionLine", 0, 0.01f);
                return;
            }

            SetItems(ProductionToItems(lastTickProduced));
            SetSpeed(ProductionToSpeed(lastTickProduced));
        }

        public int ProductionToItems(long lastTickProduced) {
            if (lastTickProduced == 0) return 0;
            if (lastTickProduced < 100) return 1;
            if (lastTickProduced < 2000) return 2;
            if (lastTickProduced < 10000) return 3;
            if (lastTickProduced < 100000) return 4;
            return 5;
        }

        public float ProductionToSpeed(long lastTickProduced) {
            // The long is divided before the float conversion, so 25000 gives 2 and a speed of 3,
            // and anything under 10000 gives 1.
            float extra = lastTickProduced / 10000;
            return extra + 1;
        }

        public void SetIcon(Sprite sprite) {
            for (int i = 0; i < itemsCount; i++) {
                batch1[i].sprite = sprite;
                batch2[i].sprite = sprite;
            }
        }

        public void SetItems(int count) {
            if (count != current) {
                // Counts outside 1..itemsCount are clamped, e.g. 5 with three images shows all
                // three; batch2 must be at least as long as batch1.
                current = Mathf.Clamp(count, 1, itemsCount);
                for (int i = 0; i < current; i++) {
                    batch1[i].enabled = true;
                    batch2[i].enabled = true;
                }

                for (int i = current; i < itemsCount; i++) {
                    batch1[i].enabled = false;
                    batch2[i].enabled = false;
                }
            }
        }

        public void SetSpeed(float newSpeed) {
            if (newSpeed != speed) {
             speed = Mathf.Clamp(newSpeed, 0, 30);
               animator.speed = speed;
            }
        }
    }
}

/*
 * Holds a slider and two rect transforms for an offline-progress display and sets up no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIOffline : MonoBehaviour
    {
        public Slider timeAmount;
        public RectTransform progress;
        public RectTransform progressBar;

        public UIOffline()
        {
        }

        private void Awake()
        {
            
        }
    }
}

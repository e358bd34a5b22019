/*
 * Shows warp progress. On each warp tick it moves a progress bar and a percentage label by
 * secondsPassed over seconds, and it hides itself when the warp completes.
 */
using TMPro;
using UnityEngine;
using meldenex.control;

namespace meldenex.ui.panels
{
    public class UITimeTravel : MonoBehaviour
    {
        const int PosX = -246;

        public TextMeshProUGUI progress;
        public RectTransform progressBar;

        Vector2 position;

        void Awake()
        {
            GameControl.game.warp.warpEvent += OnWarp;

            position = new Vector2(PosX, 0);
        }

        void OnWarp(WarpEventType type)
        {
            switch (type)
            {
                case WarpEventType.Tick:
                    double percentage = (double)GameControl.game.warp.secondsPassed / (double)GameControl.game.warp.seconds;
                    // The bar slides from x = -246 at the start to 0 at the end; halfway gives
                    // -123.
                    position.Set(Mathf.FloorToInt(PosX * (1 - (float)percentage)), 0);

                    // Rounded down, so a ratio of 0.257 shows "25%".
                    progress.text = Mathf.FloorToInt(100 * (float)percentage).ToString() + "%";

                    progressBar.anchoredPosition = position;
                    break;

                case WarpEventType.Complete:
                    gameObject.SetActive(false);
                    break;
            }
        }
    }
}

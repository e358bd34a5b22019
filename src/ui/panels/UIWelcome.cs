/*
 * Welcome screen whose close button loads the current task through GameControl and then hides the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.panels
{
    public class UIWelcome : MonoBehaviour
    {
        public Button Close;

        public void Awake()
        {
            Close.onClick.AddListener(OnClose);
        }

        void OnClose()
        {
            GameControl.game.LoadCurrentTask();
            gameObject.SetActive(false);
        }
    }
}

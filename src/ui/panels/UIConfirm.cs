/*
 * Confirmation window: the confirm button runs the confirmed callback and then closes, while the
 * close button only closes. Opening and closing call the base window first, then show or hide this
 * GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
	public class UIConfirm : UIWindow
	{
        public delegate void Confirmed();
        public Confirmed confirmed;

        public TextMeshProUGUI title;

        public Button confirm;
        public Button close;

        /// <summary>
        /// Buttons left unassigned are skipped; listeners are added once, when the object wakes.
        /// </summary>
        private void Awake()
        {
            if (this.confirm != null)
                this.confirm.onClick.AddListener(OnConfirm);
            if (this.close != null)
                this.close.onClick.AddListener(CloseWindow);
        }

        public override void OpenWindow()
        {
            base.OpenWindow();
            gameObject.SetActive(true);
        }

        void OnConfirm()
        {
            if (this.confirmed != null)
                this.confirmed();
            // Closing comes after the callback, so the handler runs while the window is still
            // active.
            CloseWindow();

        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
        }

    }
}

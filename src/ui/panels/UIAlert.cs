/*
 * Opens a modal message in one of two layouts, text only or icon plus text. Closing deactivates it
 * after the base window closes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.utils;
namespace meldenex.ui.panels
{
	public class UIAlert : UIWindow
	{
		public TextMeshProUGUI label;

		public Image icon;

		public TextMeshProUGUI label2;

		public Button Close;

		public void Awake()
		{
			this.Close.onClick.AddListener(new UnityAction(this.CloseWindow));
		}

		public void Open(string message)
		{
			base.OpenWindow();
			this.label.gameObject.SetActive(true);
			this.icon.gameObject.SetActive(false);
			this.label.text = message;
			base.gameObject.SetActive(true);
		}

		public void Open(Sprite msgIcon, string message)
		{
			base.OpenWindow();
			// The icon layout hides the main label and writes to label2; the text layout hides the
			// icon and writes to label.
			this.label.gameObject.SetActive(false);
			this.icon.gameObject.SetActive(true);
			this.icon.sprite = msgIcon;
			this.label2.text = message;
			base.gameObject.SetActive(true);
		}

		public override void CloseWindow()
		{
			base.CloseWindow();
			base.gameObject.SetActive(false);
		}
	}
}

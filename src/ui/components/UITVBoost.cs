/*
 * Swaps a play graphic for a boost countdown. TickUpdate rewrites the timer text from the game's
 * boostTVTime on each tick, and Show picks which of the two is visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.utils;
namespace meldenex.ui.components
{
	public class UITVBoost : UIVisible, ITickable
	{
		public GameObject Play;

		public TextMeshProUGUI Time;

		public Button OpenTV;

		private void Awake()
		{
			this.OpenTV.onClick.AddListener(new UnityAction(this.OnTV));
		}

		private void OnTV()
		{
		}

		public void TickUpdate()
		{
			this.Time.text = Formater.FormatTimeSingle(GameControl.game.gameData.boostTVTime);
		}

		public void Show(bool show)
		{
			// Exactly one of Play and Time is visible after this call.
			this.Play.gameObject.SetActive(!show);
			this.Time.gameObject.SetActive(show);
		}
	}
}

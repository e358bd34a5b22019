/*
 * Drives the welcome overlay and its save-conflict choice. ShowConflict fills the local and remote
 * coin and time labels, and picking a side loads the map data from that source. Awake and Open
 * both start with the conflict box hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.overlays
{
	public class UIWelcomeScreen : MonoBehaviour
	{
		public GameObject Conflict;

		public TextMeshProUGUI LocalCoins;

		public TextMeshProUGUI LocalTime;

		public Button Local;

		public TextMeshProUGUI RemoteCoins;

		public TextMeshProUGUI RemoteTime;

		public Button Remote;

		private void Awake()
		{
			this.Conflict.SetActive(false);
			this.Local.onClick.AddListener(new UnityAction(this.OnLocal));
			this.Remote.onClick.AddListener(new UnityAction(this.OnRemote));
		}

		public void Open()
		{
			base.gameObject.SetActive(true);
			this.Conflict.SetActive(false);
		}

		public void Close()
		{
			base.gameObject.SetActive(false);
		}

		public void ShowConflict(string localCoins, string localTime, string remoteCoins, string remoteTime)
        {
            this.Conflict.gameObject.SetActive(true);
            this.LocalCoins.text = localCoins;
            this.LocalTime.text = localTime;
            this.RemoteCoins.text = remoteCoins;
            this.RemoteTime.text = remoteTime;
		}

		/// <summary>
		/// false loads the local data and true the remote. Either choice hides the conflict box but
		/// leaves the screen open until Close is called.
		/// </summary>
		private void OnLocal()
		{
            GameControl.game.LoadMapData(false);
            this.Conflict.gameObject.SetActive(false);
		}

		private void OnRemote()
		{
            GameControl.game.LoadMapData(true);
            this.Conflict.gameObject.SetActive(false);
		}
	}
}

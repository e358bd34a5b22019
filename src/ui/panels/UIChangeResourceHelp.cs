/*
 * Puts the game into a tile-picking mode. Open hides the side bar, top panel and controls and
 * starts listening for tile taps, and OnClose undoes all of it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data.location;
using meldenex.utils;

namespace meldenex.ui.panels
{
	public class UIChangeResourceHelp : MonoBehaviour
	{
		public Button Close;

		public void Awake()
		{
			this.Close.onClick.AddListener(new UnityAction(this.OnClose));
		}

		public void Open()
		{
			base.gameObject.SetActive(true);
			GameControl.game.touchCamera.tileSelected += new TouchCamera.TileSelected(this.OnTileSelected);
			GameControl.game.uiGame.SideBar.gameObject.SetActive(false);
			GameControl.game.uiGame.TopPanel.gameObject.SetActive(false);
			GameControl.game.uiGame.controls.gameObject.SetActive(false);
		}

		private void OnTileSelected(Tile tile)
		{
			// Tiles with a building are ignored and the mode stays on. An empty tile opens the
			// resource change window in change mode and ends the mode.
			if (!tile.hasBuilding)
			{
				GameControl.game.uiGame.changeResource.Open(true, tile);
				this.OnClose();
			}
		}

		private void OnClose()
		{
			base.gameObject.SetActive(false);
			GameControl.game.touchCamera.tileSelected -= new TouchCamera.TileSelected(this.OnTileSelected);
			GameControl.game.uiGame.SideBar.gameObject.SetActive(true);
			GameControl.game.uiGame.TopPanel.gameObject.SetActive(true);
			GameControl.game.uiGame.controls.gameObject.SetActive(true);
		}
	}
}

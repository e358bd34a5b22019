using UnityEngine;
using meldenex.assets;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;

namespace meldenex.map {

	/// <summary>
	/// The view of one tile: its ground and building sprites from the map's graphic assets, redrawn
	/// each time the tile updates. Views are pooled, so Clear unhooks what Setup hooked.
	/// </summary>
	public class HexTile : MonoBehaviour
	{
		/// <summary>
		/// Raised while a whole map is drawn at once; no smoke or upgrade marker is shown then.
		/// </summary>
		public static bool Loading;
		/// <summary>
		/// One smoke effect shared by all tiles, moved onto a building when it is upgraded.
		/// </summary>
		public static ParticleSystem SmokeParticles;

		/// <summary>
		/// Tiles nobody has access to yet are drawn darker.
		/// </summary>
		private static Color NoAccess = new Color(0.6f, 0.6f, 0.6f);

		public SpriteRenderer ground;
		public SpriteRenderer building;

		private Tile _tile;

		/// <summary>
		/// May be called again on the same view; it unhooks first so handlers never run twice.
		/// </summary>
		public void Setup (Tile tile)
		{
			Clear();
			_tile = tile;
			tile.tileUpdated += OnTileUpdated;
			tile.buildingUpgraded += OnBuildingUpgraded;
			OnTileUpdated();
		}

		public void Clear ()
		{
			if(_tile != null)
			{
				_tile.tileUpdated -= OnTileUpdated;
				_tile.buildingUpgraded -= OnBuildingUpgraded;
				_tile = null;
			}
		}

		private void OnTileUpdated ()
		{
			IGraphicAssets assets = GameControl.game.values.graphicAssets;

			// The ground goes back to the terrain first; a building then swaps in its own tile.
			ground.sprite = assets.GetSprite(_tile.type, _tile.graphicVariation);
			ground.color = _tile.hasAccess ? Color.white : NoAccess;

			// Unlock buildings are drawn by HexBorder.
			bool drawn = _tile.hasBuilding && _tile.building.type != BuildingType.Unlock;
			building.gameObject.SetActive(drawn);
			if(!drawn)
			{
				return;
			}

			switch(_tile.building.type)
			{
				case BuildingType.Tracks:
					building.sprite = GameControl.game.values.commonGraphicAssets.spriteTracks;
					break;
				case BuildingType.Metropolis:
					Metropolis city = _tile.building as Metropolis;
					assets.SetTile(BuildingType.Metropolis, building, ground, city.baseLevel);
					// justUpgraded clears itself when read, so the marker shows once per upgrade.
					if(city.justUpgraded && !Loading)
					{
						GameControl.game.hexMap.ShowCityUpgrade(this);
					}
					break;
				default:
					assets.SetTile(_tile.building.type, building, ground);
					break;
			}
		}

		private void OnBuildingUpgraded ()
		{
			if(Loading)
			{
				return;
			}

			SmokeParticles.transform.position = transform.position;
			SmokeParticles.Play();
		}
	}

}

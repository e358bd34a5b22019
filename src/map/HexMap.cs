/*
 * Builds and runs the on-screen hex map. It places a pooled HexTile for each map tile, tracks the
 * map bounds and keeps pools of moving objects and clouds. GetPosition turns a row and column into
 * a local position, with odd rows shifted half a tile. Trains are kept in _trains and ticked by
 * TickUpdate, while cargo and clouds come back through ClearMovable and ClearCloud. UpdateMap adds
 * tiles and passes the map to HexArea; Clear returns tiles and trains to the pools and clears the
 * area borders.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using meldenex.data.location;
using meldenex.data;
using meldenex.control;
using meldenex.industry.transport;
using meldenex.industry;
using meldenex.map.moving;
using meldenex.ui.components;
using TMPro;

namespace meldenex.map {

	public class HexMap : MonoBehaviour
	{
		public ParticleSystem SmokeParticles;

		/// <summary>
		/// Pixel sizes; each float constant below is a pixel size divided by 100, and TileH75 and
		/// its pixel twin are three quarters of the tile height, used as the row step.
		/// </summary>
		public const int TileWidthPixels = 222;
		public const int TileWidthHPixels = 111;
		public const int TileHeight75Pixels = 192;
		public const int TileHeightPixels = 256;
		public const float TileWidth = 2.22f;
		/// <summary>
		/// Half of TileWidth, the offset given to odd rows.
		/// </summary>
		public const float TileWH = 1.11f;
		public const float TileHeight = 2.56f;
		public const float TileHH = 1.28f;
		public const float TileH75 = 1.92f;
		public const float TileC = 0.64f;
		public const float TileM = 0.5765766f;

		public GameObject Selected;
		public GameObject TileSource;
		public GameObject MovingSource;
		public GameObject CloudSource;
		public Zeppelin zeppelin;
		public Transform TilesParent;
		public Transform MovingParent;
		public HexArea hexArea;
		public UICityUpgrade cityUpgrade;

		/// <summary>
		/// Maps each data tile to its view; AddTile checks it so a tile is placed only once.
		/// </summary>
		private Dictionary<Tile, HexTile> _tileMap;
		private List<HexTile> _tiles;
		private List<Moving> _trains;
		private Tile _selectedTile;
		/// <summary>
		/// Cached count of _trains, updated whenever the list changes; train loops run up to this
		/// count.
		/// </summary>
		private int tL;
		private Vector3 one = new Vector3(1, 1, 1);
		private Vector3 selVector;
		/// <summary>
		/// AddTile widens this to enclose every tile position.
		/// </summary>
		private Rect bounds;
		
		private List<HexTile> _pool;
		private List<Moving> _poolMoving;
		private List<Cloud> _poolCloud;
		/// <summary>
		/// Number of clouds counted as drifting; SpawnCloud adds one and ClearCloud removes one.
		/// </summary>
		internal int clouds;
		
		public static Vector3 GetPosition (int row, int col)
		{
			// x is the column times 2.22, plus 1.11 on odd rows; y is the row times 1.92 and z is
			// minus the row, so each row sits at its own depth; row 3, column 2 gives (5.55, 5.76,
			// -3).
			return new Vector3((col) * TileWidth + ((row % 2 != 0) ? TileWH : 0), (row) * TileH75, -row);
		}
		
		/// <summary>
		/// Same formula, written into an existing vector instead of a new one.
		/// </summary>
		public static void GetPosition (int row, int col, ref Vector3 store)
		{
			store.Set((col) * TileWidth + ((row % 2 != 0) ? TileWH : 0), (row) * TileH75, -row);
		}

		private void Awake ()
		{
			_tileMap = new Dictionary<Tile, HexTile>();
			_tiles = new List<HexTile>();

			_pool = new List<HexTile>();
			_poolMoving = new List<Moving>();
			_poolCloud = new List<Cloud>();
			_trains = new List<Moving>();
			clouds = 100;

			// The smoke particle system is shared with every HexTile through a static field and
			// starts stopped.
			HexTile.SmokeParticles = SmokeParticles;
			SmokeParticles.Stop();

			selVector = new Vector3();
			// With no tile the marker goes to row and column -1000, which places it at (-2220,
			// -1920, 1000), far from every tile.
			SetSelected(null);

			cityUpgrade.Hide();
		}
		
		public void ShowZeppelin ()
		{
			// Only one zeppelin drift runs at a time.
			if(zeppelin.isActive)
			{
				return;
			}
			zeppelin.Drift(this);
		}

		public void TickUpdate ()
		{
			// Only entries flagged as trains are ticked.
			for(int t = tL - 1; t >= 0; t--)
			{
				Moving moving = _trains[t];
				if(moving.isTrain)
				{
					moving.TickUpdate();
				}
			}

			// While fewer than 5 clouds are counted, each tick has a 10% chance to spawn one.
			if(clouds < 5 && UnityEngine.Random.value < 0.1f)
			{
				SpawnCloud();
			}
		}

		public void UpdateTrain (Train train)
		{
			for(int t = tL - 1; t >= 0; t--)
			{
				Moving moving = _trains[t];
				if(moving.isTrain && moving.train == train)
				{
					moving.label.text = train.name;
				}
			}
		}

		public void SetSelected (Tile tile)
		{
			if(tile != null)
			{
				HexMap.GetPosition(tile.coords.row, tile.coords.col, ref selVector);
			}
			else
			{
				HexMap.GetPosition(-1000, -1000, ref selVector);
			}

			Selected.transform.localPosition = selVector;
		}

		public void ShowCityUpgrade (HexTile tile)
		{
			cityUpgrade.Show(tile);
		}

		public void UpdateMap (Map map)
		{
			foreach (KeyValuePair<int, Tile> kvp in map.idTiles)
			{
				AddTile(kvp.Value);
			}

			// Pads a copy of the bounds by one tile each way so edge tiles are not cut off; bounds
			// itself stays around the tiles, so a later call does not pad it again.
			Rect padded = bounds;
			padded.xMin -= TileWidth;
			padded.xMax += TileWidth;
			padded.yMin -= TileHeight;
			padded.yMax += TileHeight;
			GameControl.game.gameData.mapBounds = padded;

			hexArea.UpdateMap(map);
		}
		
		public void Clear ()
		{
			_tileMap.Clear();

			int i = 0;

			// Tiles and trains go back to their pools and the train count is reset before HexArea
			// drops its borders.
			for(i = 0; i < _tiles.Count; i++)
			{
				StoreTile(_tiles[i]);
			}
			_tiles.Clear();
			for(i = 0; i < tL; i++)
			{
				StoreMoving(_trains[i]);
			}
			_trains.Clear();
			tL = 0;

			hexArea.Clear();
		}
		
		public void AddCargo (bool loading, Train train, Cargo cargo, int index)
		{
			// Cargo objects are not tracked in _trains; they come back through ClearMovable.
			GetMoving().SetupCargo(this, loading, train, cargo, index);
		}

		public void AddDirectCargo (Building building, Building target, ResourceType type, long amount)
		{
			GetMoving().DirectCargo(this, building, target, type, amount);
		}
		
		public void AddTrain (Train train)
		{
			Moving moving = GetMoving();
			moving.SetupTrain(this, train);
			
			_trains.Add(moving);
			// tL is refreshed after the add so TickUpdate and UpdateTrain include the new train.
			tL = _trains.Count;
		}
		
		public void RemoveTrain (Train train)
		{
			for(int t = tL - 1; t >= 0; t--)
			{
				Moving moving = _trains[t];
				if(moving.isTrain && moving.train == train)
				{
					_trains.Remove(moving);
					tL = _trains.Count;
					StoreMoving(moving);

					// Stops at the first match, so the loop does not go on over the shortened
					// list.
					return;
				}
			}
		}
		
		public void ClearMovable (Moving moving)
		{
			StoreMoving(moving);
		}

		public void ClearCloud (Cloud cloud)
		{
			// Lowering the count lets TickUpdate spawn new clouds.
			clouds--;
			StoreCloud(cloud);
		}
				
		public HexTile GetHexTile (Tile tile)
		{	
			if(_tileMap.ContainsKey(tile))
			{
				return _tileMap[tile];
			}
			return null;
		}

		private void AddTile (Tile tile)
		{
			if(_tileMap.ContainsKey(tile))
			{
				return;
			}

			HexTile hexTile = GetTile();
			Vector3 position = HexMap.GetPosition(tile.coords.row, tile.coords.col);
			hexTile.gameObject.transform.localPosition = position;

			// Position extremes widen bounds, with x and y checked separately.
			if(position.x < bounds.xMin)
			{
				bounds.xMin = position.x;
			}
			else if(position.x > bounds.xMax)
			{
				bounds.xMax = position.x;
			}
			if(position.y < bounds.yMin)
			{
				bounds.yMin = position.y;
			}
			else if(position.y > bounds.yMax)
			{
				bounds.yMax = position.y;
			}

			hexTile.Setup(tile);

			_tiles.Add(hexTile);
			_tileMap[tile] = hexTile;
		}

		private HexTile GetTile ()
		{
			GameObject source;
			HexTile hexTile;
			if(_pool.Count > 0)
			{
				// Reuses the first pooled tile if there is one, otherwise instantiates TileSource.
				hexTile = _pool[0];
				hexTile.gameObject.SetActive(true);

				_pool.RemoveAt(0);
				source = hexTile.gameObject;
			}
			else
			{
				source = GameObject.Instantiate(TileSource);
				hexTile = source.GetComponent<HexTile>();
			}

			source.transform.SetParent(TilesParent, false);
			return hexTile;
		}
		
		private void StoreTile (HexTile tile)
		{
			tile.Clear();
			tile.gameObject.SetActive(false);
			_pool.Add(tile);
		}
		
		private void SpawnCloud ()
		{
			Cloud cloud = GetCloud();
			cloud.Drift(this);
			clouds++;
		}

		private Moving GetMoving ()
		{
			GameObject source;
			Moving moving;
			if(_poolMoving.Count > 0)
			{
				moving = _poolMoving[0];
				moving.gameObject.SetActive(true);
				
				_poolMoving.RemoveAt(0);
				source = moving.gameObject;
			}
			else
			{
				source = GameObject.Instantiate(MovingSource);
				moving = source.GetComponent<Moving>();
			}
			
			source.transform.SetParent(MovingParent, false);
			// A reused object gets its scale and centred pivot reset so earlier changes do not
			// carry over; the cast expects MovingSource to have a RectTransform.
			moving.transform.localScale = one;
			(source.transform as RectTransform).pivot = new Vector2(0.5f, 0.5f);

			return moving;
		}
		
		private void StoreMoving (Moving moving)
		{
			moving.gameObject.SetActive(false);
			// Running tweens on the object are killed without completing before it waits in the
			// pool.
			DOTween.Kill(moving, false);
			_poolMoving.Add(moving);
		}

		private Cloud GetCloud ()
		{
			GameObject source;
			Cloud cloud;
			if(_poolCloud.Count > 0)
			{
				cloud = _poolCloud[0];
				cloud.gameObject.SetActive(true);
				
				_poolCloud.RemoveAt(0);
				source = cloud.gameObject;
			}
			else
			{
				source = GameObject.Instantiate(CloudSource);
				cloud = source.GetComponent<Cloud>();
			}
			
			source.transform.SetParent(MovingParent, false);
			return cloud;
		}
		
		private void StoreCloud (Cloud cloud)
		{
			cloud.gameObject.SetActive(false);
			DOTween.Kill(cloud, false);

			// The check keeps a cloud from being pooled twice.
			if(!_poolCloud.Contains(cloud))
			{
				_poolCloud.Add(cloud);
			}
		}
	}

}

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.assets;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.utils;

namespace meldenex.map.moving {

	/// <summary>
	/// A pooled mover on the map: either a train, which follows its train one tile per tick, or a
	/// cargo icon flying from one tile to another, which then goes back to the pool.
	/// </summary>
	public class Moving : MonoBehaviour
	{
		/// <summary>
		/// A train crosses one tile per economy tick.
		/// </summary>
		private const float TrainTime = 1f;
		private const float CargoTime = 0.8f;
		/// <summary>
		/// Icons from one tick leave one after another, this far apart.
		/// </summary>
		private const float CargoDelay = 0.2f;

		public bool isTrain { get { return train != null; } }
		public Train train;
		public TextMeshProUGUI label;
		public Image image;

		private HexMap _map;
		private Vector3 _from;
		private Vector3 _to;
		private float _time;
		private float _duration;

		public void SetupTrain (HexMap map, Train train)
		{
			_map = map;
			this.train = train;

			label.gameObject.SetActive(true);
			label.text = train.name;
			image.sprite = GameControl.game.values.graphicAssets.GetTrain(Direction.E);

			_to = HexMap.GetPosition(train.currenTile.coords.row, train.currenTile.coords.col);
			Move(_to, _to, 0, 0);
		}

		/// <summary>
		/// Loading flies from the source building to the train, unloading from the train to the
		/// target building.
		/// </summary>
		public void SetupCargo (HexMap map, bool loading, Train train, Cargo cargo, int index)
		{
			if(loading)
			{
				SetupIcon(map, cargo.type, cargo.amount, cargo.source.tile, train.currenTile, index);
			}
			else
			{
				SetupIcon(map, cargo.type, cargo.amount, train.currenTile, cargo.target.tile, index);
			}
		}

		public void DirectCargo (HexMap map, Building building, Building target, ResourceType type, long amount)
		{
			SetupIcon(map, type, amount, building.tile, target.tile, 0);
		}

		/// <summary>
		/// Runs after the map's tick has moved the train (and loaded, unloaded or restarted it):
		/// the sprite follows it to its tile over one tick.
		/// </summary>
		public void TickUpdate ()
		{
			Vector3 to = HexMap.GetPosition(train.currenTile.coords.row, train.currenTile.coords.col);
			// The sprite turns only when the train changes tile: east and west use the plain
			// sprite, the four diagonals (rows up or down) the one between.
			if(to.x != _to.x || to.y != _to.y)
			{
				IGraphicAssets assets = GameControl.game.values.graphicAssets;
				bool west = to.x < _to.x;
				if(to.y == _to.y)
				{
					image.sprite = assets.GetTrain(west ? Direction.W : Direction.E);
				}
				else if(to.y > _to.y)
				{
					image.sprite = assets.GetTrainMid(west ? Direction.NW : Direction.NE);
				}
				else
				{
					image.sprite = assets.GetTrainMid(west ? Direction.SW : Direction.SE);
				}
			}
			Move(transform.localPosition, to, TrainTime, 0);
		}

		private void SetupIcon (HexMap map, ResourceType type, long amount, Tile from, Tile to, int index)
		{
			_map = map;
			train = null;

			label.gameObject.SetActive(GameControl.game.gameData.showNumbers);
			label.text = amount.FormatNumber(true);
			image.sprite = GameControl.game.values.resourceIcons.ResolveType(type);

			Move(HexMap.GetPosition(from.coords.row, from.coords.col), HexMap.GetPosition(to.coords.row, to.coords.col), CargoTime, index * CargoDelay);
		}

		private void Move (Vector3 from, Vector3 to, float duration, float delay)
		{
			_from = from;
			_to = to;
			_duration = duration;
			_time = -delay;
			transform.localPosition = from;
		}

		private void Update ()
		{
			if(_time > _duration)
			{
				return;
			}

			_time += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(_from, _to, _duration > 0 ? _time / _duration : 1f);

			if(_time > _duration && !isTrain)
			{
				_map.ClearMovable(this);
			}
		}
	}

}

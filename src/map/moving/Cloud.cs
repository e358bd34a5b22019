using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.map.moving {

	/// <summary>
	/// A cloud that drifts across the map from west to east at a random height and speed, then goes
	/// back to the map's pool.
	/// </summary>
	public class Cloud : MonoBehaviour
	{
		public Image image;

		private HexMap _map;
		private Vector3 _from;
		private Vector3 _to;
		private float _time;
		private float _duration;

		public void Drift (HexMap map)
		{
			_map = map;
			image.sprite = GameControl.game.values.graphicAssets.GetCloud();

			// Starts and ends two tiles beyond the map bounds, so it comes in and leaves unseen.
			Rect bounds = GameControl.game.gameData.mapBounds;
			float y = UnityEngine.Random.Range(bounds.yMin, bounds.yMax);
			_from = new Vector3(bounds.xMin - 2 * HexMap.TileWidth, y, 0);
			_to = new Vector3(bounds.xMax + 2 * HexMap.TileWidth, y, 0);
			_duration = UnityEngine.Random.Range(40f, 80f);
			_time = 0;
			transform.localPosition = _from;
		}

		private void Update ()
		{
			_time += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(_from, _to, _time / _duration);

			if(_time >= _duration)
			{
				_map.ClearCloud(this);
			}
		}
	}

}

using UnityEngine;
using meldenex.control;

namespace meldenex.map.moving {

	/// <summary>
	/// The zeppelin that crosses the camera view diagonally now and then; a tap on it while it
	/// flies drops a crate (TouchCamera tests the tap against boxCollider).
	/// </summary>
	public class Zeppelin : MonoBehaviour
	{
		/// <summary>
		/// Seconds to cross the view; shorter than the minute between two shows.
		/// </summary>
		private const float FlightTime = 40f;

		public bool isActive;
		public BoxCollider2D boxCollider;
		public SpriteRenderer sprite;

		private Vector3 _from;
		private Vector3 _to;
		private float _time;

		private void Awake ()
		{
			Hide();
		}

		public void Drift (HexMap map)
		{
			// 0 to 3 head NE, SE, NW, SW, so the flight starts at the opposite corner of the view.
			int direction = UnityEngine.Random.Range(0, 4);
			bool east = direction < 2;
			bool north = direction % 2 == 0;
			Rect view = GameControl.game.touchCamera.CameraRect;
			float z = transform.position.z;

			_from = new Vector3(east ? view.xMin : view.xMax, north ? view.yMin : view.yMax, z);
			_to = new Vector3(east ? view.xMax : view.xMin, north ? view.yMax : view.yMin, z);
			_time = 0;
			sprite.sprite = GameControl.game.values.graphicAssets.GetZeppelin(direction);
			transform.position = _from;

			isActive = true;
			gameObject.SetActive(true);
		}

		public void Hide ()
		{
			isActive = false;
			gameObject.SetActive(false);
		}

		private void Update ()
		{
			_time += Time.deltaTime;
			transform.position = Vector3.Lerp(_from, _to, _time / FlightTime);

			if(_time >= FlightTime)
			{
				Hide();
			}
		}
	}

}

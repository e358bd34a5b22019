/*
 * Shows one stop on a train's route with its station name and an icon for the current map area.
 * The change, delete and view buttons all report through stopSelected, passing their event type
 * and this stop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.utils;

namespace meldenex.ui.components
{
	public class UITrainStop : MonoBehaviour
	{
		public delegate void StopSelected(TrainEventType type, UITrainStop stop);

		public UITrainStop.StopSelected stopSelected;

		public Image stationIcon;

		public Image warning;

		public TextMeshProUGUI label;

		public Button changeStation;

		public Button deleteStation;

		public Button View;

		public TrainStation station;

		private void Awake()
		{
			this.changeStation.onClick.AddListener(delegate()
			{
				this.stopSelected(TrainEventType.Change, this);
			});
			this.deleteStation.onClick.AddListener(delegate()
			{
				this.stopSelected(TrainEventType.DeleteStation, this);
			});
			this.View.onClick.AddListener(delegate()
			{
				this.stopSelected(TrainEventType.ViewStation, this);
			});
			// The warning starts hidden and Setup hides it again, so a reused stop never carries
			// an old warning.
			this.ShowWarning(false);
		}

		public void Setup(TrainStation station)
		{
			this.station = station;
			this.label.text = station.name;
			this.ShowWarning(false);

            // Only Earth and Mars pick an icon; any other area keeps the sprite already on the
            // image.
            switch (GameControl.game.map.mapArea)
            {
                case MapAreaType.Earth:
                    this.stationIcon.sprite = GameControl.game.values.earthValues.graphicAssets.spriteStation;
                    break;
                case MapAreaType.Mars:
                    this.stationIcon.sprite = GameControl.game.values.marsValues.graphicAssets.spriteStation;
                    break;
            }

            
		}

		public void Clear()
		{
			// Only the station link is dropped; the label and icon keep their last values until
			// the next Setup.
			this.station = null;
		}

		public void ShowWarning(bool show)
		{
			this.warning.gameObject.SetActive(show);
		}
	}
}

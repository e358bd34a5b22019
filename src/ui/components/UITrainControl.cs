/*
 * Renders one train row in a station panel. Setup binds the owning UIStation and the train and
 * fills the row at once. Each TickUpdate then refreshes the position, weight bar, upgrade cost and
 * gain, and rebuilds the cargo list. Cargo views are borrowed from the station's pool and handed
 * back on Clear, so the station must be set before either method runs. Button clicks are reported
 * through trainSelected with an event type.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.industry.transport;
using meldenex.ui.building;
using meldenex.utils;
namespace meldenex.ui.components
{
	public class UITrainControl : MonoBehaviour
	{
		public delegate void TrainEvent(UITrainControl train, TrainEventType type);

		public UITrainControl.TrainEvent trainSelected;

		public ScrollRect ItemsScroll;

		public VerticalLayoutGroup VList;

		public TextMeshProUGUI labelTrain;

		public TextMeshProUGUI labelCoords;

		public TextMeshProUGUI labelUpdateCost;

		public TextMeshProUGUI labelStorageGain;

		public Button buttonUpdateTrain;

		public Button buttonEditTrain;

		public UIResourceStorage storage;

		public Train train;

		private UIStation station;

		private List<UICargo> _cargo;

		private void Awake()
		{
			this._cargo = new List<UICargo>();
			this.buttonUpdateTrain.onClick.AddListener(delegate()
			{
				 this.trainSelected(this, TrainEventType.Update);
			});
			this.buttonEditTrain.onClick.AddListener(delegate()
			{
				this.trainSelected(this, TrainEventType.Edit);
			});
		}

		internal void Setup(UIStation station, Train train)
		{
			this.station = station;
			this.train = train;
			this.labelTrain.text = train.name;
			this.TickUpdate();
		}

		public void Clear()
		{
			if (this._cargo != null)
			{
				int i = 0;
				int count = this._cargo.Count;
				while (i < count)
				{
					// Each borrowed cargo view goes back to the station's pool before the list is
					// emptied, so views are reused rather than piling up.
					this.station.ReturnCargo(this._cargo[i]);
					i++;
				}
				this._cargo.Clear();
			}
		}

		public void TickUpdate()
		{
			this.labelCoords.text = this.train.currenTile.coords.ToString();
			this.storage.SetStorage(this.train.weight, this.train.weightLimit);
			this.labelUpdateCost.text = Formater.FormatNumber((long)this.train.updateCost, true);
			// The gain is the weight limit at the level reached after the next purchase minus the
			// current limit. For example, a limit of 500 now and 800 at the bought level prints
			// +300.
			this.labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetTrainLimit(this.train.level + GameControl.game.GetBuyAmount(this.train.level)) - this.train.weightLimit, true);
			this.buttonUpdateTrain.interactable = (this.train.updateCost <= GameControl.game.map.cash);
			this.Clear();
            if (this.train.cargo.Count > 0)
            {
                // Walking backwards appends the last cargo first, so cargo [A, B, C] is listed as
                // C, B, A.
                for (int i = this.train.cargo.Count - 1; i >= 0; i--)
                {
                    // An entry whose setup throws is left out, and the loop goes on with the rest.
                    try
                    {
                        UICargo cargo = this.station.GetCargo();
                        cargo.Setup(this.train.cargo[i]);
                        cargo.gameObject.transform.SetParent(this.VList.transform, false);
                        this._cargo.Add(cargo);
                    }
                    catch (Exception)
                    {
                    }
                }
                this.VList.CalculateLayoutInputVertical();
            }
		}
	}
}

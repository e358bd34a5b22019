/*
 * Lists the map's buildings of one category in a recycled scroll list, with a pool of item views
 * for each category. The category buttons call SetItems, which empties the list, switches
 * selectedType and creates the list again with the count of that category's map list. The list
 * then asks CreateItem for views, StoreItem to take them back and OnItemLoaded to bind each row by
 * its index. TickUpdate refreshes the rows present, and Open toggles the panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels
{
	public class UIBuildingList : UIVisible, RecyclableListView.IListItemPool
	{
		public GameObject CityTemplate;

        public GameObject ExtractorTemplate;

		public GameObject FacrtoryTemplate;

		public GameObject StationTemplate;

		public GameObject TrainTemplate;

		public Button Cities;

		public Button Extractors;

		public Button Factories;

        public Button Stations;

		public Button Trains;

        public RecyclableListView.RecyclableList RList;

		public Button Close;

        private List<UIBuildingListItem> _poolC;

		private List<UIBuildingListItem> _poolE;

		private List<UIBuildingListItem> _poolF;
        
        private List<UIBuildingListItem> _poolS;

		private List<UIBuildingListItem> _poolT;

		/// <summary>
		/// This is the category currently listed; it picks the map list, the template and the pool
		/// in every switch.
		/// </summary>
		private BuildingType selectedType;

		public void Awake()
		{
            this._poolC = new List<UIBuildingListItem>();
			this._poolE = new List<UIBuildingListItem>();
			this._poolF = new List<UIBuildingListItem>();
            this._poolS = new List<UIBuildingListItem>();
			this._poolT = new List<UIBuildingListItem>();
			this.Cities.onClick.AddListener(delegate()
            {
                this.SetItems(BuildingType.Metropolis);
            });
			this.Extractors.onClick.AddListener(delegate()
			{
				this.SetItems(BuildingType.Extractor);
			});
			this.Factories.onClick.AddListener(delegate()
			{
				this.SetItems(BuildingType.Factory);
			});
			this.Stations.onClick.AddListener(delegate()
			{
				this.SetItems(BuildingType.Station);
			});
			this.Trains.onClick.AddListener(delegate()
			{
				// The Trains button selects the Tracks type, which every switch maps to the train
				// list and the train template.
				this.SetItems(BuildingType.Tracks);
			});
			this.selectedType = BuildingType.Extractor;
			this.RList.onItemLoaded += new RecyclableListView.RecyclableList.OnItemLoadedHandler(this.OnItemLoaded);
			this.Close.onClick.AddListener(new UnityAction(this.CloseWindow));
		}

		/// <summary>
		/// Casts the recycled view to the row type of the current category and binds it to the map
		/// entry at the same index, in the list whose count was passed to Create.
		/// </summary>
		private void OnItemLoaded(RecyclableListView.RecyclableListItemBase item)
		{
			UIBuildingListItem listItem = item as UIBuildingListItem;
			switch (this.selectedType)
			{
			case BuildingType.Metropolis:
                (listItem as UIBuildingListCity).Setup(GameControl.game.map.metropolisBuildings[item.Index]);
                break;
			case BuildingType.Extractor:
				(listItem as UIBuildingListExtractorItem).Setup(GameControl.game.map.extractorsBuildings[item.Index]);
				break;
			case BuildingType.Factory:
				(listItem as UIBuildingListFactoryItem).Setup(GameControl.game.map.factoryBuildings[item.Index]);
				break;
			case BuildingType.Station:
				(listItem as UIBuildingListStation).Setup(GameControl.game.map.trainStations[item.Index]);
				break;
			case BuildingType.Tracks:
				(listItem as UIBuildingListTrainItem).Setup(GameControl.game.map.trains[item.Index]);
				break;
			}
		}

		public void TickUpdate()
		{
			// Walks the recycled list's items from last to first and refreshes each one.
			int i = this.RList.itemsList.Count - 1;
			while (i >= 0)
			{
				(this.RList.itemsList[i] as UIBuildingListItem).TickUpdate();
				i--;
			}
		}

		public void Open()
		{
			// Open toggles: a second call on a visible panel closes it.
			if (base.gameObject.activeSelf)
			{
				this.CloseWindow();
				return;
			}
			base.gameObject.SetActive(true);
			this.UpdateItems();
			base.OpenWindow();
		}

		public void SetItems(BuildingType type)
		{
			// Any view handed back to StoreItem during Clear is filed under the old category,
			// because selectedType changes only afterwards. Swapping these lines would put views
			// in the wrong pool.
			this.Clear();
			this.selectedType = type;
			this.UpdateItems();
		}

		public void Clear()
		{
			this.RList.Clear();
		}

		private void UpdateItems()
		{
			switch (this.selectedType)
			{
			case BuildingType.Metropolis:
                this.RList.Create(GameControl.game.map.metropolisBuildings.Count, this);
                break;
			case BuildingType.Extractor:
				this.RList.Create(GameControl.game.map.extractorsBuildings.Count, this);
				break;
			case BuildingType.Factory:
				this.RList.Create(GameControl.game.map.factoryBuildings.Count, this);
				break;
			case BuildingType.Station:
				this.RList.Create(GameControl.game.map.trainStations.Count, this);
				break;
			case BuildingType.Tracks:
				this.RList.Create(GameControl.game.map.trains.Count, this);
				break;
			}
		}

		public override void CloseWindow()
		{
			base.CloseWindow();
			// Emptying the list on close lets the next Open rebuild it from the current map
			// counts.
			this.Clear();
			base.gameObject.SetActive(false);
		}

		public RecyclableListView.RecyclableListItemBase CreateItem()
		{
			UIBuildingListItem result = null;
			switch (this.selectedType)
			{
			case BuildingType.Metropolis:
                result = this.GetGO(this._poolC, this.CityTemplate);
                break;
			case BuildingType.Extractor:
				result = this.GetGO(this._poolE, this.ExtractorTemplate);
				break;
			case BuildingType.Factory:
				result = this.GetGO(this._poolF, this.FacrtoryTemplate);
				break;
			case BuildingType.Station:
				result = this.GetGO(this._poolS, this.StationTemplate);
				break;
			case BuildingType.Tracks:
				result = this.GetGO(this._poolT, this.TrainTemplate);
				break;
			}
			return result;
		}

		/// <summary>
		/// The view is reset and filed under the current selectedType, so it must belong to that
		/// category.
		/// </summary>
		public void StoreItem(RecyclableListView.RecyclableListItemBase item)
		{
			item.Clear();
			switch (this.selectedType)
			{
			case BuildingType.Metropolis:
				this._poolC.Add(item as UIBuildingListItem);
				break;
			case BuildingType.Extractor:
				this._poolE.Add(item as UIBuildingListItem);
				break;
			case BuildingType.Factory:
				this._poolF.Add(item as UIBuildingListItem);
				break;
			case BuildingType.Station:
				this._poolS.Add(item as UIBuildingListItem);
				break;
			case BuildingType.Tracks:
				this._poolT.Add(item as UIBuildingListItem);
				break;
			}
		}

		/// <summary>
		/// Reuses the oldest pooled view if there is one; otherwise it instantiates the template
		/// and returns its UIBuildingListItem component. For example, with two pooled views the
		/// first is taken and one remains.
		/// </summary>
		private UIBuildingListItem GetGO(List<UIBuildingListItem> pool, GameObject template)
		{
			UIBuildingListItem listItem = null;
			if (pool.Count > 0)
			{
				listItem = pool[0];
				pool.RemoveAt(0);
				return listItem;
			}
			// A fresh instance is not added to the pool here; it joins the pool only when
			// StoreItem takes it back.
			return UnityEngine.Object.Instantiate<GameObject>(template).GetComponent<UIBuildingListItem>();
		}
	}
}

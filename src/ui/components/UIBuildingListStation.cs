using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using meldenex.utils;
using meldenex.ui;
using meldenex.control;
using meldenex.industry;
using meldenex.map;
using meldenex.industry.transport;

namespace meldenex.ui.components
{
    /// <summary>
    /// Lists one train station as a row that shows the station name and one small cell per train,
    /// arranged horizontally. Setup takes the cells from a static pool that every station row
    /// shares. It creates new cells from the TrainCell prefab only when the pool is empty. Clear
    /// hands every cell back to the pool and unbinds the station. Setup appends to the current
    /// cells, so the row must be cleared before it is set up for another station. A click selects
    /// the station's tile and moves the camera to it.
    /// </summary>
    public class UIBuildingListStation : UIBuildingListItem
    {
        public GameObject TrainCell;
        public TextMeshProUGUI title;
        public HorizontalLayoutGroup HList;

        private TrainStation trainStation;

        private List<UIBuildingListStationItem> _trains;
        /// <summary>
        /// This pool is static, so cells freed by one station row can be reused by any other.
        /// Pooled cells are deactivated and keep their old parent until Setup reparents them.
        /// </summary>
        private static List<UIBuildingListStationItem> _pool = new List<UIBuildingListStationItem>();

        public override void Init()
        {
            base.Init();
            _trains = new List<UIBuildingListStationItem>();
        }

        public override void Clear()
        {
            base.Clear();
            ClearTrains();
            trainStation = null;
        }

        public void Setup(TrainStation trainStation)
        {
            this.trainStation = trainStation;
            title.text = trainStation.name;

            UIBuildingListStationItem item;
            // The loop runs to numTrains and indexes trains directly, so the trains collection
            // must hold at least numTrains entries.
            for(int i = 0; i < trainStation.numTrains; i++)
            {
                item = GetSlot();
                item.Setup(trainStation.trains[i].name);
                // Passing false keeps the cell's local layout values instead of preserving its
                // world position when it moves under the list.
                item.transform.SetParent(HList.transform, false);
                _trains.Add(item);
            }

            // Recomputes the horizontal layout input after the cells are added, so the group's
            // preferred width includes them.
            HList.CalculateLayoutInputHorizontal();
        }

        public void ClearTrains()
        {
            // _trains is created only in Init, so this check lets Clear run on a row that was
            // never initialised.
            if(_trains != null)
            {
                for (int i = 0, n = _trains.Count; i < n; i++)
                {
                    ReturnSlot(_trains[i]);
                }

                _trains.Clear();
            }
        }

        protected override void OnClick()
        {
            GameControl.game.OnSelectTile(trainStation.tile);
            GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(trainStation.tile.coords.row, trainStation.tile.coords.col));
        }

        internal UIBuildingListStationItem GetSlot()
        {
            UIBuildingListStationItem item = null;
            if(_pool.Count > 0)
            {
                // Takes the first pooled cell and reactivates it. Removing at index 0 shifts the
                // remaining entries down.
                item = _pool[0];
                _pool.RemoveAt(0);
                item.gameObject.SetActive(true);
                return item;
            }

            return Instantiate(TrainCell).GetComponent<UIBuildingListStationItem>();
        }

        internal void ReturnSlot(UIBuildingListStationItem item)
        {
            item.gameObject.SetActive(false);
            _pool.Add(item);
        }
    }
}

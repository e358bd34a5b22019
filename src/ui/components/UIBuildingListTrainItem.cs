using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using TMPro;

using meldenex.utils;
using meldenex.ui;
using meldenex.ui.building;
using meldenex.control;
using meldenex.industry;
using meldenex.map;
using meldenex.data;

using meldenex.industry.transport;
using meldenex.ui.panels;

namespace meldenex.ui.components
{
    /// <summary>
    /// Shows one train as a list row. The row has a storage bar, upgrade cost, the storage gained
    /// by the next purchase, an upgrade button that is enabled only when the player can pay, one
    /// entry per cargo item, and a no-route marker. The cargo entries are borrowed from the station
    /// controls through GetCargo and ReturnCargo. Every tick and every Clear gives them all back
    /// before any are borrowed again. The Update button upgrades the train through GameControl. The
    /// Edit button and clicking the row both select the train in the game UI. Init must run before
    /// Setup because it creates the cargo list.
    /// </summary>
    public class UIBuildingListTrainItem : UIBuildingListItem
    {
        public Button Edit;
        public VerticalLayoutGroup VList;
        public TextMeshProUGUI labelTrain;
        public TextMeshProUGUI labelUpdateCost;
        public TextMeshProUGUI labelStorageGain;
        public Button buttonUpdateTrain;
        public UIResourceStorage storage;
        public GameObject noRoute;
        public UI_ScrollRectOcclusion occlusion;

        public Train train;
        private List<UICargo> _cargo;



        public override void Init()
        {
            base.Init();
            _cargo = new List<UICargo>();
            buttonUpdateTrain.onClick.AddListener(() => { OnTrainEvent(TrainEventType.Update); });
            Edit.onClick.AddListener(() => { OnTrainEvent(TrainEventType.Edit); });
        }

        internal void Setup(Train train)
        {
            this.train = train;
            labelTrain.text = train.name;
            TickUpdate();
        }

        public override void Clear()
        {
            base.Clear();
            // Clear returns the borrowed cargo entries but keeps the train reference.
            ClearCargo();
        }

        private void ClearCargo()
        {
            // _cargo exists only after Init, so this check lets Clear run on an uninitialised row.
            if(_cargo != null)
            {
                for(int i = 0, n = _cargo.Count; i < n; i++)
                {
                    ReturnCargo(_cargo[i]);
                }

                _cargo.Clear();
            }
        }

        public override void TickUpdate()
        {
            if(!gameObject.activeSelf)
            {
                return;
            }

            storage.SetStorage(train.weight, train.weightLimit);
            labelUpdateCost.text = train.updateCost.FormatNumber(true);
            // The gain is the limit at the current level plus the buy amount, minus today's limit.
            // For example, at level 5 with a buy amount of 10, it is GetTrainLimit(15) minus
            // weightLimit, prefixed with "+".
            labelStorageGain.text = "+" + (GameControl.game.values.GetTrainLimit(train.level + GameControl.game.GetBuyAmount(train.level)) - train.weightLimit).FormatNumber(true);
            // The button is enabled only when the upgrade cost is no more than the map's cash.
            buttonUpdateTrain.interactable = train.updateCost <= GameControl.game.map.cash;

            // All entries are returned before any are rebuilt, so the row always shows exactly as
            // many entries as train.cargo holds and never repeats one from the previous tick.
            ClearCargo();

            if (train.cargo.Count > 0)
            {

                UICargo item;
                for(int i = 0, n = train.cargo.Count; i < n; i++)
                {
                    item = GetCargo();
                    item.Setup(train.cargo[i]);
                    item.gameObject.transform.SetParent(VList.transform, false);
                    _cargo.Add(item);
                }

                // The layout recalculation and the occlusion reset run only when cargo was added.
                // With no cargo, the list is left empty.
                VList.CalculateLayoutInputVertical();
                occlusion.Init();
            }

            noRoute.SetActive(!train.hasPath);
        }

        protected override void OnClick()
        {
            OnTrainEvent(TrainEventType.Edit);

            // The edit selection above always happens. The camera moves only when the train
            // currently occupies a tile.
            if (train.currenTile != null)
            {
                GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(train.currenTile.coords.row, train.currenTile.coords.col));
            }
            
        }

        private void OnTrainEvent(TrainEventType type)
        {
            switch (type)
            {
                case TrainEventType.Update:
                    GameControl.game.UpdateTrain(train);
                    break;
                case TrainEventType.Edit:
                    GameControl.game.uiGame.SelectTrain(train);
                    break;
            }
        }


        /// <summary>
        /// Entries come from the station controls' pool rather than being created here, so
        /// ownership stays with that pool.
        /// </summary>
        internal UICargo GetCargo()
        {
            return GameControl.game.uiGame.controls.station.GetCargo();
        }

        internal void ReturnCargo(UICargo item)
        {
            GameControl.game.uiGame.controls.station.ReturnCargo(item);
        }
    }
}

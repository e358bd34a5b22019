/*
 * Lists a station's trains as pooled UITrainControl rows under VList and forwards each row's
 * selection to the trainSelected event; the Create button forwards a null train with the Create
 * event type. Each tick refreshes every row and re-prices the Create button, comparing a cost
 * based on the number of trains on the map against current cash. Cargo cells come from a pool kept
 * in a static list, so all station panels share it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data.location;

namespace meldenex.ui
{
    public class UIStation : MonoBehaviour, ITickable
    {
        public ui.components.UITrainControl.TrainEvent trainSelected;

        public GameObject TrainControl;
        public GameObject CargoCell;
        public Button Create;
        public TextMeshProUGUI CreateCost;

        public ScrollRect ItemsScroll;
        public VerticalLayoutGroup VList;
        private List<components.UITrainControl> _pool;
        private List<components.UITrainControl> _trains;
        /// <summary>
        /// Static, so it is shared by every UIStation and survives Clear and Setup.
        /// </summary>
        private static List<ui.components.UICargo> _cargopool = new List<components.UICargo>();

        public industry.TrainStation trainStation;
        public ui.components.UIHeader Header;
        private void Awake()
        {
            _pool = new List<components.UITrainControl>();
            _trains = new List<components.UITrainControl>();

            Create.onClick.AddListener(()=> {OnTrainSelected(null,TrainEventType.Create);});
        }

        public void Setup(industry.TrainStation trainStation)
        {
            // Existing rows are pooled first, so only this station's numTrains rows stay listed.
            Clear();
            this.trainStation = trainStation;
            ui.components.UITrainControl train;
            for (int i = 0; i < trainStation.numTrains; i++)
            {
                train = GetSlot();
                train.Setup(this, trainStation.trains[i]);
                // Subscribed on each binding; ReturnSlot removes it, so a reused row does not
                // forward twice.
                train.trainSelected += OnTrainSelected;
                _trains.Add(train);
            }

            VList.CalculateLayoutInputVertical();

            UpdateCreate();
        }

        void UpdateCreate()
        {
            // The price depends on the count of all trains on the map, not on this station's
            // trains.
            double cost = GameControl.game.values.GetTrainBaseCost(GameControl.game.map.trains.Count);

            CreateCost.text = utils.Formater.FormatNumber(cost, true);
            Create.interactable = cost <= GameControl.game.map.cash;
        }

        public void AddTrain(meldenex.industry.transport.Train train)
        {
            ui.components.UITrainControl newTrain = GetSlot();
            newTrain.Setup(this, train);
            newTrain.trainSelected += OnTrainSelected;
            _trains.Add(newTrain);
            VList.CalculateLayoutInputVertical();

            UpdateCreate();
        }

        private void OnTrainSelected(components.UITrainControl train, TrainEventType type)
        {
            // fire here
            if(trainSelected != null)
            {
                // Rows report through this method, so listeners subscribe only to trainSelected
                // instead of to each row.
                trainSelected(train,type);
            }
        }

        public void TickUpdate()
        {
            for(int i = _trains.Count-1; i >= 0; i--)
            {
                _trains[i].TickUpdate();
            }
            UpdateCreate();
        }


        public void Clear()
        {
            if (_trains != null)
            {
                for (int i = 0, count = _trains.Count; i < count; i++)
                {
                    ReturnSlot(_trains[i]);
                }

                _trains.Clear();
            }

        }


        private components.UITrainControl GetSlot()
        {
            components.UITrainControl item = null;
            if (_pool.Count > 0)
            {
                item = _pool[0];
                _pool.RemoveAt(0);
                // Reused rows are reparented with worldPositionStays false, the same way as fresh
                // ones below.
                item.gameObject.transform.SetParent(VList.transform, false);
                item.gameObject.SetActive(true);

                return item;
            }

            GameObject go = GameObject.Instantiate(TrainControl);
            go.transform.SetParent(VList.transform, false);
            return go.GetComponent<ui.components.UITrainControl>();
        }

        private void ReturnSlot(components.UITrainControl item)
        {
            // Unsubscribing before pooling keeps exactly one handler per active row.
            item.trainSelected -= OnTrainSelected;
            item.gameObject.SetActive(false);
            _pool.Add(item);
        }

        public ui.components.UICargo GetCargo()
        {
            ui.components.UICargo item = null;
            if (_cargopool.Count > 0)
            {
                item = _cargopool[0];
                _cargopool.RemoveAt(0);
                item.gameObject.SetActive(true);
                return item;
            }

            // New cargo cells are not parented here, unlike train rows.
            GameObject go = GameObject.Instantiate(CargoCell);
            return go.GetComponent<ui.components.UICargo>();
        }

        public void ReturnCargo(ui.components.UICargo item)
        {
            item.gameObject.SetActive(false);
            _cargopool.Add(item);
        }
    }
}

/*
 * Builds the construction menu for the selected tile. Its buttons raise buildingTypeSelected with
 * a building type, and the Special button maps to Warehouse. Open shows the extractor button and
 * its price when the tile has access. Otherwise it shows the access panel with the tile's
 * friendliness level. TickUpdate reprices the station and track buttons against current cash. The
 * metropolis button moves the camera to the area's metropolis and selects its tile.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using meldenex.data;
using meldenex.data.location;
using meldenex.map;
using meldenex.control;
using meldenex.utils;

namespace meldenex.ui.components
{
    public class UICreate : UIVisible
    {
        public delegate void BuildingTypeSelected(BuildingType type);

        public BuildingTypeSelected buildingTypeSelected;

        public Image ExtractorIcon;

        public Button Extractor;
        public TextMeshProUGUI ExtractorLabel;
        public Button Factory;
        public Button Special;
        public Button Station;
        public TextMeshProUGUI StationLabel;
        public Button Track;
        public TextMeshProUGUI TrackLabel;
        public Button ViewMetropolis;

        public GameObject Access;
        public TextMeshProUGUI Friendliness;

        private void Awake()
        {
            // The lambdas call buildingTypeSelected without a null check, so a handler must be
            // assigned before any button is clicked.
            Extractor.onClick.AddListener(() => { buildingTypeSelected(BuildingType.Extractor); });
            Factory.onClick.AddListener(() => { buildingTypeSelected(BuildingType.Factory); });
            Special.onClick.AddListener(() => { buildingTypeSelected(BuildingType.Warehouse); });
            Station.onClick.AddListener(() => { buildingTypeSelected(BuildingType.Station); });
            Track.onClick.AddListener(() => { buildingTypeSelected(BuildingType.Tracks); });
            ViewMetropolis.onClick.AddListener(OnViewMetropolis);
        }


        private void OnViewMetropolis()
        {
            Tile tile = GameControl.game.currentTile;

            // When the area has no metropolis, the button does nothing.
            if (tile.area.hasMetropolis)
            {
                GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(tile.area.metropolis.tile.coords.row, tile.area.metropolis.tile.coords.col));
                GameControl.game.OnSelectTile(tile.area.metropolis.tile);
            }
        }

        public void Open()
        {
            Tile tile = GameControl.game.currentTile;

            if (tile.hasAccess)
            {
                Extractor.gameObject.SetActive(true);
                Access.gameObject.SetActive(false);

                double cost;
                int count = 0;
                // Counts the existing extractors that mine the tile's resource. The price is for
                // the next one, so with two such extractors the cost is
                // GetExtractorBaseCost(baseCost, 3).
                for (int i = GameControl.game.map.extractorsBuildings.Count - 1; i >= 0; --i)
                {
                    if (GameControl.game.map.extractorsBuildings[i].resource.type == tile.resource.type)
                        count++;
                }

                cost = GameControl.game.values.GetExtractorBaseCost(GameControl.game.map.mapValues.techValues.resources[tile.resource.type].baseCost, count + 1);
                ExtractorLabel.text = cost.FormatNumber(true);

                // The extractor button is enabled only when the price is no more than cash. It is
                // checked only when the menu opens, not on later ticks.
                Extractor.interactable = cost <= GameControl.game.map.cash;
            }
            else
            {
                Extractor.gameObject.SetActive(false);
                Access.gameObject.SetActive(true);
                Friendliness.text = tile.friendlinessLevel.ToString();
            }

            gameObject.SetActive(true);
        }

        public void TickUpdate()
        {

            // Station and track prices depend on how many stations and tracks already exist on the
            // map. Each button is enabled only while its price is no more than cash.
            double cost = GameControl.game.values.GetStationBaseCost(GameControl.game.map.trainStations.Count);
            StationLabel.text = cost.FormatNumber(true);
            Station.interactable = cost <= GameControl.game.map.cash;

            cost = GameControl.game.values.GetTracksBaseCost(GameControl.game.map.trainTracks.Count);
            TrackLabel.text = cost.FormatNumber(true);
            Track.interactable = cost <= GameControl.game.map.cash;
        }
    }
}

/*
 * Holds Image and Sprite references set in the Unity inspector for screens, buttons, building
 * panels and icons. It has no methods, so other code reads these public fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.assets.values
{
    public class UIReplace : MonoBehaviour
    {

        public Image WelcomeBG;
        public Image ResetPanelBG;
        public Image TaskButton;
        public Image CreateExtractor;
        public Image CreateFactory;
        public Image CreateSpecial;
        public Image CreateStation;
        public Image CreateTracks;
        public Image FabricatorType;
        public Image WarehouseType;
        public Image LaunchPadType;
        public Image ExtractorBG;
        public Image FactoryBG;
        public Image TrainStationBG;
        public Image CityBackBG;
        public Image CityFrontBG;
        public Image FabricatorBG;
        public Image FabricatorBackBG;
        public Image LaunchPadBG;
        public Image WarehouseBG;
        public Image StationTrain;
        public Image TechExtractor;
        public Image TrainStationSelect;

        /// <summary>
        /// These fields hold sprite assets, while the Image fields above point at UI components in
        /// the scene.
        /// </summary>
        public Sprite CityIcon;
        public Sprite ExtractorIcon;
        public Sprite FactoryIcon;
        public Sprite TrainIcon;
        public Sprite TrainSWNE;
        public Sprite StationIcon;

    }
}

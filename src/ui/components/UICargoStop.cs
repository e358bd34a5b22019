using UnityEngine;
using UnityEngine.UI;

using TMPro;
using meldenex.data;
using meldenex.industry.transport;
using meldenex.control;
using meldenex.ui.panels;

namespace meldenex.ui.components
{
    /// <summary>
    /// Shows one stop of a train's route as a recyclable row. It has source and target panels
    /// chosen by building type, the material icon, both names, a check mark for an enabled stop,
    /// and a status icon and text for the stop's warning. Setup binds the stop and ends with
    /// TickUpdate, so the status appears straight away. Later ticks refresh only the check mark and
    /// the warning. Clicking the row passes this row to the stopSelected delegate when one is
    /// attached.
    /// </summary>
    public class UICargoStop : RecyclableListView.RecyclableListItemBase, ITickable
    {
        /// <summary>
        /// Subscribers receive the row itself, and can read trainStop from it to learn which stop
        /// was chosen.
        /// </summary>
        public delegate void StopSelected(UICargoStop stop);
        public StopSelected stopSelected;



        public GameObject checkMark;

        public Image sourcePanel;
        public Image targetPanel;
        public Image sourceMaterial;
        public Image warningIcon;

        public TextMeshProUGUI source;
        public TextMeshProUGUI target;
        public TextMeshProUGUI warning;

        public Button clickArea;

        /// <summary>
        /// Hidden from the Inspector. It is set only through Setup and must be set before
        /// TickUpdate runs.
        /// </summary>
        [HideInInspector]
        public TrainStop trainStop;

        private void Awake()
        {
            clickArea.onClick.AddListener(() => {
                // With no handler attached, a click is simply ignored.
                if(stopSelected != null)
                {
                    stopSelected(this);
                }
            });
        }

        public void Setup(TrainStop trainStop)
        {
            this.trainStop = trainStop;

            sourcePanel.sprite = GetSprite(trainStop.source.type);
            targetPanel.sprite = GetSprite(trainStop.target.type);
            sourceMaterial.sprite = GameControl.game.values.resourceIcons.ResolveType(trainStop.type);

            source.text = trainStop.source.name;
            target.text = trainStop.target.name;

            TickUpdate();
        }

        /// <summary>
        /// Factory, Metropolis, Unlock and LaunchPad each have their own panel sprite. Fabricator,
        /// Extractor and any other type all use the extractor sprite.
        /// </summary>
        private Sprite GetSprite(BuildingType type)
        {
            switch(type)
            {
                case BuildingType.Factory:
                    return GameControl.game.values.commonGraphicAssets.spriteCargoItemFactory;
                case BuildingType.Metropolis:
                    return GameControl.game.values.commonGraphicAssets.spriteCargoItemCity;
                case BuildingType.Unlock:
                    return GameControl.game.values.commonGraphicAssets.spriteCargoItemUnlock;
                case BuildingType.LaunchPad:
                    return GameControl.game.values.commonGraphicAssets.spriteCargoItemLaunchPad;
                case BuildingType.Fabricator:
                case BuildingType.Extractor:
                default:
                    return GameControl.game.values.commonGraphicAssets.spriteCargoItemExtractor;
            }
        }

        public void TickUpdate()
        {
            // The check mark is visible exactly when the stop is enabled.
            checkMark.SetActive(trainStop.enabled);

            // Full target or train shows red, almost full shows yellow, and no materials or a
            // disabled stop shows green. Error shows the off sprite, and None shows the plain
            // cargo sprite with the OK text. A value not listed here leaves the previous icon and
            // text in place.
            switch (trainStop.warning)
            {
                case TrainWarningType.None:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteCargo;
                    warning.text = UITrain.OK;
                    break;
                case TrainWarningType.TargetFull:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningRed;
                    warning.text = UITrain.TargetFull;
                    break;
                case TrainWarningType.TargetAlmostFull:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningYellow;
                    warning.text = UITrain.TargetAlmostFull;
                    break;
                case TrainWarningType.NoMaterialsAvailable:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningGreen;
                    warning.text = UITrain.NoMaterialsAvailable;
                    break;
                case TrainWarningType.DisabledStop:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningGreen;
                    warning.text = UITrain.DisabledStop;
                    break;

                case TrainWarningType.TrainFull:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningRed;
                    warning.text = UITrain.TrainFull;
                    break;

                case TrainWarningType.TrainAlmostFull:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteWarningYellow;
                    warning.text = UITrain.TrainAlmostFull;
                    break;

                case TrainWarningType.Error:
                    warningIcon.sprite = GameControl.game.values.commonGraphicAssets.spriteOff;
                    warning.text = UITrain.ERROR;
                    break;
            }
        }
    }
}

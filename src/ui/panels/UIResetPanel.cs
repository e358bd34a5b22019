/*
 * Shows what a launch pad earns: the rocket count, and the tech points worth on the current map
 * area. Only Earth earns points, at rockets times the map's per-rocket value; every other area
 * shows zero. The panel appears one second after Open through a DOTween delayed call, and Close
 * hides it.
 */
using DG.Tweening;
using TMPro;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.utils;

using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIResetPanel : MonoBehaviour
    {
        public TextMeshProUGUI rocketsAmount;
        public TextMeshProUGUI techpointsAmount;

        public Button Close;

        public UIResetPanel()
        {
        }

        public void Awake()
        {
            Close.onClick.AddListener(OnClose);
        }

        public void Open(LaunchPad launchPad)
        {
            double techAmount = 0;

            switch (GameControl.game.map.mapArea)
            {
                case MapAreaType.Earth:
                    // e.g. 4 rockets at 250 per rocket give 1000; the other areas leave techAmount
                    // at 0.
                    techAmount = launchPad.rockets * GameControl.game.map.mapValues.SpecialCashPerRocket;
                    break;
                case MapAreaType.Moon:
                    break;
                case MapAreaType.Mars:
                    break;
                case MapAreaType.Space:
                    break;
                case MapAreaType.Jupiter:
                    break;
                case MapAreaType.Alien:
                    break;
                case MapAreaType.Dimension:
                    break;
            }


            rocketsAmount.text = Formater.FormatNumber(launchPad.rockets, true);
            techpointsAmount.text = Formater.FormatNumber(techAmount, true);

            // Both labels are filled before the delayed show, so the panel appears with current
            // values.
            DOVirtual.DelayedCall(1f, delegate() { gameObject.SetActive(true); });

        }

        void OnClose()
        {
            gameObject.SetActive(false);
        }
    }
}

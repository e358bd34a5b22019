/*
 * A single train-name cell inside a station row. Setup only copies the given name into its label.
 */
using UnityEngine;

using TMPro;

using meldenex.utils;
using meldenex.ui;
using meldenex.control;
using meldenex.industry;
using meldenex.map;
using meldenex.data;
using meldenex.industry.transport;

namespace meldenex.ui.components
{
    public class UIBuildingListStationItem : MonoBehaviour
    {
        public TextMeshProUGUI title;


        public void Setup(string name)
        {
            title.text = name;
        }
    }
}

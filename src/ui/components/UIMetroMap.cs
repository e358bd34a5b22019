/*
 * Only holds an inspector-assigned array of GameObjects named stopsAndWarnings.
 */
using UnityEngine;

namespace meldenex.ui.components {
    public class UIMetroMap : MonoBehaviour {
        public GameObject[] stopsAndWarnings;
    }
}

/*
 * Holds only a public UIHeader reference and defines no behaviour.
 */
using UnityEngine;
using meldenex.control;
using meldenex.ui.components;

namespace meldenex.ui
{
    public class UITracks : MonoBehaviour
    {
        public UIHeader Header;
    }
}

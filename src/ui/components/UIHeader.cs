/*
 * Header whose destroy button opens the game's delete confirmation; the binding happens in Awake,
 * so GameControl.game.uiGame must already exist then.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;


namespace meldenex.ui.components {
    public class UIHeader : MonoBehaviour {
        public TextMeshProUGUI Name;
        public Button          buttonDestroyBuilding;

        void Awake() {
            buttonDestroyBuilding.onClick.AddListener(GameControl.game.uiGame.OpenDeleteConfirm);
        }
    }
}

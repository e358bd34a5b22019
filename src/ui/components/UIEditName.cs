/*
 * Edits the current building's name in a popup: Edit opens the panel with the name from
 * GameControl and focuses the input field, and both ending the edit and pressing Close write the
 * field's text back through SetBuildingName before hiding the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.components {
    public class UIEditName : MonoBehaviour {
        public GameObject EditName;
        public Button     Edit;
        public Button     Close;
        public TMP_InputField NewName;

        void Awake() {
            NewName.onEndEdit.AddListener(OnSubmit);
            Close.onClick.AddListener(OnClose);
            Edit.onClick.AddListener(OnEdit);
            EditName.SetActive(false);
        }

        void OnSubmit(string text) {
            GameControl.game.SetBuildingName(text);
            EditName.SetActive(false);
        }

        void OnEdit() {
            EditName.SetActive(true);
            NewName.text = GameControl.game.GetBuildingName();
            // Selecting and activating the field lets the player type at once without tapping it
            // first.
            EventSystem.current.SetSelectedGameObject(NewName.gameObject);
            NewName.ActivateInputField();
        }

        void OnClose() {
            GameControl.game.SetBuildingName(NewName.text);
            EditName.SetActive(false);
        }
    }
}

/*
 * Runs a rename prompt: the input field is prefilled by Open, and the confirm button is usable
 * only while the field is not empty. Confirm raises the parameterless confirmed delegate, and
 * close only hides the prompt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIRenameBuilding : MonoBehaviour
    {
        public Confirmed confirmed;
        public InputField newName;
        public Button confirm;
        public Button close;

        public UIRenameBuilding()
        {
        }

        void Awake()
        {
            // Both buttons are optional, so listeners are added only for the ones that are
            // assigned.
            if (confirm != null)
            {
                confirm.onClick.AddListener(() =>
                {
                    confirmed();
                });
            }
            if (close != null)
            {
                close.onClick.AddListener(() =>
                {
                    OnClose();
                });
            }

            newName.onValueChanged.AddListener(OnChange);
        }

        void OnChange(string text)
        {
            // Empty text disables confirm; any character enables it.
            confirm.interactable = text.Length > 0;
        }

        public void Open(string name)
        {
            // Setting the text raises onValueChanged, so OnChange updates confirm to match the
            // prefilled name; the prompt is not activated here.
            newName.text = name;
        }

        void OnClose()
        {
            gameObject.SetActive(false);
        }

        public delegate void Confirmed();
    }
}

/*
 * A tab button for one tech type: the Button on the same GameObject is fetched lazily and cached,
 * Awake subscribes to it, and a click passes TechType to itemSelected, which uses UITechItem's
 * delegate type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.components {
	public class UITechItemTab : MonoBehaviour {
        public UITechItem.ItemSelected itemSelected;
		public Image	   Icon;
		public TextMeshProUGUI Label;

		public ResourceType TechType;

		Button _tabButton;

		public Button tabButton {
			get {
				// GetComponent runs only while the cache is null, so the lookup happens once when
				// a Button is present.
				if (_tabButton == null) {
					_tabButton = GetComponent<Button>();
				}
				return _tabButton;
			}
		}

		void Awake() {
            tabButton.onClick.AddListener(OnClick);
		}

        void OnClick() {
            if (itemSelected != null) {
                itemSelected.Invoke(TechType);
            }
        }
    }
}

/*
 * Lets the player switch between the Earth and Mars map areas. Tapping either button calls
 * GameControl.ChangeMap and closes the panel. Open enables the animator and makes Mars tappable
 * only when GameControl's maps hold a non-null Mars entry.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.ui.components;

namespace meldenex.ui.panels
{
    public class UISpaceMap : UIWindow
    {
        public Animator animator;

        public UITapButton earth;
        public UITapButton mars;

        public Button close;

		// Use this for initialization
		void Start ()
        {
            this.close.onClick.AddListener(CloseWindow);

            this.earth.onClick.AddListener(() => { this.SetMap(MapAreaType.Earth); });
            this.mars.onClick.AddListener(() => { this.SetMap(MapAreaType.Mars); });
        }

        private void SetMap(MapAreaType mapArea)
        {
            GameControl.game.ChangeMap(mapArea);

            this.CloseWindow();
        }

        public void Open()
        {
            this.OpenWindow();
            this.animator.enabled=true;
            this.gameObject.SetActive(true);

            // ContainsKey is checked first so the indexer does not throw when no Mars entry was
            // ever added.
            this.mars.interactable = GameControl.game.maps.ContainsKey(MapAreaType.Mars) && GameControl.game.maps[MapAreaType.Mars] != null;
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            this.gameObject.SetActive(false);
            // The animator runs only while the panel is open, from Open until CloseWindow.
            this.animator.enabled=false;
        }

    }
}

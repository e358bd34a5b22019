/*
 * Keeps at most one task overlay active. Show hides the previous overlay, then activates the one
 * for the given type. Only Tutorial maps to an object, so any other type just hides the current
 * overlay.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.ui.components;
using meldenex.utils;


namespace meldenex.ui.overlays
{
	public class UITaskOverlays : MonoBehaviour
	{
		public UIZeppelinCrate ZeppelinCrate;
        public UITutorial Tutorial;

        public GameObject NoSpecialCash;

		private GameObject current;
        
        public void Show(TaskOverlayType type)
		{
			if (this.current != null)
			{
				this.current.SetActive(false);
				this.current = null;
			}
			switch (type)
			{
			case TaskOverlayType.Tutorial:
				this.current = this.Tutorial.gameObject;
				break;
			}
			if (this.current != null)
			{
				this.current.SetActive(true);
			}
		}
    }
}

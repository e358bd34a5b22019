/*
 * Drops a crate in with a bounce, waits briefly and then hands over the reward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.utils;

namespace meldenex.ui.overlays
{
	public class UIZeppelinCrate : MonoBehaviour
	{
		public Image Crate;

		public void Show()
		{
			base.gameObject.SetActive(true);
			// From() makes the tween start at the given point and end at the crate's current
			// place. On a 1080-high screen it starts at y 412 (1080 / 2 - 128).
			this.Crate.rectTransform.DOAnchorPos(new Vector2(0f, Screen.height / 2 - 128), 1f, true).From<Tweener>().SetEase(Ease.OutBounce).OnComplete(new TweenCallback(this.OnCrateReady));
		}

		private void OnCrateReady()
		{
			DOVirtual.DelayedCall(0.3f, delegate
			{
				this.OnShowReward();
			}, true);
		}

		private void OnShowReward()
		{
			base.gameObject.SetActive(false);
			GameControl.game.ZeppelinReward();
		}

	}
}

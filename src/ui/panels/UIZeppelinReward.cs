/*
 * Reward popup with a wheel spin for a second reward. Open shows the first amount, resets the
 * wheel and asks the game server whether a spin is available; OnRewardAvailable then enables or
 * labels the watch-ad button. GetSecondReward asks the server to collect, and OnRewardCollected
 * picks the wheel slot for the returned reward code. It then spins the wheel and steps a light
 * around it. ShowReward reveals the prize when the spin ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.ui.components;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.panels
{
	public class UIZeppelinReward : UIReward
	{
		public Sprite SpriteColas;
		public Sprite SpriteCrystal;
		public Sprite SpriteGold;
		public Animator animator;
		public RectTransform Panel;
		public UITaskReward Reward2;
		public GameObject ClickBlock;
		public GameObject Wheel;
		public GameObject Light;
		/// <summary>
		/// The wheel is treated as eight 45-degree slots (0 to 7), and each spin makes three full
		/// turns before landing.
		/// </summary>
		private int fullCircles = 3;
		private int degrees = 45;

		public void Open(string amount)
		{
			gameObject.SetActive(true);
			OpenWindow();
			animator.SetBool("popup", true);
			Reward1.label.text = amount;
			GameControl.game.PlayFantastic();
			Reward2.gameObject.SetActive(false);
			ClickBlock.SetActive(false);
			Light.SetActive(false);
			Wheel.transform.rotation = Quaternion.identity;
			// The button stays disabled until the server callback confirms a spin is available.
			WatchAd.interactable = false;
			GameControl.game.gameSparks.CheckZeppelinReward(false, OnRewardAvailable);
		}

		public override void OnCloseWindow()
		{
			CloseWindow();
			gameObject.SetActive(false);
			animator.SetBool("popup", false);
		}

		public void OnRewardAvailable(bool available, string reward, int elapsedLast = 0)
		{
			if (available && AndroidAdsControl.ads.AdAvailable)
			{
				WatchAdLabel.text = "Watch Video\nTo Spin";
				WatchAd.interactable = true;
			}
			else
			{
				// With no elapsed value the spin is shown as unavailable; otherwise the wait is
				// 480 minus elapsedLast, so 120 elapsed shows FormatTimeSingle(360).
				if (elapsedLast == 0)
				{
					WatchAdLabel.text = "Spin Not\nAvailable";
				}
				else
				{
					WatchAdLabel.text = "Next Spin\nin " + Formater.FormatTimeSingle(480 - elapsedLast);
				}
				WatchAd.interactable = false;
			}
		}

		public void GetSecondReward()
		{
			GameControl.game.gameSparks.CheckZeppelinReward(true, OnRewardCollected);
		}

		public void OnRewardCollected(bool available, string reward, int elapsedLast = 0)
		{
			// Crystal and cola codes have fixed slots 2 and 6; every other code shows gold and
			// lands on a random slot other than those two.
			int slot = 0;
			if (available)
			{
				switch (reward)
				{
				case "TC1":
					Reward2.icon.sprite = SpriteCrystal;
					Reward2.label.text = "+1";
					slot = 2;
					break;
				case "COLA10":
					Reward2.icon.sprite = SpriteColas;
					Reward2.label.text = "+10";
					slot = 6;
					break;
				default:
					Reward2.icon.sprite = SpriteGold;
					// The gold amount is 0.123 times the session cash.
					Reward2.label.text = Formater.FormatNumber(GameControl.game.map.cashSession * 0.123f, true);
					do
					{
						slot = Random.Range(0, 8);
					}
					while (slot == 2 || slot == 6);
					break;
				}
				// Slot 2 gives 3×360 + 2×45 + 5 + a random 10 to 30, which is 1185 up to 1215
				// degrees, so the wheel stops well inside the slot.
				float targetAngle = this.fullCircles * 360 + slot * this.degrees + 5f + Random.Range(10f, 30f);
				Wheel.transform.DORotate(new Vector3(0f, 0f, targetAngle), 5f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(new TweenCallback(ShowReward));
				// The light runs from 0 to -1065 degrees over 4.9 seconds, finishing just before
				// the 5-second wheel tween.
				DOVirtual.Float(0f, -(float)fullCircles * 355, 4.9f, new TweenCallback<float>(OnLightTurn)).SetEase(Ease.Linear);
				Light.SetActive(true);
				// ClickBlock stays on until ShowReward, which blocks input while the wheel turns.
				ClickBlock.SetActive(true);
			}
			else
			{
				Reward2.gameObject.SetActive(false);
				WatchAdLabel.text = "Not Available";
			}
		}

		private void OnLightTurn(float angle)
		{
			// Snaps the light to whole 21.17-degree steps: an angle of -50 floors to step -3,
			// giving -63.51 degrees.
			int step = Mathf.FloorToInt(angle / 21.17f);
			Light.transform.rotation = Quaternion.Euler(0f, 0f, step * 21.17f);
		}

		private void ShowReward()
		{
			Reward2.gameObject.SetActive(true);
			// From() makes the reward grow from scale 0 to its current scale with a bounce.
			Reward2.transform.DOScale(0f, 1f).From().SetEase(Ease.OutBounce);
			GameControl.game.gameSparks.UpdatePlayer();
			ClickBlock.SetActive(false);
			Light.transform.rotation = Quaternion.identity;
		}

		protected override void OnWatchAd()
		{
			this.WatchAd.interactable = false;
			AndroidAdsControl.ads.ShowAd(AdRewardType.Zeppelin);
		}
	}
}

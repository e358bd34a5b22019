/*
 * Drives the fabricator panel, which moves between a select page and a drill page. Picking a drill
 * in a slot starts creation on the Fabricator and opens the drill page. While the fabricator is
 * gathering, TickUpdate shows how many engineers and ingredients are still needed. Once the
 * fabricator is ready, TickUpdate offers Create. Create builds the drill, plays an animation and
 * returns to the select page after a delay. Back cancels creation.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.industry;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui
{
	public class UIFabricator : MonoBehaviour, ITickable
	{
		public GameObject SelectPage;

		public GameObject DrillPage;

		public UIFabricatorSlot[] slots;

		public TextMeshProUGUI Engineers;

		public TextMeshProUGUI Ingredients1Title;

		public Image Ingredients1Icon;

		public TextMeshProUGUI Ingredients1Quantity;

		public TextMeshProUGUI Ingredients2Title;

		public Image Ingredients2Icon;

		public TextMeshProUGUI Ingredients2Quantity;

		public TextMeshProUGUI ScreenStatus;

		public Animator lightAnimator;

		public Animator createAnimator;

		public Image Drill;

		public Button Create;

		public GameObject Waiting;

		public Button Back;

		/// <summary>
		/// Set by Setup; TickUpdate and every handler read it, so Setup has to run before the panel
		/// ticks or a button is used.
		/// </summary>
		private Fabricator fabricator;

		private const string Ready = "Ready!";

		public void Awake()
		{
			// Starts on the select page; Setup then picks the page for the current fabricator
			// state.
			this.ShowSelect();
			foreach (UIFabricatorSlot slot in this.slots)
			{
				slot.drillSelected += new UIFabricatorSlot.DrillSelected(this.OnDrillSelect);
			}
			this.Create.onClick.AddListener(new UnityAction(this.OnCreate));
			this.Back.onClick.AddListener(new UnityAction(this.OnCancel));
		}

		public void Setup(Fabricator fabricator)
		{
			this.fabricator = fabricator;
			// A fabricator that is still gathering or already ready reopens on its drill page, not
			// on selection.
			if (fabricator.isGathering || fabricator.isReady)
			{
				this.ShowDrill();
			}
			else
			{
				this.ShowSelect();
			}
		}

		public void TickUpdate()
		{
			if (this.fabricator.isGathering)
			{
				// Amount still needed is the requirement minus the amount gathered: needing 10
				// engineers with 7 gathered shows "3", and any result at or below zero shows
				// Ready.
				long remaining = this.fabricator.resource.GetEngineers() - this.fabricator.engineers;
				if (remaining <= 0L)
				{
					this.Engineers.text = Ready;
				}
				else
				{
					this.Engineers.text = remaining.ToString();
				}
				remaining = this.fabricator.resource.GetIngredient1Quantity() - this.fabricator.requirement1;
				if (remaining <= 0L)
				{
					this.Ingredients1Quantity.text = Ready;
				}
				else
				{
					this.Ingredients1Quantity.text = remaining.ToString();
				}
				remaining = this.fabricator.resource.GetIngredient2Quantity() - this.fabricator.requirement2;
				if (remaining <= 0L)
				{
					this.Ingredients2Quantity.text = Ready;
				}
				else
				{
					this.Ingredients2Quantity.text = remaining.ToString();
				}
			}
			else
			{
				// Once ready, all three labels are pinned to Ready, the light flashes and Create
				// replaces the waiting indicator. If the fabricator is neither gathering nor
				// ready, nothing is updated.
				if (this.fabricator.isReady)
				{
					this.Engineers.text = Ready;
					this.Ingredients1Quantity.text = Ready;
					this.Ingredients2Quantity.text = Ready;
					this.lightAnimator.SetBool("flash", true);
					this.ScreenStatus.text = "Press Create!";
					this.Waiting.gameObject.SetActive(false);
					this.Create.gameObject.SetActive(true);
				}
			}
		}

		private void OnCreate()
		{
			if (this.fabricator.isReady)
			{
				this.fabricator.CreateDrill();
				this.lightAnimator.SetBool("flash", false);
				this.createAnimator.SetBool("create", true);
				this.ScreenStatus.text = "Drill ready for use!";
				// Back stays disabled until OnFinishCreate, so the player cannot cancel during the
				// creation animation.
				this.Back.interactable = false;
				this.Waiting.gameObject.SetActive(true);
				this.Create.gameObject.SetActive(false);
				// DOVirtual.DelayedCall with ignoreTimeScale true waits 4 seconds of real time,
				// even if the game's time scale changes.
				DOVirtual.DelayedCall(4f, new TweenCallback(this.OnFinishCreate), true);
			}
		}

		private void OnDrillSelect(ResourceType type)
		{
			// Creation starts on the model before ShowDrill, because ShowDrill reads the
			// fabricator's resource, drill type and state flags.
			this.fabricator.StartCreate(type);
			this.ShowDrill();
		}

		private void OnFinishCreate()
		{
			this.Back.interactable = true;
			this.createAnimator.SetBool("create", false);
			this.ShowSelect();
		}

		private void OnCancel()
		{
			// Switches to the select page before calling CancelCreate.
			this.ShowSelect();
			this.fabricator.CancelCreate();
		}

		private void ShowSelect()
		{
			this.SelectPage.SetActive(true);
			this.DrillPage.SetActive(false);
		}

		private void ShowDrill()
		{
			this.SelectPage.SetActive(false);
			this.DrillPage.SetActive(true);
			this.Ingredients1Title.text = TypeUtil.GetTypeString(this.fabricator.resource.GetIngredient1Type().ToString());
			this.Ingredients1Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(this.fabricator.resource.GetIngredient1Type());
			this.Ingredients2Title.text = TypeUtil.GetTypeString(this.fabricator.resource.GetIngredient2Type().ToString());
			this.Ingredients2Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(this.fabricator.resource.GetIngredient2Type());
			this.ScreenStatus.text = "Creating " + TypeUtil.GetTypeString(this.fabricator.resource.type.ToString()) + " drill!";
			this.Drill.sprite = GameControl.game.values.graphicAssets.GetDrill(this.fabricator.drillType);
			this.Waiting.gameObject.SetActive(this.fabricator.isGathering);
			this.Create.gameObject.SetActive(this.fabricator.isReady);
			// Fills the quantity labels at once instead of waiting for the next tick.
			this.TickUpdate();
		}
	}
}

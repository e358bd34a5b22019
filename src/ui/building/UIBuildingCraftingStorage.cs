/*
 * Shows a factory's ingredient storage in one or two crafting-storage views. Each view has its
 * upgrade cost, the limit gained by upgrading, and an upgrade button that is enabled by the money
 * passed in. Setup decides whether the second ingredient is shown, and it must run for the
 * building before TickUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry;
using meldenex.industry.buildings;
using meldenex.utils;
using TMPro;
using meldenex.assets;

namespace meldenex.ui.building
{
	public class UIBuildingCraftingStorage : MonoBehaviour
	{
		public UIResourceCraftingStorage crafting1;
		public UIResourceCraftingStorage crafting2;
		public RectTransform craftingPanel2;
		public TextMeshProUGUI labelStorageUpdate1;
		public TextMeshProUGUI labelStorageGain1;
		public Button buttonUpdateStorage1;
		public TextMeshProUGUI labelStorageUpdate2;
		public TextMeshProUGUI labelStorageGain2;
		public Button buttonUpdateStorage2;

		bool doubleIngredients;
		public void Setup(ExtractorBuilding building)
		{
			// The building must be a FactoryBuilding; otherwise the as cast gives null and reading
			// factoryResource throws.
			doubleIngredients = (building as FactoryBuilding).factoryResource.doubleIngredients;
			craftingPanel2.gameObject.SetActive(doubleIngredients);
			crafting2.gameObject.SetActive(doubleIngredients);
			buttonUpdateStorage2.gameObject.SetActive(doubleIngredients);
		}

		public void TickUpdate(double money, FactoryBuilding building)
		{
			var storage = building.factoryStorages[building.factoryResource.ingredient1.type];
			labelStorageUpdate1.text = Formater.FormatNumber(storage.updateCost);
			// Gain is the limit at level plus buy amount, minus the current limit. If the level is
			// 3 and GetBuyAmount returns 10, the gain is GetStorageLimit(13) minus limit.
			labelStorageGain1.text = "+" + Formater.FormatNumber(GameControl.game.values.GetStorageLimit(storage.level + GameControl.game.GetBuyAmount(storage.level)) - storage.limit);

			buttonUpdateStorage1.interactable = money >= storage.updateCost;
			// The crafting amount is the value UIResourceStorage compares with the limit to decide
			// whether to show its warning.
			crafting1.TickUpdate(building.craftingAmount1, storage);

			if (doubleIngredients)
			{
				storage = building.factoryStorages[building.factoryResource.ingredient2.type];
				labelStorageGain2.text = "+" + Formater.FormatNumber(GameControl.game.values.GetStorageLimit(storage.level + GameControl.game.GetBuyAmount(storage.level)) - storage.limit);

				labelStorageUpdate2.text = Formater.FormatNumber(storage.updateCost);
				buttonUpdateStorage2.interactable = money >= storage.updateCost;
				crafting2.TickUpdate(building.craftingAmount2, storage);
			}
		}
	}
  }

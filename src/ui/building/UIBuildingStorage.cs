/*
 * Refreshes a single-storage panel: the upgrade cost, the limit gained by upgrading (computed as
 * in the crafting panel), and the main storage view. Unlike the cost, the gain is written without
 * Formater.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry.buildings;
using meldenex.utils;

namespace meldenex.ui.building
{
	public class UIBuildingStorage : MonoBehaviour
	{
		public UIResourceStorage main;

		public Text labelStorageUpdate;
		public Text labelStorageGain;
		public Button buttonUpdateStorage;
		public Button buttonSellAll;

		public void TickUpdate(int lastTickProduced, Storage mainStorage)
		{
			labelStorageUpdate.text = Formater.FormatNumber(mainStorage.updateCost);
			labelStorageGain.text = "+" + (GameControl.game.values.GetStorageLimit(mainStorage.level + GameControl.game.GetBuyAmount(mainStorage.level)) - mainStorage.limit);

			main.TickUpdate(lastTickProduced, mainStorage);
		}
	}
}

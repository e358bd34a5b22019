/*
 * A storage view that also shows the icon for the storage's resource type after the base refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry.buildings;
using meldenex.utils;

namespace meldenex.ui.building
{
	public class UIResourceCraftingStorage : UIResourceStorage
	{
		public Image icon;
		public override void TickUpdate(long requirements, Storage storage)
		{
			base.TickUpdate(requirements, storage);

			icon.sprite = GameControl.game.values.resourceIcons.ResolveType(storage.type);
		}
	}
}

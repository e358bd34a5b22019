// Stand-in for RecyclableListView: a list that takes its item views from a pool, one per data item.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RecyclableListView
{
	public interface IListItemPool
	{
		RecyclableListItemBase CreateItem();
		void StoreItem(RecyclableListItemBase item);
	}

	/// <summary>An item view. Init runs once, the first time the list shows it, and ties the item's Button to OnClick.</summary>
	public class RecyclableListItemBase : MonoBehaviour
	{
		public int Index { get; set; }
		internal bool initialized;

		public virtual void Init()
		{
			Button button = GetComponent<Button>();
			if (button != null) button.onClick.AddListener(OnClick);
		}

		public virtual void Clear() { }

		protected virtual void OnClick() { }
	}

	/// <summary>
	/// Create takes one item from the pool for each index, parents it under the list, runs Init on
	/// first use and reports it through onItemLoaded. With no screen here every item is shown, so
	/// none is recycled while the list is open; Clear hands them all back to the pool.
	/// </summary>
	public class RecyclableList : MonoBehaviour
	{
		public delegate void OnItemLoadedHandler(RecyclableListItemBase item);
		public OnItemLoadedHandler onItemLoaded;

		public List<RecyclableListItemBase> itemsList { get; private set; } = new List<RecyclableListItemBase>();
		IListItemPool pool;

		public void Create(int itemCount, IListItemPool pool)
		{
			this.pool = pool;
			for (int i = 0; i < itemCount; i++)
			{
				RecyclableListItemBase item = pool.CreateItem();
				item.Index = i;
				item.transform.SetParent(transform, false);
				item.gameObject.SetActive(true);
				if (!item.initialized)
				{
					item.initialized = true;
					item.Init();
				}
				itemsList.Add(item);
				if (onItemLoaded != null) onItemLoaded(item);
			}
		}

		public void Clear()
		{
			foreach (RecyclableListItemBase item in itemsList)
			{
				item.gameObject.SetActive(false);
				pool.StoreItem(item);
			}
			itemsList.Clear();
		}
	}
}

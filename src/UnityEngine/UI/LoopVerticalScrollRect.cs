/*
 * Vertical form of a recycling scroll list that measures items by height and asks the base class
 * to add or remove items at either end of the content as the viewport moves. UpdateItems compares
 * the viewport and content bounds on the y axis and reports whether anything changed. GetSize,
 * GetDimension and GetVector let the shared base code work in y only.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
	[DisallowMultipleComponent]
	public class LoopVerticalScrollRect : LoopScrollRect
	{
		protected override float GetSize(RectTransform item)
		{
			// An item's size includes the spacing after it, and with a GridLayoutGroup the cell
			// height replaces the item's preferred height.
			float size = contentSpacing;
			if (m_GridLayout != null)
			{
				size += m_GridLayout.cellSize.y;
			}
			else
				size += LayoutUtility.GetPreferredHeight(item);
			return size;
		}

		protected override float GetDimension(Vector2 vector)
		{
			return vector.y;
		}

		protected override Vector2 GetVector(float value)
		{
			return new Vector2(0, value);
		}

		protected override void Awake()
		{
			base.Awake();

			directionSign = -1;
			GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
			if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
			{
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
		}

		protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
		{
			var changed = false;
			// The viewport bottom is below the content bottom, so items are added at the end until
			// the gap is covered or an add returns 0. For a 200 gap and 80-high items, three are
			// added (totals 80, 160, 240).
			if (viewBounds.min.y < contentBounds.min.y)
			{
				var size = NewItemAtEnd();
				var totalSize = size;
				while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
				{
					size = NewItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if (viewBounds.min.y > contentBounds.min.y + threshold)
			{
				// Removal waits until the content passes the viewport by more than threshold, so a
				// small movement does not add and remove the same item back and forth.
				var size = DeleteItemAtEnd();
				var totalSize = size;
				while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
				{
					size = DeleteItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}

			// don't `else` here as it can be changed above.

			if (viewBounds.max.y > contentBounds.max.y)
			{
				// The top edge mirrors the bottom: a gap above the content adds items at the
				// start, and overshoot beyond threshold removes them.
				var size = NewItemAtStart();
				var totalSize = size;
				while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
				{
					size = NewItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if (viewBounds.max.y < contentBounds.max.y - threshold)
			{
				var size = DeleteItemAtStart();
				var totalSize = size;
				while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
				{
					size = DeleteItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}

			return changed;
		}
	}
}

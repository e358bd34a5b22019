// Stand-in for UI Extensions' LoopScrollRect (UnityEngine.UI): the base the game's LoopVerticalScrollRect overrides.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Only what the subclass overrides and reads. Nothing hands this stand-in an item source and
	/// there is no screen to lay out, so the item calls add and remove nothing and report size 0.
	/// </summary>
	public abstract class LoopScrollRect : UIBehaviour
	{
		public RectTransform content;
		public float threshold;
		protected float contentSpacing;
		protected GridLayoutGroup m_GridLayout;
		protected int directionSign;

		protected abstract float GetSize(RectTransform item);
		protected abstract float GetDimension(Vector2 vector);
		protected abstract Vector2 GetVector(float value);
		protected virtual bool UpdateItems(Bounds viewBounds, Bounds contentBounds) { return false; }

		protected float NewItemAtStart() { return 0f; }
		protected float NewItemAtEnd() { return 0f; }
		protected float DeleteItemAtStart() { return 0f; }
		protected float DeleteItemAtEnd() { return 0f; }
	}
}

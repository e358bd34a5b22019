// Stand-in for Unity's UnityEngine.UI layout: LayoutGroup, Horizontal/Vertical/GridLayoutGroup, LayoutUtility and ScrollRect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    /// <summary>
    /// Computes its preferred size from its active RectTransform children; nothing is laid out
    /// on a screen.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour {
        protected Vector2 m_Preferred;

        public float preferredWidth { get { return m_Preferred.x; } }
        public float preferredHeight { get { return m_Preferred.y; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        /// <summary>Along the stacking axis the active children's sizes and the spacing between them add up.</summary>
        protected void CalcAlongAxis(int axis, float spacing) {
            float size = 0;
            int count = 0;
            for (int i = 0; i < transform.childCount; i++) {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy) { continue; }
                float s = axis == 0 ? LayoutUtility.GetPreferredWidth(child) : LayoutUtility.GetPreferredHeight(child);
                size += s;
                count++;
            }
            if (count > 1) { size += spacing * (count - 1); }
            if (axis == 0) { m_Preferred.x = size; } else { m_Preferred.y = size; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {
        public override void CalculateLayoutInputHorizontal() { CalcAlongAxis(0, spacing); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup {
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, spacing); }
    }

    public class GridLayoutGroup : LayoutGroup {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Constraint constraint { get; set; }
    }

    /// <summary>A rect's preferred size is its layout group's, else its own size.</summary>
    public static class LayoutUtility {
        public static float GetPreferredWidth(RectTransform rect) {
            LayoutGroup group = FindGroup(rect);
            return group != null ? group.preferredWidth : rect.sizeDelta.x;
        }

        public static float GetPreferredHeight(RectTransform rect) {
            LayoutGroup group = FindGroup(rect);
            return group != null ? group.preferredHeight : rect.sizeDelta.y;
        }

        // Looks only among the groups already there, so a blank object is not handed a new one.
        static LayoutGroup FindGroup(RectTransform rect) {
            LayoutGroup[] groups = rect.GetComponents<LayoutGroup>();
            return groups.Length > 0 ? groups[0] : null;
        }
    }

    public class ScrollRect : UIBehaviour {
        float m_VerticalNormalizedPosition = 1f;

        /// <summary>1 is the top, 0 the bottom; with no screen the position is only kept.</summary>
        public float verticalNormalizedPosition {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }
    }
}

// Stand-in for Unity's UnityEngine.UI graphics: Graphic, Image and Text (state only; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        Color m_Color = Color.white;

        public virtual Color color {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // A UI object always has a RectTransform; one made by code gets it when first asked.
        public RectTransform rectTransform {
            get {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }

        /// <summary>Art is a blank placeholder with no pixel size, so the rect keeps its size.</summary>
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic {
        [SerializeField] Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Text : Graphic {
        string m_Text = "";

        public virtual string text {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}

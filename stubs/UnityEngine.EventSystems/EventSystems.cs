// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, event data and the pointer-down handler interface.
namespace UnityEngine.EventSystems {
    /// <summary>Base of the UI components; the engine calls these messages through virtual dispatch.</summary>
    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() {
            return isActiveAndEnabled;
        }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public class PointerEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button = InputButton.Left;
    }

    /// <summary>
    /// Keeps the selected object. There is no pointer device here, so no pointer is ever over a
    /// UI object. The scene's event system is made when first asked for.
    /// </summary>
    public class EventSystem : UIBehaviour {
        static EventSystem s_Current;
        GameObject m_Selected;
        bool m_Selecting;

        public static EventSystem current {
            get {
                if (s_Current == null) { s_Current = new GameObject("EventSystem").AddComponent<EventSystem>(); }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }
        public bool alreadySelecting { get { return m_Selecting; } }

        public void SetSelectedGameObject(GameObject selected) {
            if (m_Selecting) { return; }
            m_Selecting = true;
            m_Selected = selected;
            m_Selecting = false;
        }

        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        protected override void OnEnable() {
            if (s_Current == null) { s_Current = this; }
        }

        protected override void OnDisable() {
            if (s_Current == this) { s_Current = null; }
        }
    }
}

// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, event data and the pointer handler interfaces.
namespace UnityEngine.EventSystems {
    /// <summary>Base of the UI components; the engine calls these messages through virtual dispatch.</summary>
    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) {
            this.eventSystem = eventSystem;
        }
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button = InputButton.Left;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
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
            set { s_Current = value; }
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

// Stand-in for Unity's UnityEngine.UI selectables: Selectable, SpriteState, Button, Toggle, Slider and InputField.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public struct SpriteState {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    /// <summary>
    /// Keeps interactable and pressed state and reports each state change to DoStateTransition.
    /// Nothing is drawn, so the base transition does nothing.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        SpriteState m_SpriteState;
        bool isPointerDown;
        bool m_Live; // between OnEnable and OnDisable: only then are state changes shown

        public bool interactable {
            get { return m_Interactable; }
            set {
                if (m_Interactable == value) { return; }
                m_Interactable = value;
                OnSetProperty();
            }
        }

        // The scene's reference is there before Awake, so an object not yet awoken has it too.
        public Graphic targetGraphic {
            get {
                if (m_TargetGraphic == null) { m_TargetGraphic = GetComponent<Image>(); }
                return m_TargetGraphic;
            }
        }

        public Image image {
            get { return targetGraphic as Image; }
        }

        public SpriteState spriteState {
            get { return m_SpriteState; }
            set {
                if (m_SpriteState.Equals(value)) { return; }
                m_SpriteState = value;
                OnSetProperty();
            }
        }

        protected SelectionState currentSelectionState {
            get {
                if (!IsInteractable()) { return SelectionState.Disabled; }
                return isPointerDown ? SelectionState.Pressed : SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable() {
            return m_Interactable;
        }

        // The scene gives a selectable its own Image as target graphic.
        protected override void Awake() {
            if (m_TargetGraphic == null) { m_TargetGraphic = GetComponent<Image>(); }
        }

        protected override void OnEnable() {
            m_Live = true;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable() {
            m_Live = false;
            isPointerDown = false;
        }

        void OnSetProperty() {
            if (m_Live) { DoStateTransition(currentSelectionState, false); }
        }

        void EvaluateAndTransitionToSelectionState() {
            if (m_Live && IsInteractable()) { DoStateTransition(currentSelectionState, false); }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        public virtual void OnPointerDown(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) { return; }
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }
    }

    /// <summary>A tap is onClick.Invoke().</summary>
    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick {
            get { return m_OnClick; }
        }
    }

    /// <summary>Setting isOn to a new value fires onValueChanged, as in Unity.</summary>
    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        /// <summary>The scene's toggle group: turning one of its toggles on turns the others off first.</summary>
        public ToggleGroup group {
            get { return m_Group; }
            set {
                if (m_Group != null) { m_Group.toggles.Remove(this); }
                m_Group = value;
                if (m_Group != null) { m_Group.toggles.Add(this); }
            }
        }

        public bool isOn {
            get { return m_IsOn; }
            set {
                if (m_IsOn == value) { return; }
                m_IsOn = value;
                if (m_IsOn && m_Group != null) {
                    foreach (Toggle other in m_Group.toggles.ToArray()) {
                        if (other != this) { other.isOn = false; }
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour {
        internal readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();
    }

    /// <summary>
    /// Setting value clamps it to the range (rounded with wholeNumbers) and, when that changes it,
    /// fires onValueChanged, as in Unity. The range lived in the scene: a slider whose range
    /// settings.json does not give has none and keeps any value.
    /// </summary>
    public class Slider : Selectable {
        public class SliderEvent : UnityEvent<float> { }

        SliderEvent m_OnValueChanged = new SliderEvent();
        float m_Value;
        float m_MinValue = float.NegativeInfinity;
        float m_MaxValue = float.PositiveInfinity;
        bool m_WholeNumbers;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        public SliderEvent onValueChanged {
            get { return m_OnValueChanged; }
        }

        public virtual float value {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input) {
            float v = System.Math.Clamp(input, System.Math.Min(m_MinValue, m_MaxValue), System.Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) { v = (float)System.Math.Round(v); }
            if (m_Value == v) { return; }
            m_Value = v;
            m_OnValueChanged.Invoke(m_Value);
        }
    }

    /// <summary>Setting text to a new value fires onValueChanged, as in Unity.</summary>
    public class InputField : Selectable {
        public class OnChangeEvent : UnityEvent<string> { }

        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        string m_Text = "";

        public OnChangeEvent onValueChanged {
            get { return m_OnValueChanged; }
        }

        public string text {
            get { return m_Text; }
            set {
                string v = value ?? "";
                if (m_Text == v) { return; }
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}

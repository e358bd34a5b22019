// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI and TMP_InputField (text is held; nothing is drawn).
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro {
    public abstract class TMP_Text : Graphic {
        protected string m_text = "";

        public virtual string text {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>
    /// Holds its text. Editing ends when the field, once activated, is deactivated or disabled:
    /// onEndEdit then fires with the text.
    /// </summary>
    public class TMP_InputField : Selectable {
        public class SubmitEvent : UnityEvent<string> { }

        SubmitEvent m_OnEndEdit = new SubmitEvent();
        string m_Text = "";
        bool m_Editing;

        public SubmitEvent onEndEdit {
            get { return m_OnEndEdit; }
        }

        public string text {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public void ActivateInputField() {
            if (IsActive() && IsInteractable()) { m_Editing = true; }
        }

        public void DeactivateInputField() {
            if (!m_Editing) { return; }
            m_Editing = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        protected override void OnDisable() {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}

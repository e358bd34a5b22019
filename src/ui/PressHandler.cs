using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace meldenex.ui
{
    /// <summary>
    /// Raises OnPress when the pointer goes down on it, not on release: a browser only lets a page
    /// open a window from inside the press itself.
    /// </summary>
    public class PressHandler : MonoBehaviour, IPointerDownHandler
    {
        public UnityEvent OnPress = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPress.Invoke();
        }
    }
}

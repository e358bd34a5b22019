/*
 * Keeps visible equal to the object's enabled state through Unity's OnEnable and OnDisable
 * callbacks.
 */
namespace meldenex.ui
{
    public class UIVisible : UIWindow
    {
        public bool visible = false;

        public virtual void OnEnable()
        {
            visible = true;
        }

        public virtual void OnDisable()
        {
            visible = false;
        }
    }
}

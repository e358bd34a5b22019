/*
 * Opening and closing a window both pass this instance to GameControl.game, which handles them.
 */
using UnityEngine;
using meldenex.control;

namespace meldenex.ui
{
    public class UIWindow : MonoBehaviour
    {
        public virtual void OpenWindow()
        {
            GameControl.game.OpenWindow(this);
        }

        public virtual void CloseWindow()
        {
            GameControl.game.CloseWindow(this);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;


using meldenex.map;

namespace meldenex.ui.components
{
    /// <summary>
    /// Plays an effect over a map tile. Show activates the object, enables its animator, sets the
    /// "play" flag and moves it to the tile's world position. Hide deactivates the object and
    /// disables the animator.
    /// </summary>
    public class UICityUpgrade : MonoBehaviour
    {
        public Animator animator;

        internal void Show(HexTile tile)
        {
            gameObject.SetActive(true);
            animator.enabled = true;       

            // isActiveAndEnabled also requires every parent to be active, so the flag is set only
            // when the effect is really live in the hierarchy.
            if(animator.isActiveAndEnabled)
                animator.SetBool("play", true);

            transform.position = tile.transform.position;
        }

        internal void Hide()
        {
            gameObject.SetActive(false);
            animator.enabled = false;

            if(animator.isActiveAndEnabled)
                animator.SetBool("play", false);
        }
    }
}

/*
 * Shows one task goal as a description with a done tick, or hides the row when given null.
 */
using UnityEngine;
using meldenex.tasks.task;

namespace meldenex.ui.components {
    public class UITaskGoal : MonoBehaviour {
        public GameObject tick;
        public UnityEngine.UI.Text label;
        public void Setup(TaskEntry goal) {
            if (goal == null) {
                gameObject.SetActive(false);
                return;
            }
            
            tick.SetActive(goal.done);
            label.text = goal.description;
            
            gameObject.SetActive(true);
        }
    }
}

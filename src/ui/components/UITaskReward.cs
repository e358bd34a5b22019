/*
 * Shows one task reward's icon and description, or hides the row when the reward is null; any
 * non-null call shows the row again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.tasks.task;

namespace meldenex.ui.components {
    public class UITaskReward : MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI label;
        
        public void Setup(TaskEntry reward) {
            if (reward == null) {
                gameObject.SetActive(false);
                return;
            }
            
            icon.sprite = reward.icon;
            label.text = reward.description;
            
            gameObject.SetActive(true);
        }
    }
}

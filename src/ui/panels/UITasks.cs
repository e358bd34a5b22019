/*
 * Shows the current task's title in a small window that Toggle closes when the panel is active and
 * opens otherwise. OpenWindow is overridden so that nothing opens, and the base OpenWindow never
 * runs, while the task controller has no current task.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.tasks.task;
using meldenex.ui.components;

namespace meldenex.ui.panels
{
    public class UITasks : UIWindow
    {
        public Button ToggleTasks;

        public Button Close;
        public Button Close2;

        public TextMeshProUGUI Description;

        public void Awake()
        {
            // Both close buttons are used without a null check and must be assigned.
            Close.onClick.AddListener(CloseWindow);
            Close2.onClick.AddListener(CloseWindow);
        }

        public void Toggle()
        {
            if (this.gameObject.activeSelf)
            {
                CloseWindow();
                return;
            }

            this.OpenWindow();
        }

        public override void OpenWindow()
        {
            var currentTask = GameControl.game.taskControl.currentTask;
            if (currentTask != null)
            {
                this.gameObject.SetActive(true);
                base.OpenWindow();

                Description.text = currentTask.title;
            }
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            this.gameObject.SetActive(false);
        }

    }
}

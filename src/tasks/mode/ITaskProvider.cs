/*
 * Internal task source that steps or jumps to a task index, returns or loads the current task, and
 * must also serialize through ISerializable.
 */
using meldenex.serialize;
using meldenex.tasks.task;

namespace meldenex.tasks.mode
{
    internal interface ITaskProvider : ISerializable
    {
        void NextTask();

        void SetTaskIndex(int index);

        TaskBase GetCurrentTask();

        void LoadCurrentTask();
    }
}

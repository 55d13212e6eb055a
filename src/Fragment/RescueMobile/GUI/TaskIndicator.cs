/*
 * Binds a GameObject to one AI task and destroys that object once the task ends. Setting Task
 * moves the StatusChanged subscription from the old task to the new one, and OnDestroy removes it.
 */
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class TaskIndicator : MonoBehaviour
    {
        private AITask _task;

        public AITask Task
        {
            get { return _task; }
            set
            {
                UnregisterEventHandlers();
                _task = value;
                RegisterEventHandlers();
            }
        }
        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // Drops the current task's handler first so registering again never leaves two
            // subscriptions.
            UnregisterEventHandlers();
            if (_task != null)
            {
                _task.StatusChanged += HandleStatusChanged;
            }
        }

        private void UnregisterEventHandlers()
        {
            if (_task != null)
            {
                _task.StatusChanged -= HandleStatusChanged;
            }

        }

        private void HandleStatusChanged(IUnitTask sender)
        {
            // Aborted, Completed and Failed all end the indicator, and other statuses are ignored.
            // The handler is removed first because Destroy takes effect only at the end of the
            // frame, and further status events in that frame would otherwise still arrive.
            switch(sender.Status)
            {
                case TaskStatus.Aborted:
                case TaskStatus.Completed:
                case TaskStatus.Failed:
                    UnregisterEventHandlers();
                    Destroy(gameObject);
                    break;
            }
        }
    }
}

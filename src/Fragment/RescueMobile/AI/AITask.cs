/*
 * Holds the shared lifecycle of a unit task: Begin makes it Active, and it ends through Finish,
 * Fail or Abort. Every status assignment raises StatusChanged. Update calls the subclass's
 * ActiveUpdate only while the task is Active. Subclasses set TotalTime and count RemainingTime
 * down themselves.
 */
namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Base class for unit tasks. See IUnitTask
    /// </summary>
    public abstract class AITask : IUnitTask
    {

        private TaskStatus _status;
        private float _totalTime;

        protected AITask(UnitAI performingAI)
        {
            PerformingAI = performingAI;
        }

        /// <summary>
        /// Executed when Status property value has changed
        /// </summary>
        public event TaskEventHandler StatusChanged;

        /// <summary>
        /// UnitAI of an unit, which will perform the task
        /// </summary>
        public UnitAI PerformingAI { get; private set; }

        public virtual float RemainingTime { get; protected set; }

        public virtual float TotalTime
        {
            get { return _totalTime; }
            set
            {
                _totalTime = value;
                // Setting the total also resets the countdown, so TotalTime = 3 gives
                // RemainingTime 3 until a subclass starts subtracting.
                RemainingTime = value;
            }
        }

        public virtual string TaskName
        {
            get { return null; }
        }

        public TaskStatus Status
        {
            get { return _status; }
            // OnStatusChanged runs on every assignment, even when the new value equals the old
            // one.
            protected set
            {
                _status = value;
                OnStatusChanged();
            }
        }

        public virtual void Begin()
        {
            Status = TaskStatus.Active;
        }

        public virtual void Pause()
        {
            if (Status == TaskStatus.Active)
                Status = TaskStatus.Paused;
        }

        public virtual void Resume()
        {
            // Only a paused task can be resumed and goes back to Active.
            if (Status == TaskStatus.Paused)
                Status = TaskStatus.Active;
        }

        public virtual void Abort()
        {
            Status = TaskStatus.Aborted;
            RemainingTime = 0f;

            // Returns the unit's FiremanAnimator to Idle, when the unit has one, so an interrupted
            // action does not keep playing.
            if (PerformingAI != null)
            {
                FiremanAnimator animator = PerformingAI.gameObject.GetComponent<FiremanAnimator>();
                if (animator != null)
                {
                    animator.SetStateWithPoint(FiremanAnimator.AnimatedState.Idle, PerformingAI.gameObject.transform);
                }
            }
        }

        public virtual void Update()
        {
            // Tasks that are paused, finished or not yet begun do nothing on Update.
            if (Status == TaskStatus.Active)
                ActiveUpdate();
        }

        protected abstract void ActiveUpdate();

        protected virtual void Finish()
        {
            RemainingTime = 0f;
            Status = TaskStatus.Completed;
        }

        /// <summary>
        /// Like Finish, this zeroes the countdown before the status changes, so StatusChanged
        /// listeners already see no time left.
        /// </summary>
        protected virtual void Fail()
        {
            RemainingTime = 0f;
            Status = TaskStatus.Failed;
        }

        protected virtual void OnStatusChanged()
        {
            // Any non-Active status refreshes the radius of the unit's action selector, which
            // requires PerformingAI to carry an ActionPerformer.
            if (Status != TaskStatus.Active)
            {
                PerformingAI.GetComponent<Interaction.ActionPerformer>().ActionSelector.UpdateRadius();
            }

            if (StatusChanged != null)
                StatusChanged(this);
        }
    }
}

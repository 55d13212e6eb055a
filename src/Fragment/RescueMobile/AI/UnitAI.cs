using System;
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Objects that can burn out should inherit their behaviour and 
    /// appearance from this class.
    /// </summary>
    public class UnitAI : WarmableObject
    {

		public Firefighter.FirefighterSpecialSkill UnitSkill;

        private Unit _unit;
        private IUnitTask _currentTask;
        /// <summary>
        /// Occurs after value of CurrentTask property significantly changes.
        /// </summary>
        public event Action<IUnitTask> TaskChanged;

        /// <summary>
        /// The handler is copied into a local before the null check, so an unsubscribe in between
        /// cannot cause a null call.
        /// </summary>
        protected virtual void OnTaskChanged(IUnitTask obj)
        {
            Action<IUnitTask> handler = TaskChanged;

            if (handler != null)
                handler(obj);
        }

        /// <summary>
        /// Task currently undertaken by unit.
        /// </summary>
        public IUnitTask CurrentTask
        {
            get
            {
                return _currentTask;
            }
            private set
            {
                _currentTask = value;
                OnTaskChanged(value);
            }
        }

        public Unit Unit
        {
            get
            {
                if (_unit == null)
                {
					UnitObject unitObj = GetComponent<UnitObject>();
					_unit = unitObj != null ? unitObj.CurrentUnit : null;
                }

                return _unit;
            }
        }

        /// <summary>
        /// 1. Abort current task (not present if IsBusy property is false)
        /// 2. Send task for the unit to perform
        /// </summary>
        /// <param name="task">Task that needs to be performed</param>
        public void GiveCommand(IUnitTask task)
        {
            AbortCurrentTask();
            CurrentTask = task;
            
        }

        /// <summary>
        /// Kills current task (if any)
        /// If animations are heavily used, then this is the point where they can be changed.
        /// </summary>
        public void AbortCurrentTask()
        {
            if (CurrentTask != null) CurrentTask.Abort();
        }

        protected virtual void Awake() { }

        protected virtual void Start() { }

        protected virtual void FixedUpdate()
        {
            UpdateTask();
        }

        // Активный UnitTask обновляется здесь
        private void UpdateTask()
        {
            if (CurrentTask == null) return;
            
            switch (CurrentTask.Status)
            {
                case TaskStatus.NotStarted:
                    CurrentTask.Begin();
                    break;

                case TaskStatus.Completed:
                case TaskStatus.Failed:
                case TaskStatus.Aborted:
                    CurrentTask = null;
                    break;

                default:
                    CurrentTask.Update();
                    break;
            }
        }

        /// <summary>
        /// Whether unit's position is fixed. This is mostly used when equipping 
        /// tools that break otherwise continuous motion.
        /// </summary>
        public virtual bool IsAnchored { get; private set; }

        /// <summary>
        /// Current movement anchor. Only useful when the unit is anchored.
        /// </summary>
        public virtual MovementAnchor Anchor { get; private set; }

        /// <summary>
        /// Whether or not the unit is currently performing an meaningful task
        /// (as opposed to no task at all or passive/background tasks like Following, Waiting and such).
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (CurrentTask == null) return false;

                switch (CurrentTask.Status)
                {
                    case TaskStatus.Completed:
                    case TaskStatus.Failed:
                    case TaskStatus.Aborted:
                        return false;

                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Fix unit's movement, roaming in a fixed radius around specified position.
        /// </summary>
        /// <param name="position">Position to anchor the movement at.</param>
        /// <param name="distance">Maximum distance from the anchor point the unit is allowed to move.</param>
        public void AnchorMovement(Vector3 position, float distance)
        {
            AnchorMovement(new MovementAnchor(position, distance));
        }

        /// <summary>
        /// Fix unit's movement, roaming around in an allowed movement area defined by the anchor.
        /// </summary>
        /// <param name="anchor">Movement anchor.</param>
        public void AnchorMovement(MovementAnchor anchor)
        {
            IsAnchored = true;
            Anchor = anchor;
        }

        /// <summary>
        /// Unanchor unit's movement, allowing it to move freely again.
        /// </summary>
        public void Unanchor()
        {
            IsAnchored = false;
        }
    };
}

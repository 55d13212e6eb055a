/*
 * Works a dependency until it is cleared. The constructor derives the duration from unit strength.
 * Begin refuses a missing or already solved dependency and starts the tool animation. ActiveUpdate
 * counts down, and Finish then clears the dependency and tells the mission controller. If another
 * unit solves it first, the task ends without clearing it or reporting it a second time.
 */
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Works on a dependency (a valve, a switch) until it is cleared; the fires that wait on it
    /// can then be fought.
    /// </summary>
    public class SolveDependencyTask : AITask
    {
        private readonly Dependency _dependency;

        /// <summary>
        /// The duration simplifies to delay / (1 + unitStr). For example, a strength bonus of 0.5
        /// with a delay of 3 seconds gives 2 seconds.
        /// </summary>
        public SolveDependencyTask(UnitAI performingAI, Dependency dependency)
            : base(performingAI)
        {
            _dependency = dependency;
            // The same strength formula as breaking an obstruction.
            TotalTime = IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1 + CurrencyUtility.GetFloat("unitStr"))) * IxberioStatics.firefighterTaskGeneralDelay;
        }

        public override string TaskName
        {
            get { return "Solve dependency"; }
        }

        public override void Begin()
        {
            if (_dependency == null || _dependency.isSolved)
            {
                Fail();
                return;
            }

            base.Begin();
            SetAnimation(FiremanAnimator.AnimatedState.UsingTool);
        }

        protected override void ActiveUpdate()
        {
            if (_dependency == null)
            {
                Fail();
                return;
            }

            // Another unit solved it first: nothing is left to do here.
            if (_dependency.isSolved)
            {
                // This calls base.Finish directly and skips the override, so DependencyCleared and
                // DependencySolved do not run twice for one dependency.
                base.Finish();
                SetAnimation(FiremanAnimator.AnimatedState.Idle);
                return;
            }

            RemainingTime -= Time.deltaTime;
            // The check is less than or equal, so a countdown that lands exactly on zero also
            // finishes.
            if (RemainingTime <= 0f)
                Finish();
        }

        protected override void Finish()
        {
            base.Finish();
            SetAnimation(FiremanAnimator.AnimatedState.Idle);

            // The animation is already back to Idle before the dependency is cleared and the
            // mission is told.
            _dependency.DependencyCleared();
            MonoSingleton<MissionController>.Instance.DependencySolved();
        }

        protected override void Fail()
        {
            base.Fail();
            SetAnimation(FiremanAnimator.AnimatedState.Idle);
        }

        private void SetAnimation(FiremanAnimator.AnimatedState state)
        {
            // The animator is looked up on every call, and a unit without one just skips the
            // animation change.
            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = state;
        }
    }
}

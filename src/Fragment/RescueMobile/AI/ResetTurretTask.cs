/*
 * Turns the vehicle's turret back to its resting rotation, and finishes when the turn is done.
 */
namespace Fragment.RescueMobile.AI
{
    public class ResetTurretTask : AITask
    {
        private TurretObject _turret;

        public ResetTurretTask(UnitAI performingAI)
            : base(performingAI)
        {
        }

        public override string TaskName
        {
            get { return "Reset Turret"; }
        }

        public override void Begin()
        {
            // base.Begin runs before the turret lookup, so a unit with no turret fails a task that
            // has already started.
            base.Begin();

            _turret = PerformingAI.GetComponentInChildren<TurretObject>();
            if (_turret == null)
            {
                Fail();
                return;
            }

            // This only starts the turn. ActiveUpdate polls IsRotating each frame and finishes on
            // the first frame the turret has stopped.
            _turret.RestoreRotation();
        }

        protected override void ActiveUpdate()
        {
            if (!_turret.IsRotating)
            {
                Finish();
            }
        }
    }
}

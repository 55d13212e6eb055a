using Fragment.RescueMobile.CarrySystem;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Empties the unit's hands; a temporary tool (axe, extinguisher) destroys itself as it is
    /// dropped.
    /// </summary>
    public class RemoveCarriedObjectTask : AITask
    {
        public RemoveCarriedObjectTask(UnitAI performingAI)
            : base(performingAI)
        {
        }

        public override string TaskName
        {
            get { return "Remove Carried Object"; }
        }

        /// <summary>
        /// Completes inside Begin, so ActiveUpdate has no work to do.
        /// </summary>
        public override void Begin()
        {
            ObjectCarrier carrier = PerformingAI.GetComponent<ObjectCarrier>();
            if (carrier != null && carrier.CurrentCarried != null)
                carrier.Discard();

            Finish();
        }

        protected override void ActiveUpdate()
        {
        }
    }
}

/*
 * Lets a unit carrying a nozzle or supply hose put it back at the water source it belongs to. A
 * WaterSourceObject target is valid only if its WaterSource feeds the carried nozzle, or is the
 * tank or hydrant of the carried supply hose. Perform simply discards the carried object and
 * refreshes the selector radius.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class RemoveHose : PerformableAction
    {
        public RemoveHose(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            get { return IxberioStatics.fireTruckActionRadius; }
        }
        
        public override void Perform()
        {
            // The target itself is not used here; validity alone decides whether the action is
            // offered.
            Carrier.Discard();
            
            Performer.ActionSelector.UpdateRadius();
        }
        
        protected override bool IsValidTarget(Transform target)
        {
            if (!base.IsValidTarget(target))
                return false;

            WaterSourceObject hose = target.GetComponent<WaterSourceObject>();
            NozzleObject nozzle = Carrier.CurrentCarried as NozzleObject;
            // A nozzle matches only its own water source. Any carried object that is neither a
            // nozzle nor a supply hose makes the target invalid.
            if (nozzle != null)
                return nozzle.WaterSource == hose.WaterSource;

            CarrySystem.SupplyHoseObject supplyHose = Carrier.CurrentCarried as CarrySystem.SupplyHoseObject;
            if (supplyHose != null)
                return supplyHose.Tank == hose.WaterSource || supplyHose.Hydrant == hose.WaterSource;

            return false;
        }
        
        public override string Description {get { return "Remove Hose"; } }

        public override bool IsPotentialTarget(GameObject target)
        {
            if (!base.IsPotentialTarget(target))
                return false;

            return target.GetComponent<WaterSourceObject>() != null;
        }
    }
}

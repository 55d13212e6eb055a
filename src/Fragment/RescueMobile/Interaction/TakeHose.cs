/*
 * Lets a unit take a hose from a water source within the fire-truck action radius. IsValidTarget
 * rejects the source if the unit carries anything other than a portable extinguisher, or if the
 * source's parent moves faster than 0.5. In Stormfront it also rejects a hydrant that needs a
 * water tanker and a floating pump. The source must also accept an output connection. Perform
 * revalidates the closest target, then queues a turn and the take-hose task.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class TakeHose : PerformableAction
    {
        public TakeHose(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            get { return IxberioStatics.fireTruckActionRadius; }
        }
        
        public override void Perform()
        {
            Transform target = ClosestTarget;
            if (target == null)
                return;
            
            // Validity is checked again because the closest target may have stopped qualifying
            // since it was gathered.
            if (!IsValidTarget(target))
                return;
            
            AICommand cmd = new AICommand(AI);
			cmd.AddTask(new RotateTowardsTask(AI, target));
            cmd.AddTask(new TakeHoseTask(AI, target, Carrier));
            AI.GiveCommand(cmd);
        }

        public override string Description {get { return "Take Hose"; } }

        public override bool IsPotentialTarget(GameObject target)
        {
            if (!base.IsPotentialTarget(target))
                return false;

            var hose = target.GetComponent<WaterSourceObject>();
            return hose != null;
        }

        protected override bool IsValidTarget(Transform target)
        {
            if (!base.IsValidTarget(target)) return false;

            // The unit's hands must be empty or hold only a portable extinguisher.
            if ((Carrier.CurrentCarried != null) && !(Carrier.CurrentCarried is PortableExtinguisherObject)) return false;

            if (target.transform.parent != null)
            {
                // A source whose parent follows a movement target is rejected while that parent
                // moves faster than 0.5; a speed of 0.6 rejects, 0.5 accepts.
                FollowMovementTarget followTarget = target.transform.parent.GetComponent<FollowMovementTarget>();
                if ((followTarget != null) && (followTarget.CurrentSpeed > 0.5f))
                    return false;
            }

            WaterSourceObject hose = target.GetComponent<WaterSourceObject>();
            if(LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront) 
            {
                HydrantObject hydrant = target.GetComponent<HydrantObject>();
                if (hydrant != null && hydrant.RequiresWaterTanker)
                {
                    return false;
                }
                PumpObjectSupportVehicle pumpObjectSupportVehicle = target.GetComponent<PumpObjectSupportVehicle>();
                if (pumpObjectSupportVehicle != null && pumpObjectSupportVehicle.IsFloatingPump)
                {
                    return false;
                }
            }

            // Final gate: the target must carry a WaterSourceObject whose source can still have
            // its output connected.
            return (hose != null) && hose.WaterSource.CanOutputBeConnected();
        }
    }
}

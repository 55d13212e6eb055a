/*
 * An auto-performed action that hands a carried victim over at a rescue area. Targets are objects
 * with a RescueArea on themselves or in their children. A target is valid only while the carrier
 * holds a VictimObject, and in Stormfront mode only when the area is overridden. Perform gives the
 * AI a RescueVictimTask with the performer's position and the area, then rechecks targets,
 * refreshes the radius and clears the performer's busy flag.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class RescueVictim : PerformableAction
    {
        public RescueVictim(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            // This is the same radius RescueArea uses to scale its visible disc.
            get { return IxberioStatics.rescueVictimAreaRadius; }
        }

        protected override bool RequiresLineOfSight
        {
            get
            {
                return false;
            }
        }

        public override bool AutoPerform
        {
            get
            {
                return true;
            }
        }
        
        public override string Description {get { return "Rescue Victim"; } }
        
        public override bool IsPotentialTarget(GameObject target)
        {
            // The base check applies only to the own-component path; the child fallback below
            // accepts a target without it.
            bool isTarget = base.IsPotentialTarget(target) && target.GetComponent<RescueArea>();
            if (!isTarget)
            {
                RescueArea rscArea = target.GetComponentInChildren<RescueArea>();
                if (rscArea != null)
                {
                    isTarget = true;
                }
            }
            return isTarget;
        }

        public override bool CanBePerformed
        {
            // The busy flag is not part of this check, unlike the pick-up and power-up actions.
            get { return Performer != null && HasValidTarget; }
        }

        protected override bool IsValidTarget(Transform target)
        {
            if (!base.IsValidTarget(target))
            {
                return false;
            }
            
            bool isValid =  Carrier != null && Carrier.CurrentCarried != null && Carrier.CurrentCarried.GetComponent<VictimObject>() != null;
            
            // In Stormfront the area must be overridden. GetComponentInChildren also searches the
            // target itself, so the fallback covers both the target's own area and a child area.
            if(LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront)
            {
                RescueArea rescueArea = target.GetComponent<RescueArea>();
                if (rescueArea != null && rescueArea.IsRescueAreaOverridden() == false)
                {
                    isValid = false;
                }
                else
                {
                    rescueArea = target.GetComponentInChildren<RescueArea>();
                    if (rescueArea != null && rescueArea.IsRescueAreaOverridden() == false)
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        public override void Perform()
        {
            if(Carrier == null || Carrier.CurrentCarried == null)
            {
                return;
            }

            VictimObject victim = Carrier.CurrentCarried.GetComponent<VictimObject>();
            if (victim != null && ClosestTarget != null)
            {
                // The area on the target itself is preferred, then one in its children, matching
                // IsPotentialTarget.
                RescueArea rescueArea = ClosestTarget.GetComponent<RescueArea>();
                if(rescueArea == null)
                {
                    rescueArea = ClosestTarget.GetComponentInChildren<RescueArea>();
                }

                AI.GiveCommand(new RescueVictimTask(AI, Performer.transform.position, rescueArea));

                Performer.ActionSelector.RecheckTargets();
                Performer.ActionSelector.UpdateRadius();
                // The performer is released right after the task is issued, not when the task
                // finishes.
                Performer.IsBusy = false;
            }
        }
    }
}

/*
 * Lets a unit pick up a victim within 3 units who is neither carried nor stable. Perform clears
 * the selected action and takes the closest target. If that victim still qualifies, it queues a
 * turn toward a victim who is not standing, then the pick-up task, and refreshes the selector
 * radius.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class PickUpVictim : PerformableAction
    {
        public PickUpVictim(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            get { return 3; }
        }
        
        public override bool IsObjectiveAction
        {
            get { return true; }
        }
        
        public override void Perform()
        {
            Performer.ActionSelector.SelectedAction = null;
            
            Transform target = ClosestTarget;
            if (target == null)
                return;
            
            VictimObject victim = target.GetComponent<VictimObject>();
            // The carried and stable flags are checked again here, so a victim picked up or
            // stabilised since targeting queues nothing.
            if (Carrier != null && AI != null && (victim != null) && !victim.IsCarried && !victim.Victim.IsStable)
            {
                AICommand cmd = new AICommand(AI);
                // Standing victims are picked up without first turning toward them.
                if(!victim.isStanding)
                {
                    cmd.AddTask(new RotateTowardsTask(AI, target));
                }
                // Unlike the rotate task, the pick-up task also receives the performer.
                PickUpVictimTask pickUpVictimTask = new PickUpVictimTask(AI, victim, Performer);
                cmd.AddTask(pickUpVictimTask);
                AI.GiveCommand(cmd);
                Performer.ActionSelector.UpdateRadius();
            }
            
            

        }
        
        public override string Description {get { return "Pick Up Victim"; } }

        public override bool IsPotentialTarget(GameObject target)
        {
            VictimObject victim = target.GetComponent<VictimObject>();
            
            return (victim != null) && !victim.Victim.IsStable && !victim.IsCarried;
        }

        protected override bool IsValidTarget(Transform target)
        {
            VictimObject victim = target.GetComponent<VictimObject>();
            // base.IsValidTarget runs first; the victim's flags are then rechecked because picking
            // up or stabilising can change them after the target was first accepted.
            return (base.IsValidTarget(target) && !victim.IsCarried && !victim.Victim.IsStable);
        }
    }
}

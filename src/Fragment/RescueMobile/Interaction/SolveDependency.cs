/*
 * Lets an idle unit resolve an unsolved Dependency within 3 units. Perform clears the selected
 * action and picks the closest target. If that dependency is still unsolved, it queues a move to
 * the dependency's animation point when one is set, a turn toward it, the solve task and removal
 * of the carried object, then refreshes the selector radius.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class SolveDependency : PerformableAction
    {
        public SolveDependency(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            get { return 3; }
        }
        
        public override string Description {get { return "Solve dependency"; } }
    
        public override bool IsPotentialTarget(GameObject target)
        {
            Dependency dependency = target.GetComponent<Dependency>();
            return (dependency != null) && !dependency.isSolved;
        }

        protected override bool IsValidTarget(Transform target)
        {
            Dependency dependency = target.GetComponent<Dependency>();
            // isSolved is rechecked, so a dependency solved after targets were gathered stops
            // being valid.
            return (base.IsValidTarget(target) && !dependency.isSolved);
        }
        
        public override bool CanBePerformed
        {
            // base.CanBePerformed is not consulted; only the performer, its busy flag and a valid
            // target decide.
            get { return Performer != null && !Performer.IsBusy && HasValidTarget; }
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
            
            Dependency dependency = target.GetComponent<Dependency>();
            if (Carrier != null && AI != null && (dependency != null) && !dependency.isSolved)
            {
                AICommand cmd = new AICommand(AI);

			    // The move is queued only when an animation point is set; otherwise the unit acts
			    // from where it stands.
			    if (dependency.animationPoint != null)
                {
                    cmd.AddTask(new MoveToPointTask(AI, dependency.animationPoint));
                }
                cmd.AddTask(new RotateTowardsTask(AI, dependency.transform));
                cmd.AddTask(new SolveDependencyTask(AI, dependency));
                // Queued after solving, so the carried object is removed only once the solve task
                // has run.
                cmd.AddTask(new RemoveCarriedObjectTask(AI));
                AI.GiveCommand(cmd);
                Performer.ActionSelector.UpdateRadius();
            }
            

        }

    }
}

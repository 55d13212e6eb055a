/*
 * Lets an idle unit open an unclaimed power-up within 4 units. Targets are PowerUp components
 * whose given flag is still false. Perform clears the selected action, then queues opening the
 * closest power-up followed by removal of the carried object.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class OpenPowerUp : PerformableAction
    {
        public OpenPowerUp(ActionPerformer performer) : base(performer) {}
        
        public override float PerformRadius
        {
            get { return 4; }
        }
        
        public override string Description {get { return "Open power-up"; } }
    
        public override bool IsPotentialTarget(GameObject target)
        {
            PowerUp powerUp = target.GetComponent<PowerUp>();
            return (powerUp != null) && !powerUp.given;
        }

        protected override bool IsValidTarget(Transform target)
        {
            PowerUp powerUp = target.GetComponent<PowerUp>();
            return (base.IsValidTarget(target) && (powerUp != null) && !powerUp.given);
        }
        
        public override bool CanBePerformed
        {
            // This does not call base.CanBePerformed, so only these three conditions decide
            // availability.
            get { return Performer != null && !Performer.IsBusy && HasValidTarget; }
        }
        
        public override bool IsObjectiveAction
        {
            get { return true; }
        }
        
        public override void Perform()
        {
            // The selection is cleared before the target lookup, so it stays cleared even when
            // nothing is found.
            Performer.ActionSelector.SelectedAction = null;
            
            Transform target = ClosestTarget;
            if (target == null)
                return;
            
            PowerUp powerUp = target.GetComponent<PowerUp>();
            // The given flag is checked again at perform time, so an already-opened power-up
            // queues nothing.
            if (Carrier != null && AI != null && (powerUp != null) && !powerUp.given)
            {
                AICommand cmd = new AICommand(AI);
                cmd.AddTask(new OpenPowerUpTask(AI, powerUp));
                cmd.AddTask(new RemoveCarriedObjectTask(AI));
                AI.GiveCommand(cmd);
                // The selector radius is refreshed only when a command was actually issued.
                Performer.ActionSelector.UpdateRadius();
            }
            

        }

    }
}

/*
 * Defines the firefighter action that queues extinguishing work on every valid fire and flammable
 * target in range. PerformRadius and GetExtinguisher both check the carried ExtinguisherObject
 * first and otherwise fall back to the unit's hand extinguisher, so the range shown and the tool
 * used come from the same source. Perform builds a single AICommand. It queues
 * rotate-and-extinguish pairs for burning fires first, then for flammables at risk, each group in
 * ValidTargetsByDistance order, and ends with a task that removes the carried object.
 * IsValidTarget decides which targets enter that list.
 */
using Fragment.RescueMobile;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.FireSimulation;
using UnityEngine;

namespace Fragment
{
    public class Extinguish : PerformableAction
    {
        public Extinguish(ActionPerformer performer) : base(performer) {}
        
        /// <summary>
        /// The range ring is hidden whenever no usable extinguisher exists, because PerformRadius
        /// then returns 0.
        /// </summary>
        public override bool ShowRange
        {
            get { return !Mathf.Approximately(PerformRadius, 0); }
        }
        public override bool IsObjectiveAction
        {
            get { return true; }
        }
        
        public override float PerformRadius
        {
            get {
                // A carried extinguisher takes priority over the hand extinguisher checked further
                // down.
                ExtinguisherObject extObject = Carrier.CurrentCarried as ExtinguisherObject;
                if (extObject != null)
                {
                    float range = extObject.Extinguisher.Range;
                    Nozzle nozzle = extObject.Extinguisher as Nozzle;
                    if (nozzle != null)
                    {
                        Pump pump = nozzle.WaterSource as Pump;
                        // Only a nozzle fed by a fire-engine pump gets the boost; for example,
                        // Range 10 with tankPowerIncrease 1.5 gives 15.
                        if (pump != null && pump.isFromFireEngine)
                        {
                            range = extObject.Extinguisher.Range * pump.tankPowerIncrease;   
                        }
                    }

                    // This keeps the boost from shrinking the range: with tankPowerIncrease 0.5, a
                    // range of 10 drops to 5 and is raised back to 10 here.
                    if (range < extObject.Extinguisher.Range)
                    {
                        range = extObject.Extinguisher.Range;
                    }

                    return range;
                }

                Firefighter firefighter = AI.Unit as Firefighter;
                // The hand extinguisher counts only while it still holds extinguishant; otherwise
                // the radius is 0 and no range is shown.
                if ((firefighter != null) && (firefighter.HandExtinguisher != null) && firefighter.HandExtinguisher.HasExtinguishant)
                    return firefighter.HandExtinguisher.Range;

                return 0;
            }
        }
        
        public override void Perform()
        {
            if (!HasValidTarget)
                return;

            AICommand cmd = new AICommand(AI);
            // This is resolved before any task is queued, because in the hand-extinguisher case it
            // spawns the tool object and puts it in the carrier's hands.
            Extinguisher usedNozzle = GetExtinguisher();
			Fire lastFire = null;

            foreach (Transform target in ValidTargetsByDistance)
            {
                Fire fireTarget = target.GetComponent<Fire>();

                if (fireTarget != null)
                {
					// Only the nearest fire whose dependencies are not cleared is kept;
					// ZoomToFirstDependency is called on it once the command has been given.
					if(lastFire == null && !fireTarget.DependenciesCleared())
					{
						lastFire = fireTarget;
					}
                    cmd.AddTask(new RotateTowardsTask(AI, fireTarget.transform));
                    cmd.AddTask(new ExtinguishTask(AI, fireTarget, null, usedNozzle));
                }
            }
            
            // The second pass queues flammables after every fire; a target with both components
            // gets tasks in both passes.
            foreach (Transform target in ValidTargetsByDistance)
            {
                Flammable flammableTarget = target.GetComponent<Flammable>();

                if (flammableTarget != null)
                {
                    cmd.AddTask(new RotateTowardsTask(AI, flammableTarget.transform));
                    cmd.AddTask(new ExtinguishTask(AI, null, flammableTarget, usedNozzle));
                }
            }
            
            // This drops whatever is carried once all targets are done, including a hand
            // extinguisher picked up in GetExtinguisher.
            cmd.AddTask(new RemoveCarriedObjectTask(AI));
            AI.GiveCommand(cmd);
			if(lastFire != null)
			{
				lastFire.ZoomToFirstDependency();
			}
        }
        
        /// <summary>
        /// Expects AI.Unit to be a Firefighter with a hand extinguisher whenever no
        /// ExtinguisherObject is carried, which matches the fallback in PerformRadius. In that case
        /// the hand extinguisher gets a tool object at the origin, tagged with a
        /// PortableExtinguisherObject, and the carrier picks it up.
        /// </summary>
        private Extinguisher GetExtinguisher()
        {
            Extinguisher ext = null;
            ExtinguisherObject extObject = Carrier.CurrentCarried as ExtinguisherObject;
            if (extObject != null)
            {
                ext = extObject.Extinguisher;
            }
            else
            {
                ext = (AI.Unit as Firefighter).HandExtinguisher;
                ext.CreateToolObject(Vector3.zero, Quaternion.identity, null);
                ext.ToolObject.GetOrAddComponent<PortableExtinguisherObject>().Extinguisher = ext;
                
                Carrier.PickUp(ext.ToolObject.GetComponent<CarriedObject>());
            }

            return ext;
        }
        
        public override string Description {get { return "Extinguish Fire"; } }
        
        public override bool IsPotentialTarget(GameObject target)
        {
            // The Flammable check relies on Unity's implicit conversion of a component to bool.
            return (target.GetComponent<Fire>() != null || target.GetComponent<Flammable>());
        }


        private bool IsFire(Transform target)
        {
            return target.GetComponent<Fire>() != null;
        }


        private bool IsIgnitable(Transform target)
        {
            return target.GetComponent<Flammable>() != null;
        }

        protected override bool IsValidTarget(Transform target)
        {
            if (!base.IsValidTarget(target))
                return false;

            Fire fire = target.GetComponent<Fire>();
            Flammable flammable = target.GetComponent<Flammable>();

            // A burning fire counts only while the unit is idle. A flammable that is not burning
            // and not Safe counts regardless, overriding the fire result.
            bool result = fire != null && fire.IsBurning && !AI.IsBusy;
            if (flammable != null && flammable.isBurning == false && !flammable.Safe())
                result = true;

            return result;
        }
    }
}

/*
 * Puts a FireHydrant tool model on a scene object and exposes it as that object's water source.
 * The hydrant is built in Awake or on the first read of Hydrant, whichever comes first, so other
 * components can use it before Awake runs.
 */
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

using Fragment.RescueMobile.CarrySystem;
namespace Fragment.RescueMobile
{
    public class HydrantObject : WaterSourceObject
    {
        private FireHydrant _hydrant;

        public int outputs = 5;
        public int maxPower = 24;
        public RestrictedMovement Mover;
        public bool RequiresWaterTanker = false;
        public SupplyHoseObject supplyHoseObject;

        public FireHydrant Hydrant
        {
            get
            {
                InitHydrant();
                return this._hydrant;
            }
        }

        void Awake()
        {
            InitHydrant();
        }
        
        /// <summary>
        /// The null check makes the tool creation, the ExtinguisherObject component, the event
        /// handler registration and the objective count happen only once per object.
        /// </summary>
        private void InitHydrant()
        {
            if (_hydrant == null)
            {
                _hydrant = new FireHydrant(outputs, maxPower);
                _hydrant.SetToolObject(gameObject);

                global::ExtinguisherObject extObj = gameObject.AddComponent<global::ExtinguisherObject>();
                extObj.RelatedTool = _hydrant;

                RegisterEventHandlers();
                MissionController.MissionObjectiveAdded();
            }
        }

        public override ExtinguishantConnectionPoint WaterSource
        {
            get { return Hydrant; }
        }
    }
}

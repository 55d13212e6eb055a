/*
 * Sets up a vehicle placed in a scene, on the first Start. If the object has no UnitObject yet, it
 * creates a TVehicle and its starting crew, and links each crew member to the vehicle. It then
 * builds the vehicle view on this GameObject and the crew views, and copies the inspector-set
 * sirens, lights and controllers onto the FireEngineObject. After that the component destroys
 * itself, so the setup runs once. Assigning RelatedVehicle raises RelatedVehicleChanged.
 */
using UnityEngine;
using System;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.AI;

namespace Fragment
{
    public class PrePlacedVehicle<TVehicle> : MonoBehaviour
        where TVehicle: Vehicle, new()
    {
        /// <summary>
        /// Only Firefighter entries produce crew; any other type logs an error and is skipped.
        /// </summary>
        public Unit.Type[] startingStaff;
        public AudioBase doorSlamSound;
        public AudioBase[] sirens;
        public LightManager topLights;
        public ToolType[] startingTools;
        public GameObject tiltablePart;
        public LadderVehicleController ladderController;
        public CraneLiftController craneController;
        public SupportVehicleDialog.SpecialVehicleType currentType;
        public event Action RelatedVehicleChanged;

        private Vehicle _relatedVehicle;
        public Vehicle RelatedVehicle
        {
            get
            {
                return _relatedVehicle;
            }
            set
            {
                _relatedVehicle = value;
                if (RelatedVehicleChanged != null)
                {
                    RelatedVehicleChanged();
                }
            }
        }

        private bool HasUnitObject
        {
            get
            {
                // Looking up by the UnitObject type also finds subclasses such as
                // FireEngineObject, so an object that already has its view skips setup.
                return GetComponent(typeof(UnitObject)) != null;
            }
        }
        
        protected virtual void Start()
        {
            if(!HasUnitObject)
            {
                InitUnit();
            }
            
            // Only this component is removed; the vehicle and its views stay.
            Destroy(this);
        }

        protected virtual void InitUnit()
        {
            StateObjectHolder activeStateObjectHolder = StateObjectHolder.GetActiveStateObjectHolder();
            
            TVehicle vehicle = new TVehicle();
            foreach(var staffType in startingStaff)
            {
                Staff staffMember = InstantiateStaffByType(staffType);

                if(staffMember != null)
                {                     
                    // The staff member is linked to the vehicle through the game before it enters
                    // the vehicle.
                    staffMember.SetAssociatedVehicle(vehicle);
                    vehicle.EnterStaff(staffMember);
                   
                    if(activeStateObjectHolder != null && staffMember.RelatedObject != null)
                    {
                        staffMember.RelatedObject.transform.parent = activeStateObjectHolder.transform;
                    }
                }
            }
            
            InitViews(vehicle);
        }

        private void InitViews(Vehicle vehicle)
        {
            // Listeners are notified before any views exist.
            RelatedVehicle = vehicle;
            vehicle.doorSlam = doorSlamSound;
            // The assignments below fetch a FireEngineObject from this object, so they rely on
            // InitView having added one, as FireEngine.InitView does.
            vehicle.InitView(gameObject);

            foreach(var staff in vehicle.GetAllStaffMembersInVehicle())
            {
                staff.InitViews();
                // Crew start inside the vehicle, so their newly created views are hidden.
                staff.DrawStaffMember(false);
            }
            gameObject.GetComponent<FireEngineObject>().sirens = sirens;
            gameObject.GetComponent<FireEngineObject>().topLights = topLights;
            gameObject.GetComponent<FireEngineObject>().tiltableEngine = tiltablePart;
            gameObject.GetComponent<FireEngineObject>().LadderController = ladderController;
            gameObject.GetComponent<FireEngineObject>().CraneController = craneController;
            gameObject.GetComponent<FireEngineObject>().currentSpecialType = currentType;
        }

        private static Staff InstantiateStaffByType(Unit.Type type)
        {
            switch(type)
            {
                case Unit.Type.Firefighter: 
                    {
                        return new Firefighter();   
                    }                
                default:
                    {
                        // The caller treats the null returned below as nothing to add.
                        Debug.LogError("Could not create " + Enum.GetName(typeof(Unit.Type), type));
                        break;
                    }
            }
            
            return null;
        }
    }
}

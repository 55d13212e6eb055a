/*
 * Turns a support vehicle into one of four special types at run time. Initialize tags the object
 * SupportVehicle, clears truckParent, hides the hydrant and adds the chosen type's truck prefab
 * under truckParent. Ladder and crane trucks get this object's RestrictedMovement and have their
 * controller stored here. The truck's lights and tiltable section then come from its
 * FireEngineInfo. Without one, lights come from a MovementTargetReference instead. In both cases
 * the truck's movement target is pointed at this object's FollowMovementTarget.
 */
using UnityEngine;
using Fragment.Utility.TransformExtensions;

namespace Fragment.RescueMobile
{
    public class InvokableSupportVehicle : PrePlacedFireEngine
    {
        public GameObject LadderVehicle;
        public GameObject SupportAmbulance;
        public GameObject CraneVehicle;
        public GameObject WaterCarrier;

        public GameObject hydrantObject;

        public Fragment.RescueMobile.Audio.AudioBase deploymentSound;

        /// <summary>
        /// Overriding without calling base means the PrePlacedFireEngine Awake logic is skipped for
        /// this type.
        /// </summary>
        protected override void Awake()
        {
            //dont do anything here
        }

        public void Initialize(SupportVehicleDialog.SpecialVehicleType vType)
        {
            this.gameObject.tag = "SupportVehicle";
            
            truckParent.transform.ClearAllChildren();

            GameObject truckObj = null;
            FireEngineInfo info = null;

            // Hidden for every type and shown again only for the water carrier.
            hydrantObject.SetActive(false);

            currentType = vType;

            switch (vType)
            {
                case SupportVehicleDialog.SpecialVehicleType.Ladder:
                    truckObj = NGUITools.AddChild(truckParent, this.LadderVehicle);
                    info = truckObj.GetComponent<FireEngineInfo>();
                    if (info != null)
                    {
                        this.ladderController = info.ladderController;
                        info.ladderController.vehicleMover = this.GetComponent<DragPaths.RestrictedMovement>();
                    }

                    var follower = this.GetComponent<FollowMovementTarget>();
                    // Only the ladder adjusts its follower for height differences, and only the
                    // ladder keeps its deploy helper enabled further below.
                    follower.SetMovementTargetForHeightDifferences();
                    break;

                case SupportVehicleDialog.SpecialVehicleType.Ambulance:
                    truckObj = NGUITools.AddChild(truckParent, this.SupportAmbulance);
                    break;

                case SupportVehicleDialog.SpecialVehicleType.Crane:
                    truckObj = NGUITools.AddChild(truckParent, this.CraneVehicle);
                    info = truckObj.GetComponent<FireEngineInfo>();
                    if (info != null)
                    {
                        info.craneController.vehicleMover = this.GetComponent<DragPaths.RestrictedMovement>();
                        this.craneController = info.craneController;
                    }
                    break;

                case SupportVehicleDialog.SpecialVehicleType.WaterCarrier:
                    truckObj = NGUITools.AddChild(truckParent, this.WaterCarrier);

                    hydrantObject.SetActive(true);
                    break;
            }

            // FireEngineInfo is fetched again because the ambulance and water carrier cases never
            // fetched it. A type outside the four cases leaves truckObj null, and nothing more is
            // set up.
            if (truckObj != null)
            {
                info = truckObj.GetComponent<FireEngineInfo>();
                if (info != null)
                {
                    info.ResetColor();
                    this.topLights = info.emergencyLights;
                    this.tiltablePart = info.tiltableSection;
                    if (info.movTrgRef != null)
                    {
                        info.movTrgRef.MovementTarget = this.GetComponent<FollowMovementTarget>();
                        // Every type except Ladder has the deploy helper on its target disabled.
                        if (vType != SupportVehicleDialog.SpecialVehicleType.Ladder)
                        {
                            info.movTrgRef.MovementTarget.Target.DisableDeployHelper();
                        }
                    }
                    else
                    {
                        Debug.LogError("PrePlacedFireEngine::ReplaceFireEngineWitchSpecialVehicle - can't find object with collider for movement target placement");
                    }

                }
                else
                {
                    // A truck without FireEngineInfo is wired through a MovementTargetReference on
                    // its root. Its lights are taken only when that reference has a light manager.
                    MovementTargetReference movTrgRef = truckObj.GetComponent<MovementTargetReference>();
                    if (movTrgRef != null)
                    {
                        movTrgRef.MovementTarget = this.GetComponent<FollowMovementTarget>();
                        if (vType != SupportVehicleDialog.SpecialVehicleType.Ladder)
                        {
                            movTrgRef.MovementTarget.Target.DisableDeployHelper();
                        }
                        if (movTrgRef.lightManager != null)
                        {
                            this.topLights = movTrgRef.lightManager;
                        }
                    }
                }

            }
        }
    }
}

/*
 * A carried nozzle whose carrier is kept within hose length of an anchor point. Awake attaches a
 * StayWithinDistance restrictor sized from the player's AttackHoseLength; PickUp registers it with
 * the carrier's movement and target restrictors and RemoveRestrictors takes it out again.
 * Assigning Nozzle wires the model into the extinguisher and makes a disconnection force the
 * carrier to discard it. Drop tears everything down: sound, restrictors, hose connections and
 * finally the object itself.
 */
using UnityEngine;

using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.RescueMobile.DragPaths;

namespace Fragment.RescueMobile
{
    public class NozzleObject : ExtinguisherObject
    {
        Nozzle              _nozzle;

        StayWithinDistance _restrictor;

        public VectrosityRangeIndicator RangeDisplay
        {
            // Reads the restrictor created in Awake, so it is only valid after Awake has run.
            get { return _restrictor.Indicator; }
        }

        void Awake()
        {
            _restrictor = gameObject.GetOrAddComponent<StayWithinDistance>();
            _restrictor.allowedDistance = PlayerData.Instance.AttackHoseLength;
        }

        /// <summary>
        /// Changes the allowed distance after creation; ignored before Awake has created the
        /// restrictor.
        /// </summary>
        public void SetRestriction(float value)
        {
            if(_restrictor != null)
            {
                _restrictor.UpdateRange(value);
            }
        }

        public Nozzle Nozzle
        {
            get { return _nozzle; }
            set
            {
                // Also sets the base Extinguisher and subscribes to Disconnected, so the value
                // must not be null.
                _nozzle = value;
                Extinguisher = value;
                _nozzle.Disconnected += HandleDisconnected;
            }
        }

        /// <summary>
        /// When the hose disconnects, a current carrier discards the nozzle.
        /// </summary>
        void HandleDisconnected()
        {
            CarriedObject carried = GetComponent<CarriedObject>();
            if (carried != null && carried.CurrentCarrier != null)
            {
                carried.CurrentCarrier.Discard();
            }
        }

        /// <summary>
        /// Returns the first input node the extinguishing system reports for this nozzle, or null
        /// when there is no game or no connection.
        /// </summary>
        public ExtinguishantConnectionPoint WaterSource
        {
            get
            {
                ExtinguishantConnectionPoint[] iNodes = null;
                if (AppManager.Game != null)
                {
                    iNodes = AppManager.Game.ExtinguishingSystem.ConnectedInputNodes(Nozzle);
                }
                
                if (iNodes != null && iNodes.Length > 0)
                {
                    return iNodes[0];
                }
                
                return null;
            }
        }

        public Transform AchorPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Pickup still succeeds when the carrier has no FollowMovementTarget, just without a
        /// distance limit. Otherwise the restrictor anchors at AchorPoint, shows its indicator on
        /// the carrier's Selectable and joins both restrictor lists.
        /// </summary>
        public override bool PickUp(ObjectCarrier carrier)
        {
            if (!base.PickUp(carrier))
                return false;

            // Restrict movement to hose length
            FollowMovementTarget followTarget = carrier.GetComponent<FollowMovementTarget>();
            if (followTarget == null)
                return true;

            _restrictor.target = AchorPoint;
            _restrictor.IndicatorTarget = followTarget.GetComponent<Selectable>();
            followTarget.MovementRestrictors.AddRestrictor(_restrictor);
            followTarget.Target.Restrictors.AddRestrictor(_restrictor);

            return true;
        }

        public override bool Drop()
        {
            // The carrier is kept in a local before base.Drop so the cleanup below works on the
            // unit that held the nozzle; with no carrier the drop fails.
            ObjectCarrier carrier = CurrentCarrier;
            if (carrier == null || !base.Drop()) return false;

            StaffAI staffAI = carrier.GetComponent<StaffAI>();

            if (staffAI != null)
            {
                staffAI.hoseAudio.StopNozzleSound();
            }

            RemoveRestrictors(carrier);

            // Disconnect Nozzle from any attached Hoses, so that they are freed up
            if (AppManager.Game != null)
            {
                AppManager.Game.ExtinguishingSystem.DisconnectNode(Nozzle);
            }

            // Destroy this game object
            Destroy(gameObject);

            return true;
        }

        /// <summary>
        /// Mirrors PickUp: removes the restrictor from both lists and hides its indicator; a null
        /// carrier or one without FollowMovementTarget is left untouched.
        /// </summary>
        public void RemoveRestrictors(ObjectCarrier carrier)
        {
            if (carrier == null)
                return;

            // Remove distance restriction
            FollowMovementTarget followTarget = carrier.GetComponent<FollowMovementTarget>();
            if (followTarget == null)
                return;

            followTarget.MovementRestrictors.RemoveRestrictor(_restrictor);
            followTarget.Target.Restrictors.RemoveRestrictor(_restrictor);
            _restrictor.DisableIndicator();
        }
    }
}

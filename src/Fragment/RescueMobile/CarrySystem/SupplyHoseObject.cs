/*
 * Lets a carrier lay a supply hose between a fire hydrant and a pump tank, then moves water from
 * one to the other. Picking the object up puts the hose end on the carried object. Whichever of
 * Hydrant or Tank is assigned first becomes the hose start and leashes the carrier to it. The
 * second becomes the end point and releases the carrier. Once both are set, a coroutine moves
 * water each frame until the tank stops filling or the source vehicle runs dry. It then restores
 * movement and drops the object, which destroys it.
 */
using System.Collections;
using Fragment.RescueMobile;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.CarrySystem
{
    /// <summary>
    /// The object that lets the player to take a flameHose from tap to pump
    /// </summary>
    public class SupplyHoseObject : CarriedObject
    {
        public float fillRate = 100;
        public float length = 10;
        FireHydrant _hydrant;
        Pump _tank;
        bool _hasStarted = false;
        HoseObject _hose;
        /// <summary>
        /// Created once in Awake with allowedDistance = length, then added to and removed from the
        /// carrier's restrictor lists; a set target marks it as already attached.
        /// </summary>
        StayWithinDistance _restrictor;
        public FireHydrant Hydrant
        {
            get{return _hydrant;}
            set
            {
                _hydrant = value;
                // The hydrant's output flag raised here is cleared again in OnDestroy.
                _hydrant.OutputConnected = true;
                SetConnectionPoint(_hydrant.ToolObject.transform);
                StartIfReady();
            }
        }

        public Pump Tank
        {
            get{return _tank;}
            set
            {
                _tank = value;
                _tank.SupplyHose = this;
                SetConnectionPoint(_tank.ToolObject.transform);
                StartIfReady();
            }
        }

        /// <summary>
        /// The first point assigned becomes the hose start; any later one becomes the end.
        /// </summary>
        void SetConnectionPoint(Transform point)
        {
            if(!SetStartPoint(point))
            {
                SetEndPoint(point);
            }
        }

        bool SetStartPoint(Transform point)
        {
            if(_hose.startPoint != null)
            {
                return false;
            }
            _hose.startPoint = point;
            CreateRestrictor();

            return true;
        }

        void SetEndPoint(Transform point)
        {
            _hose.endPoint = point;
            // Attaching the end finishes the carry: the leash is lifted, the carrier is emptied
            // and the object is parented to the point so it stays there.
            RemoveRestrictors(CurrentCarrier);
            CurrentCarrier.CurrentCarried = null;
            CurrentCarrier = null;
            gameObject.transform.parent = point;
        }

        void CreateRestrictor()
        {
            // Attaches only once, and only when both a carrier and a start point exist; it is
            // called from both SetStartPoint and PickUp, so whichever of them happens last does
            // the attaching.
            if(_restrictor.target != null || CurrentCarrier == null || _hose.startPoint == null)
            {
                return;
            }
            var cfm = CurrentCarrier.GetComponent<FollowMovementTarget>();
            if(cfm == null)
            {
                return;
            }
            _restrictor.target = _hose.startPoint;
            _restrictor.IndicatorTarget = cfm.GetComponent<Selectable>();
            cfm.MovementRestrictors.AddRestrictor(_restrictor);
            // The restrictor goes on both the carrier's own list and its movement target's list,
            // and RemoveRestrictors takes it off both.
            cfm.Target.Restrictors.AddRestrictor(_restrictor);
        }

        void StartIfReady()
        {
            // _hasStarted is set inside RefillTank before its first yield, so a later setter call
            // does not start a second coroutine.
            if(!_hasStarted && _hydrant != null && _tank != null)
            {
                StartCoroutine(RefillTank());
            }
        }

        void Awake()
        {
            // _hose must exist before Hydrant or Tank are set, since SetStartPoint reads its
            // startPoint.
            _hose = gameObject.GetOrAddComponent<HoseObject>();
            _hose.HoseThickness = 0.3f;
            _hose.HoseColor = new Color(1, .9f, 0);
            _restrictor = gameObject.GetOrAddComponent<StayWithinDistance>();
            _restrictor.allowedDistance = length;
        }

        void OnDestroy()
        {
            // Undoes the flags that the setters and RefillTank raised, for whichever of hydrant
            // and tank were assigned.
            if(_hydrant != null)
            {
                _hydrant.OutputConnected = false;
            }
            if(_tank != null)
            {
                _tank.SupplyHose = null;
                _tank.IsBeingFilled = false;
            }
            RemoveRestrictors(CurrentCarrier);
        }

        public override bool PickUp(ObjectCarrier carrier)
        {
            if(!base.PickUp(carrier))
                return false;
            // The hose end follows the carried object until SetEndPoint moves it to the second
            // connection point.
            _hose = gameObject.GetOrAddComponent<HoseObject>();
            _hose.endPoint = transform;
            CreateRestrictor();
            return true;
        }
        public override bool Drop()
        {
            // The carrier is captured before base.Drop so its restrictors can still be removed
            // afterwards.
            ObjectCarrier carrier = CurrentCarrier;
            if(!base.Drop())
            {
                return false;
            }
            RemoveRestrictors(carrier);
            // Dropping always ends in destruction, and OnDestroy then resets the hydrant and tank.
            Destroy(gameObject);
            return true;
        }

        public void RemoveRestrictors(ObjectCarrier carrier)
        {
            if(carrier == null)
            {
                return;
            }
            var cfm = carrier.GetComponent<FollowMovementTarget>();
            if(cfm == null)
            {
                return;
            }
            cfm.MovementRestrictors.RemoveRestrictor(_restrictor);
            cfm.Target.Restrictors.RemoveRestrictor(_restrictor);
            _restrictor.DisableIndicator();
        }

        IEnumerator RefillTank()
        {
            _hasStarted = true;
            // The tank's parent vehicle is held in place while water flows.
            RestrictedMovement mover = _tank.ToolObject.transform.parent.GetComponent<RestrictedMovement>();
            _tank.IsBeingFilled = true;
            mover.BlockAllMovement = true;

            // When the hydrant's parent has a FireEngineInfo, water is drawn from its WaterAmount;
            // otherwise the fill is not capped by any source amount.
            FireEngineInfo feInfo = null;
            if (_hydrant.ToolObject != null && _hydrant.ToolObject.transform.parent != null)
            {
                feInfo = _hydrant.ToolObject.transform.parent.GetComponentInChildren<FireEngineInfo>();
            }
            while(_tank.IsBeingFilled)
            {
                // E.g. fillRate 100 at 0.02 s per frame gives 2 units; if the source holds only
                // 1.5, the request drops to 1.5.
                float fill = fillRate * Time.deltaTime;
                if (feInfo != null && feInfo.WaterAmount < fill)
                {
                    fill = feInfo.WaterAmount;
                }
                // Only what the tank actually accepted is subtracted from the source, and an empty
                // source ends the loop.
                float amountThatWentIn = _tank.RefillTank(fill);
                if (feInfo != null)
                {
                    feInfo.WaterAmount -= amountThatWentIn;
                    if (feInfo.WaterAmount <= 0)
                    {
                        break;
                    }
                }
                yield return null;
            }
            // After filling, movement stays blocked only while the tank still feeds an output in
            // the extinguishing system.
            _tank.IsBeingFilled = false;
            _tank.OnInputDisconnected();
            if(AppManager.Game != null)
            {
                mover.BlockAllMovement = AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(_tank);
            }
            // Drop destroys this object, which also ends the coroutine.
            Drop();
        }
    }
}

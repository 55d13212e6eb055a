/*
 * Lets a pump fire water through a turret mounted on it and animates that turret's aim. Turret is
 * an extinguisher with no supply of its own: consumption, power and availability are forwarded to
 * its Pump, and its range is fixed at 10. TurretObject binds a Turret to its game object, creating
 * one when a pump is assigned. It turns the object with HOTween and tracks completion, so callers
 * can tell when aiming has finished.
 */
using System;
using Fragment.Utility;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// A special kind of extinguisher that is actually atached to the pump.
    /// </summary>
    public class Turret : Extinguisher
    {
        Pump _pump;

        /// <summary>
        /// Without a pump the turret reports no extinguishant and base power; Pump must be set
        /// before ConsumeExtinguishant is called.
        /// </summary>
        public Turret() : base(false, 0f) {}

        /// <summary>
        /// The capacity is taken from the pump's maximum, while the pump keeps the actual amount.
        /// </summary>
        public Turret(Pump pump) : base(false, pump.MaxAmountOfExtinguishant)
        {
            _pump = pump;
        }

        public Pump Pump
        {
            get{return _pump;}
            set{_pump = value;}
        }

        public override bool ConsumeExtinguishant()
        {
            return _pump.ConsumeExtinguishant();
        }

        public override float ExtinguishingPower
        {
            get { return _pump != null ? _pump.ExtinguishingPower : base.ExtinguishingPower; }

            protected set { base.ExtinguishingPower = value; }
        }

        public override bool HasExtinguishant
        {
            get { return _pump != null && _pump.HasExtinguishant; }
        }

        public override bool HasRange
        {
            get { return true; }
        }

        public override float Range
        {
            get { return 10f; }
        }

	}

    /// <summary>
    /// For displaying and controlling the turret
    /// </summary>
    public class TurretObject : ExtinguisherObject
    {
        Turret _turret;
        Quaternion _targetRotation;
        Tweener _tweener;
        bool tweenCompleted = false;
        public EaseType rotationEasing = EaseType.EaseInOutSine;
        public float maxRotationDuration = 3;
        public float minRotationDuration = 1;
        public float TurretPowerMultiplier = 1.0f;

        public Turret Turret
        {
            get{return _turret;}

            set
            {
                _turret = value;
                // Setting the turret also makes this object its tool object and registers it as
                // this object's extinguisher.
                _turret.ToolObject = gameObject;
                Extinguisher = value;
            }
        }

        public Pump Pump
        {
            get{return _turret != null? _turret.Pump : null; }

            set
            {
                // Assigning a pump before any turret exists creates a turret for it.
                if(_turret == null)
                {
                    Turret = new Turret(value);
                }
                else
                {
                    _turret.Pump = value;
                }
            }
        }

        /// <summary>
        /// Flag for checking if rotating. Needed to make sure the HOTween isn't still active, because some tweens end
        /// slightly off.
        /// </summary>
        public bool IsRotating
        {
            get 
			{
				bool rotatingStatus = _tweener != null && HOTween.IsTweening(_tweener.id);
				if (tweenCompleted) rotatingStatus = false;
				return rotatingStatus;			
			}
        }

        /// <summary>
        /// Rotate the object so it faces the position but still parented.
        /// </summary>
        /// <param name="position">Target to look at.</param>
        public void RotateTowards(Vector3 position)
        {
            var dif = position - transform.position;
            // Height is dropped so the turret only turns horizontally; the direction is then put
            // into the parent's space because the rotation is applied as localRotation.
            dif.y = 0;
            dif = transform.parent.InverseTransformDirection(dif);
            // This keeps local forward fixed and points the turret's negative up axis along the
            // direction, so it spins about its local z axis.
            var newRot = Quaternion.LookRotation(Vector3.forward, -dif);
            RotateTo(newRot);
        }

        /// <summary>
        /// Removes any rotation.
        /// </summary>
        [ContextMenu("Reset rotation")]
        public void RestoreRotation()
        {
            RotateTo(Quaternion.identity);
        }

        /// <summary>
        /// Rotates the turret to the given rotation in local domain.
        /// </summary>
        /// <param name="rotation">Rot.</param>
        public void RotateTo(Quaternion rotation)
        {
            if(IsRotating)
            {
                // A running tween is killed first, so two tweens never drive localRotation at
                // once.
                _tweener.Kill();
                _tweener = null;
            }
            float differenceAngle = Quaternion.Angle(transform.localRotation, rotation);
            // With the default durations, a 90° turn takes 1 + 2 × 0.5 = 2 seconds and a 180° turn
            // the full 3.
            float duration = minRotationDuration + (maxRotationDuration - minRotationDuration) * (differenceAngle / 180);
            var tweenParams = new TweenParms().Prop("localRotation", rotation).Ease(rotationEasing)
                    .OnComplete(TweenCompleted);
            _tweener = HOTween.To(transform, duration, tweenParams);
            // The flag is cleared for the new tween, but set again at once if HOTween returned no
            // live tweener, so the turret counts as done.
            tweenCompleted = false;
			if((_tweener == null) || _tweener.destroyed) tweenCompleted = true;
        }

        void TweenCompleted()
        {
            tweenCompleted = true;
        }
    }
}

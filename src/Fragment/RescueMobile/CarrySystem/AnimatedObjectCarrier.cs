/*
 * A carrier that swaps its animator's move and idle animations to match what it carries. Setting
 * CurrentCarried stores the object in the base class. It then resets the animations when the carry
 * is cleared, or copies them from the carried object's CarryAnimations component.
 */
using UnityEngine;

namespace Fragment.RescueMobile.CarrySystem
{
	/// <summary>
	/// Define animations for carried object. The move and idle animations are taken from the CarryAnimations component of the carried object.
	/// </summary>
	public class AnimatedObjectCarrier : ObjectCarrier
	{
		private IObjectCarrierAnimator _animator;

        protected IObjectCarrierAnimator CarrierAnimator
        {
			get {
				// Found through the interface and cached; while none is found, the lookup repeats
				// on every access.
				_animator = _animator ?? gameObject.GetComponentWithInterface<IObjectCarrierAnimator>();
				return _animator;
			}
		}

        public override CarriedObject CurrentCarried
        {
            get
            {
                return base.CurrentCarried;
            }
            set
            {
                base.CurrentCarried = value;

                if (CarrierAnimator == null)
                    return;

                if (value == null) 
                {
	                CarrierAnimator.ResetAnimations();
	            } 
                else 
                {
                    CarryAnimations carryAnimations = value.GetComponent<CarryAnimations>();
	                // A carried object without CarryAnimations leaves the previous animations in
	                // place.
	                if (carryAnimations != null)
	                {
	                    CarrierAnimator.MoveAnimation = carryAnimations.moveAnimation;
	                    CarrierAnimator.IdleAnimation = carryAnimations.idleAnimation;
	                }
	            }
	        }
	    }
	}
}

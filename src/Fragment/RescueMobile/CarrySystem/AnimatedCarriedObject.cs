using UnityEngine;

namespace Fragment.RescueMobile.CarrySystem
{
    /// <summary>
    /// Control the animations of a carried object. Make sure you set two well named animations on 
    /// the animation component attached to the carried object.
    /// The carried object will by default play ".notCarried" animation 
    /// If carried it will play ".carried" animations.
    /// </summary>
    public class AnimatedCarriedObject : CarriedObject
    {
        #region Private variables
        [SerializeField]
        private Animation _targetAnimationComponent;
        #endregion

        #region Properties
        public Animation TargetAnimationComponent
        {
            get
            {
                return _targetAnimationComponent;
            }
            set
            {
                _targetAnimationComponent = value;
                InitAnimationComponent();
                UpdateAnimation();
            }
        }
        #endregion

        #region Methods
        public override bool PickUp(ObjectCarrier carrier)
        {
            bool success = base.PickUp(carrier);
            // Runs even when the pick-up fails, so the animation always follows the actual carrier
            // state.
            UpdateAnimation();
            return success;
        }

        public override bool Drop()
        {
            bool success = base.Drop();
            UpdateAnimation();
            return success;
        }

        protected virtual void Awake()
        {
            // With no component set here or found in children, setup waits until
            // TargetAnimationComponent is assigned.
            _targetAnimationComponent = _targetAnimationComponent ?? GetComponentInChildren<Animation>();
            if (_targetAnimationComponent != null)
            {
                InitAnimationComponent();
                UpdateAnimation();
            }
        }

        private void InitAnimationComponent()
        {
            // Uses a child Animation only when none was assigned. Both clips must be set, or the
            // AddClip calls fail.
            _targetAnimationComponent = _targetAnimationComponent ?? GetComponentInChildren<Animation>();
            _targetAnimationComponent.AddClip(notCarriedAnimation, notCarriedAnimation.name);
            _targetAnimationComponent.AddClip(carriedAnimation, carriedAnimation.name);
        }

        public void UpdateAnimation()
        {
            if (_targetAnimationComponent == null)
            {
                return;
            }
            if (CurrentCarrier == null)
            {
                // The carried clip cross-fades in, but the not-carried clip replaces it at once.
                _targetAnimationComponent.Play(notCarriedAnimation.name);
            }
            else
            {
                _targetAnimationComponent.CrossFade(carriedAnimation.name);
            }
        }
        #endregion
        
        #region Inspector variables
        public AnimationClip notCarriedAnimation;
        public AnimationClip carriedAnimation;
        #endregion
    }
}

using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// A victim in the scene that a unit can carry: a victim prefab, or a firefighter who collapsed.
    /// It owns the victim's state and registers it with the mission's VictimManager.
    /// </summary>
    public class VictimObject : AnimatedCarriedObject
    {
        /// <summary>
        /// Set by VictimRandomIdleAnimations.StandUp; a standing victim walks with the carrier.
        /// </summary>
        public bool isStanding;

        private Victim _victim;

        public Victim Victim
        {
            get
            {
                EnsureVictim();
                return _victim;
            }
        }

        public bool IsCarried
        {
            get { return CurrentCarrier != null; }
        }

        public bool WasFireFighter { get; set; }

        protected override void Awake()
        {
            EnsureVictim();

            // A collapsed firefighter has no carry clips of its own, so it gets placeholder poses
            // and the Animation of its model.
            if (notCarriedAnimation == null)
            {
                notCarriedAnimation = new AnimationClip();
                notCarriedAnimation.name = "victimLying";
            }
            if (carriedAnimation == null)
            {
                carriedAnimation = new AnimationClip();
                carriedAnimation.name = "victimCarried";
            }

            base.Awake();

            if (TargetAnimationComponent == null)
            {
                Animation anim = GetComponentInChildren<Animation>();
                if (anim == null)
                    anim = gameObject.AddComponent<Animation>();
                TargetAnimationComponent = anim;
            }
        }

        /// <summary>
        /// The victim is created once and registered with the running mission's VictimManager.
        /// </summary>
        private void EnsureVictim()
        {
            if (_victim != null)
                return;

            _victim = new Victim();
            _victim.relatedObject = gameObject;

            StateObjectHolder holder = StateObjectHolder.GetActiveStateObjectHolder();
            VictimManager manager = holder != null ? holder.GetManager<VictimManager>() : null;
            if (manager != null)
                manager.AddVictim(_victim);
        }
    }
}

/*
 * A burning fire: its Health is the amount of fire left. While it burns it heats the ignitable
 * Flammable objects around it (heat falls off with squared distance, as HeatReceiver reads it),
 * and counts itself in their firesCount while they are in reach. When its Health falls to half of
 * the most it had, and when it falls to nothing, it tells the MissionController; an extinguished
 * fire stops heating and stays out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.FireSimulation
{
    public enum FireStatus
    {
        BURNING,
        EXTINGUISHED
    }

    public class Fire : GuiHighlightableObject
    {
        [SerializeField]
        private float _health = 100f;

        /// <summary>
        /// Flammables farther than this get no heat from the fire.
        /// </summary>
        public float heatRadius = 20f;

        private FireStatus _status = FireStatus.BURNING;
        private float _maxHealth;
        private bool _halfHealthNotified;
        private bool _updated;
        private readonly HashSet<Flammable> _heatedFlammables = new HashSet<Flammable>();

        public FireStatus Status
        {
            get { return _status; }
        }

        public bool IsBurning
        {
            get { return _status == FireStatus.BURNING; }
        }

        /// <summary>
        /// The highest Health the fire has had; the half-health notice is measured against it.
        /// </summary>
        public float MaxHealth
        {
            get { return Mathf.Max(_maxHealth, _health); }
        }

        /// <summary>
        /// Never below zero. A burning fire whose Health reaches zero is extinguished.
        /// </summary>
        public float Health
        {
            get { return _health; }
            set
            {
                _health = Mathf.Max(0f, value);

                if (!IsBurning)
                {
                    return;
                }

                // Values set before the first frame are the fire's set-up, not damage.
                if (_health > _maxHealth || !_updated)
                {
                    _maxHealth = _health;
                }

                if (_fireProgressSlider != null && _maxHealth > 0f)
                {
                    _fireProgressSlider.value = _health / _maxHealth;
                }

                if (_health <= 0f)
                {
                    Extinguish();
                }
                else if (!_halfHealthNotified && _health <= _maxHealth * 0.5f)
                {
                    _halfHealthNotified = true;
                    MonoSingleton<MissionController>.Instance.FireHalfHealthReached();
                }
            }
        }

        void Awake()
        {
            _maxHealth = _health;
        }

        void Update()
        {
            if (!IsBurning)
            {
                return;
            }

            _updated = true;
            HeatNearbyFlammables();
        }

        private void HeatNearbyFlammables()
        {
            Flammable[] nearby = MonoSingleton<IgnitableManager>.Instance.GetIgnitablesNearPosition(transform.position, heatRadius);
            var inReach = new HashSet<Flammable>();

            foreach (Flammable flammable in nearby)
            {
                if (flammable == null || flammable.isBurning)
                {
                    continue;
                }

                inReach.Add(flammable);
                if (_heatedFlammables.Add(flammable))
                {
                    flammable.firesCount++;
                    flammable.NearbyFlames++;
                }

                float distance = Vector3.Distance(transform.position, flammable.transform.position);
                flammable.ModifyTemperature(_health / (1f + distance * distance));
            }

            // Flammables that left the reach (or caught fire) no longer count this fire.
            var leaving = new List<Flammable>();
            foreach (Flammable flammable in _heatedFlammables)
            {
                if (!inReach.Contains(flammable))
                {
                    leaving.Add(flammable);
                }
            }
            foreach (Flammable flammable in leaving)
            {
                StopHeating(flammable);
            }
        }

        private void StopHeating(Flammable flammable)
        {
            _heatedFlammables.Remove(flammable);
            if (flammable != null)
            {
                flammable.firesCount = Mathf.Max(0, flammable.firesCount - 1);
                flammable.NearbyFlames = Mathf.Max(0, flammable.NearbyFlames - 1);
            }
        }

        private void Extinguish()
        {
            _status = FireStatus.EXTINGUISHED;

            foreach (Flammable flammable in new List<Flammable>(_heatedFlammables))
            {
                StopHeating(flammable);
            }

            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
            {
                particles.Stop();
            }

            MonoSingleton<MissionController>.Instance.FireExtinguished();
        }
    }
}

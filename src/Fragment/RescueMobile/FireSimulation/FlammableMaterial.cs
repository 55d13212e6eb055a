/*
 * Counts an ignition timer down faster the more burning fires sit inside a trigger sphere around
 * the object. Awake makes the required SphereCollider a trigger and sizes it from CheckRadius.
 * Each Fire that enters the sphere is kept in a set. Every frame, Update subtracts deltaTime times
 * the number of those fires that are currently burning.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.FireSimulation {
    [RequireComponent(typeof(SphereCollider))]
    public class FlammableMaterial : MonoBehaviour {
        private SphereCollider _collider;
        public float timeToIgnition = 30f;
        [SerializeField] private float _checkRadius = 6f;

        public float CheckRadius {
            get {
                return _checkRadius;
            }
            set {
                _checkRadius = value;
                ScaleCollider();
            }
        }
        /// <summary>
        /// A HashSet, so a fire that enters more than once is still counted only once.
        /// </summary>
        private HashSet<Fire> _nearbyFires = new HashSet<Fire>();

        private void Awake() {
            _collider = collider as SphereCollider;
            _collider.isTrigger = true;

            ScaleCollider();
        }

        private void ScaleCollider() {
            _collider.radius = CheckRadius;
        }

        /// <summary>
        /// With two burning fires the timer drops two seconds per second, so the default 30 reaches
        /// zero after 15 seconds; with none nearby it holds still.
        /// </summary>
        private void Update() {
            // Start a burn timer if we detect any nearby fire flames
            timeToIgnition -= NearbyBurningFires * Time.deltaTime;
        }

        private void OnTriggerEnter(Collider other) {
            var fire = other.GetComponent<Fire>();
            if (fire != null) {
                _nearbyFires.Add(fire);
            }
        }

        private int NearbyBurningFires
        {
            get
            {
                int burningFires = 0;
                foreach (var fire in _nearbyFires)
                {
                    if (fire.Status == FireStatus.BURNING)
                    {
                        ++burningFires;
                    }
                }
                return burningFires;
            }
        }
    }
}

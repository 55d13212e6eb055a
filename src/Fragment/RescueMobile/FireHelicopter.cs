/*
 * After CallFireHelicopter, the helicopter flies level toward the point above a target and starts
 * spraying within dropDistance. On arrival it collects the fires inside its trigger capsule whose
 * dependencies are cleared. After 1.2 seconds ExtinguishFires takes a fixed health budget from
 * those fires in list order. Meanwhile the helicopter carries on by the same offset as its
 * approach and destroys itself when it reaches that point.
 */
using UnityEngine;
using Fragment.RescueMobile.FireSimulation;
using System.Collections.Generic;

namespace Fragment.RescueMobile {

	public class FireHelicopter : MonoBehaviour {

		public ParticleSystem spray;

		public GameObject propeller;

		/// <summary>
		/// Kept current by the trigger callbacks, with the capsule sized in CallFireHelicopter
		/// deciding what counts as in range.
		/// </summary>
		private List<Fire> firesWithinRange = new List<Fire>();

		private List<Fire> firesToExtinguish = new List<Fire>();

		private bool isOnMission = false;

		public bool loadDropped;

		Vector3 target = Vector3.zero;

		Vector3 movePosition = Vector3.zero;

		private float dropDistance;

		private Vector3 directionOfMovement = Vector3.zero;

        /// <summary>
        /// Counted down only while the spray plays and never reset here.
        /// </summary>
        private float sprayTimeRemaining = 1f;

        #region Unity Methods

        void Update()
        {
            if (isOnMission)
            {
                propeller.transform.Rotate(new Vector3(0, 0, Time.deltaTime * IxberioStatics.copterSpeed * IxberioStatics.copterSpeed));
                transform.position = Vector3.MoveTowards(transform.position, movePosition, Time.deltaTime * IxberioStatics.copterSpeed);
                if (Vector3.Distance(transform.position, movePosition) <= dropDistance && !spray.isPlaying && !loadDropped)
                    spray.Play();
                if (spray.isPlaying)
                {
                    sprayTimeRemaining -= Time.deltaTime;
                    if (sprayTimeRemaining <= 0)
                        spray.Stop();
                }

                // Arrival means being within one frame's step of movePosition; loadDropped latches
                // so the drop happens only once.
                if (Vector3.Distance(transform.position, movePosition) <= Time.deltaTime * IxberioStatics.copterSpeed && !loadDropped)
                {
                    loadDropped = true;
                    // The exit leg continues onward by the same horizontal offset as the approach,
                    // so it stays level.
                    movePosition = transform.position + new Vector3(directionOfMovement.x, 0, directionOfMovement.z);
                    spray.Stop();
                    for (int i = 0; i < firesWithinRange.Count; i++)
                    {
                        if (firesWithinRange[i].DependenciesCleared())
                        {
                            firesToExtinguish.Add(firesWithinRange[i]);
                        }
                    }
                    Invoke("ExtinguishFires", 1.2f);
                }
                else if (loadDropped && !IsInvoking("ExtinguishFires") && Vector3.Distance(transform.position, movePosition) <= Time.deltaTime * IxberioStatics.copterSpeed)
                {
                    Destroy(gameObject);
                }
            }
        }
		#endregion

		private void ExtinguishFires() {
			// The budget is spent in list order: with 10 to spend and fires of health 4 and 8, the
			// first drops to 0 and the second to 2, and any later fires lose nothing.
			float remainingFire = IxberioStatics.copterExtinguisAmount;
			for (int i = 0; i < firesToExtinguish.Count; i++) {
				if (firesToExtinguish[i].Health > remainingFire)
				{
					firesToExtinguish[i].Health -= remainingFire;
					remainingFire = 0;
				}
				else
				{
					remainingFire -= firesToExtinguish[i].Health;
					firesToExtinguish[i].Health = 0;
				}
			}
		}

		public void CallFireHelicopter(Vector3 targetPosition)
		{
			target = targetPosition;
			// The destination keeps the current altitude, so the flight is horizontal to a point
			// directly above the target.
			movePosition = new Vector3(targetPosition.x, transform.position.y, target.z);
			transform.LookAt(movePosition);
			directionOfMovement = movePosition - transform.position;
			isOnMission = true;
			var col = gameObject.GetOrAddComponent<CapsuleCollider>();
			col.radius = IxberioStatics.copterExtinguishRange;
			// The capsule hangs below the helicopter: its height is 1.2 times the altitude and its
			// center sits half that below, e.g. at y 50 the height is 60 and the center is 30
			// below.
			col.height = transform.position.y * 1.2f;
			col.center = new Vector3(0, col.height/-2, 0);

			dropDistance = IxberioStatics.copterExtinguishRange * 0.5f;
		}

		void OnTriggerEnter(Collider other)
		{
			Fire fire = other.GetComponent<Fire> ();
			if (fire != null && !firesWithinRange.Contains(fire))
			{
				firesWithinRange.Add(fire);
			}
		}

		void OnTriggerExit(Collider other)
		{
			Fire fire = other.GetComponent<Fire> ();
			if (fire != null)
			{
				firesWithinRange.Remove(fire);
			}
		}

	}
}

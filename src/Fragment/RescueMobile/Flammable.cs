/*
 * Represents a warmable scene object that heats up from outside and cools on its own while no
 * fires touch it. Once its temperature reaches flameLimit it ignites by spawning a child Fire.
 * Update drives the whole lifecycle each frame: before ignition it shows glow progress and mission
 * warnings, and after ignition it grows the fire's health toward mass. Ignition takes the object
 * out of IgnitableManager and reports to MissionController. For a mission-critical object,
 * ignition also plays an explosion sound, detonates an optional ExplosiveObject and shakes the
 * camera. CoolDown is how outside code lowers the temperature.
 */
using UnityEngine;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.FireSimulation;
using Vectrosity;
using Holoville.HOTween;
namespace Fragment.RescueMobile
{
	public class Flammable : WarmableObject
	{
		public GameObject firePrefab;
		public GameObject glowPrefab;
		private IgnitionEffect igEffect;

		public bool isBurning = false;

		private Fire myFire;

		private bool massReached = false;

		public int firesCount = 0;

		public bool failMissionIfIgnited = false;

		private bool halfHealthNotified = false;
		private bool coolDownStarted = false;
		private bool endTriggered = false;

		public AudioBase explosionSound;

		public GameObject explosiveCratePrefab;
		public GameObject oilSpillPrefab;
		public GameObject bombPrefab;
		public GameObject nuclearPrefab;

		private ExplosiveObject explosive;
		/// <summary>
		/// Adds the prefab for the given type as a child. Only OilSpill also stores that child in
		/// explosiveVisualization. explosive is set from whatever ExplosiveObject the child
		/// carries, and None leaves it unchanged.
		/// </summary>
		public void SetPrefab (MissionObjective.FlammableType type)
		{
			GameObject explosiveVis = null;
			switch (type) {
			case MissionObjective.FlammableType.None:
				break;
			case MissionObjective.FlammableType.ExplosiveCrate:
				explosiveVis = NGUITools.AddChild(gameObject, explosiveCratePrefab);
				break;
			case MissionObjective.FlammableType.OilSpill:
				explosiveVis = NGUITools.AddChild(gameObject, oilSpillPrefab);
				explosiveVisualization = explosiveVis;
				break;
			case MissionObjective.FlammableType.Bomb:
				explosiveVis = NGUITools.AddChild(gameObject, bombPrefab);
				break;
			case MissionObjective.FlammableType.Nuclear:
				explosiveVis = NGUITools.AddChild(gameObject, nuclearPrefab);
				break;
			}
			if (explosiveVis != null) {
				explosive = explosiveVis.GetComponent<ExplosiveObject> ();
			}
		}

		public GameObject explosiveVisualization;

		void Awake ()
		{
			// The trigger radius scales with mass, so the default mass of 300 gives a radius of 3.
			GetComponent<SphereCollider> ().radius = mass / 100.0f;

			// Registered here and removed again at ignition.
			MonoSingleton<IgnitableManager>.Instance.Add (this);

			igEffect = NGUITools.AddChild (gameObject, glowPrefab).GetComponent<IgnitionEffect> ();
		}

		void Start ()
		{
			// Copied in Start so that a flameLimit set in the inspector is the value used.
			clampLimit = flameLimit;
		}

		public float flameLimit = 200;
		public float mass = 300;

		void Update ()
		{
			if (isBurning) {
				if (massReached) {
					// Progress is fire health over mass: health 150 with mass 300 shows 0.5.
					igEffect.SetProgress(myFire.Health / mass);
				}
				// Stops smoke and glow once the fire is nearly out.
				if(myFire.Health <= 0.1f) {
					igEffect.smoke.Stop();
					igEffect.glow.Stop();					
				}
			} else {
				// Passive cooling happens only with no fires touching and a positive temperature;
				// the last step can leave it slightly below zero.
				if (firesCount == 0 && temperature > 0) {
					temperature -= IxberioStatics.flammableCooldownRate * Time.deltaTime;
				}
				
				if(_fireProgressSlider != null && failMissionIfIgnited)
				{
					// The slider shows the remaining margin: temperature 50 of a limit of 200
					// gives 0.75.
					_fireProgressSlider.value = 1-(temperature/flameLimit);
				}
			}
			if (!isBurning && igEffect != null) {
				igEffect.SetProgress (temperature / flameLimit);
				// The half-way warning is sent once, and only for mission-critical objects.
				if (temperature / flameLimit >= 0.5f && !halfHealthNotified && failMissionIfIgnited) {
					halfHealthNotified = true;
					MonoSingleton<MissionController>.Instance.CriticalFlammableReachedHalf ();
				}
			}
			// isBurning is never cleared in this class, so this block runs at most once.
			if (temperature >= flameLimit && !isBurning) {
				isBurning = true;
				myFire = NGUITools.AddChild (gameObject, firePrefab).GetComponent<Fire> ();
				// Health starts at 1 and is then grown by the burning branch below.
				myFire.Health = 1.0f;

				AudioManager.Instance.PlayGeneralSound(GeneralNotificationSound.Command.FlammableIgnited, false);

                myFire.GetComponent<FlammableObject>().dontCountInScore = true;
                
				MonoSingleton<IgnitableManager>.Instance.Remove (this);
				MonoSingleton<MissionController>.Instance.FireIgnited (failMissionIfIgnited);

				if (failMissionIfIgnited) {
					explosionSound.PlayBaseSound();
					if(explosive!= null) 
					{
						explosive.Explode ();
					}
					// The position shake traces the corners of a 2×2 square on the XZ plane around
					// the camera, then returns. That is five 0.05 s tweens, 0.25 s per loop, or 1
					// s over 4 loops.
					var s = new Sequence();
					
					var reqPos = Camera.main.transform.position;
					var endVal = Camera.main.transform.position;
					float time = 0.05f;
					var rect = new Rect(endVal.x-1, endVal.z-1, 2,2);
					EaseType ease = EaseType.Linear;

                    if (Camera.main.GetComponent<CameraSpriteEffects>() != null)
                    { 
                        Camera.main.GetComponent<CameraSpriteEffects>().StartExplosionEffect();
                    }

					endVal.x = rect.x;
					endVal.z = rect.y;
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("position", endVal).Ease(ease)));
					endVal.x = rect.x;
					endVal.z = rect.yMax;
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("position", endVal).Ease(ease)));
					endVal.x = rect.xMax;
					endVal.z = rect.yMax;
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("position", endVal).Ease(ease)));
					endVal.x = rect.xMax;
					endVal.z = rect.y;
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("position", endVal).Ease(ease)));
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("position", reqPos).Ease(ease)));
					s.loops = 4;
					s.Play();



					// The rotation shake uses four random offsets within ±2 degrees on each axis
					// plus a return tween. It runs alongside the position sequence and also lasts
					// 1 s.
					s = new Sequence();
					var reqRot = Camera.main.transform.rotation.eulerAngles;
					var endRot = Camera.main.transform.rotation.eulerAngles;
					ease = EaseType.Linear;
					int shakeAmount = 4;
					for( int i = 0; i < shakeAmount; i++)
					{
						endRot.x = Random.Range(reqRot.x-2, reqRot.x+2);
						endRot.y = Random.Range(reqRot.y-2, reqRot.y+2);
						endRot.z = Random.Range(reqRot.z-2, reqRot.z+2);
						s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("rotation", endRot).Ease(ease)));
					}

					
					s.Append(HOTween.To(Camera.main.transform, time, new TweenParms().Prop("rotation", reqRot).Ease(ease)));

					s.loops = 4;
					s.Play();
				}

			} else if (isBurning && myFire != null && myFire.Status == FireSimulation.FireStatus.BURNING) {
				// Health grows by mass times the regen factor per second until it reaches mass.
				// massReached then stops regrowth and switches the glow to health progress.
				if (myFire.Health < mass && !massReached) {
					myFire.Health += mass * IxberioStatics.fireHealthRegenSpeedUp * Time.deltaTime;

					if (myFire.Health >= mass) {
						massReached = true;
					}
				}
			}
		}

		/// <summary>
		/// Counts as safe only with no fires touching and a temperature at or below zero.
		/// </summary>
		public bool Safe ()
		{
			return firesCount == 0 && temperature <= 0;
		}

		/// <summary>
		/// Ignored once burning. For critical objects, the cooled-and-safe report fires once. The
		/// cooldown-started report fires on the first call, after the safe check, so a first call
		/// that reaches zero reports safe before started.
		/// </summary>
		public void CoolDown (float amount)
		{
			if (!isBurning) {
				temperature -= amount;
				if (temperature <= 0 && firesCount == 0 && failMissionIfIgnited && !endTriggered) {
					endTriggered = true;
					MonoSingleton<MissionController>.Instance.FlammableCooledAndSafe (failMissionIfIgnited);
				}
				if (!coolDownStarted && failMissionIfIgnited) {
					MonoSingleton<MissionController>.Instance.FlammableCooldownStarted (failMissionIfIgnited);
					coolDownStarted = true;
				}
			}
		}
	}
}

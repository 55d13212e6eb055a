/*
 * Prepares a level before play, either by randomly populating placeholder slots or by starting a
 * scripted mission. Each parent object holds slot children carrying MissionObjective settings;
 * Randomize picks a random number of slots and spawns a prefab under each, while
 * EnableStaticObjects deactivates a random share of existing obstacles. Both derive the count from
 * a min and max fraction of the child count, and some calls flip the fractions so that higher
 * values mean fewer objects. Awake halts the mission and shows the start button, and StartGame
 * resumes it when pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using Fragment.Utility;
using Fragment;

using Fragment.RescueMobile.FireSimulation;

namespace Fragment.RescueMobile
{
	public class LevelRandomizer : MonoBehaviour
	{
		public GameObject			firePrefab;
		public GameObject			victimPrefab;
		public GameObject			hydrantPrefab;
		public GameObject			flammablesPrefab;
		public GameObject			powerUpPrefab;
		
		public GameObject 			victimParent;
		public GameObject 			fireParent;
		public GameObject 			hydrantParent;
		public GameObject 			obstrictionParent;
		public GameObject 			flammablesParent;
		public GameObject 			dependencyParent;
		public GameObject			powerUpParent;

		public GameObject			removableObstaclesParent;

		public GameObject			startButton;
		
		void Awake()
		{
			// Moving the parent also moves every slot and power-up spawned beneath it.
			powerUpParent.transform.position = new Vector3(0,1,0);
			MissionStatusManager.Instance.MissionRunning = false;
			startButton.SetActive(true);
		}

        public void StartGame()
        {
            // Restores normal time and marks the mission running; for the two tutorial missions
            // the current phase is ended before the phase check runs.
            Time.timeScale = 1;
            startButton.SetActive(false);
            Unit.ZoomToCurrentlySelected();
			
			MissionStatusManager.Instance.MissionRunning = true;
			
			if(LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial1
			|| LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial2)
				MissionController.Instance.MissionPhaseEnded();
			
			MissionController.Instance.CheckIfInCorrectPhaseOnStart();
		}

		void Start()
		{
            LevelStartArguments startArguments = LevelStartArguments.Instance;

			if(startArguments.startLevelAsRandom)
			{
                float min = startArguments.randomMinLimit;
                float max = startArguments.randomMaxLimit;

				// In random mode every Dependency child is marked solved and hidden before any
				// fire spawns, so the dependency lists built in Randomize come out empty.
				for(int i = 0; i < dependencyParent.transform.childCount; i++)
				{
					if(dependencyParent.transform.GetChild(i).GetComponent<Dependency>() != null)
					{
						dependencyParent.transform.GetChild(i).GetComponent<Dependency>().isSolved = true;
						dependencyParent.transform.GetChild(i).gameObject.SetActive(false);
					}
				}
				
				Randomize(min, max, flammablesParent, flammablesPrefab, false, false);
				Randomize(min, max, victimParent, victimPrefab, false, true);
				Randomize(min, max, fireParent, firePrefab, false, true);
				Randomize(min, max, hydrantParent, hydrantPrefab, true, true);
				
				// Fractions 1 and 1, reversed to 0 and 0, make Random.Range(0, 0) return 0, which
				// requireAtLeastOne raises to exactly one power-up.
				Randomize(1, 1, powerUpParent, powerUpPrefab, true, true);
			
				EnableStaticObjects(min, max, obstrictionParent, false);
				
				MissionController.MissionObjectiveAdded();
				
				MissionController.Instance.HideLog();
			}
            else if (startArguments.startMission == MissionObjective.Missions.Challenge_FireStorm)
            {
                // FireStorm uses fixed fractions: unreversed 1 and 1 give Random.Range(n, n + 1),
                // so every one of n slots gets flammables, victims and fires.
                float min = 1f;
                float max = 1f;

                Randomize(min, max, flammablesParent, flammablesPrefab, false, false);
                // Reversed to 0 and 0 this deactivates no dependencies and only destroys children
                // flagged dontShowUpOnRandom; it runs before fires spawn so they collect the
                // surviving ones.
                EnableStaticObjects(min, max, dependencyParent, false);

                Randomize(min, max, victimParent, victimPrefab, false, true);
                Randomize(min, max, fireParent, firePrefab, false, true);

                min = 0;
                max = 0;

                // Hydrants use reversed counts, so 0 and 0 become 1 and 1 and every hydrant slot
                // is filled.
                Randomize(min, max, hydrantParent, hydrantPrefab, true, true);

                min = 1f;
                max = 1f;

                Randomize(1, 1, powerUpParent, powerUpPrefab, true, true);
                EnableStaticObjects(min, max, obstrictionParent, false);

                MissionController.MissionObjectiveAdded();
                GetComponent<MissionController>().StartMission();
            }
            else
            {
                GetComponent<MissionController>().StartMission();
            }
		}
		
		/// <summary>
		/// Every child must carry a MissionObjective. Flagged children are destroyed at once, so
		/// the index steps back to visit the child that slides into their place.
		/// </summary>
		private void EnableStaticObjects(float toughnessMin, float toughnessMax,
                                        GameObject parent, bool requireOne)
		{
			List<Transform> available = new List<Transform>();
			
			for (int i = 0; i < parent.transform.childCount; i++) 
			{
				if (parent.transform.GetChild(i).GetComponent<MissionObjective>().dontShowUpOnRandom) 
				{
					DestroyImmediate(parent.transform.GetChild(i).gameObject);
					i--;
				}
				else 
				{
					available.Add(parent.transform.GetChild(i));
				}
			}


			// Toughness is reversed so higher values deactivate fewer obstacles: 10 children with
			// toughness 0.2 to 0.4 give Random.Range(6, 8), so 6 or 7, since the integer upper
			// bound is exclusive.
			float toughnessMinReversed = 1 - toughnessMax;
			float toughnessMaxReversed = 1 - toughnessMin;

			int count = Random.Range((int)(parent.transform.childCount * toughnessMinReversed), 
			                         (int)((parent.transform.childCount + 1) * toughnessMaxReversed));

            if (count == 0 && requireOne)
                count = 1;

			for (int i = 0; i < count; i++) 
			{
				int index = Random.Range(0, available.Count);

                // Each chosen obstacle is unregistered from ObstacleManager as a BreakableObject,
                // then hidden and taken out of the pool so it cannot be chosen twice.
                ObstacleManager.Instance.RemoveObject(available[index].GetComponent<BreakableObject>());
				
				available[index].gameObject.SetActive(false);
				available.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Does nothing for an empty parent. With 4 children, fractions 0.25 and 0.5 give
		/// Random.Range(1, 2), one slot; with reversedCount they become 0.5 and 0.75 and give
		/// Random.Range(2, 3), two slots.
		/// </summary>
		private void Randomize(float min, float max, GameObject parent, GameObject prefab, bool reversedCount, bool requireAtLeastOne)
		{
			if(parent.transform.childCount > 0)
			{
                if (reversedCount)
                {
                    float temp = min;

                    min = 1 - max;
                    max = 1 - temp;
                }

				int count = Random.Range((int)(parent.transform.childCount * min), 
                                          (int)((parent.transform.childCount + 1) * max));

                if (count == 0 && requireAtLeastOne)
                    count = 1;
	
				List<Transform> available = new List<Transform>();
				
				for(int i = 0; i < parent.transform.childCount; i++)
				{
					available.Add(parent.transform.GetChild(i));
				}
				
				for(int i = 0; i < count; i++)
				{
					int index = Random.Range(0, available.Count);
					
					MissionObjective mo = available[index].GetComponent<MissionObjective>();
					
					// A flagged slot spawns nothing but still uses up one of the count iterations
					// and stays in the pool.
					if(mo.dontShowUpOnRandom)
						continue;
					
					GameObject go = NGUITools.AddChild(available[index].gameObject, prefab);
					
					// A spawned Fire gets health drawn between the mass limits scaled by the
					// fractions, after any reversal.
					Fire fire = go.GetComponent<Fire>();//fire
					
					//Victims
					if(go.GetComponent<VictimObject>() != null)
					{
						// Spawned victims go on the Victim layer; standing ones are told to stand
						// up, the rest get a random yaw below.
						go.layer = LayerTools.ToInt(Layer.Victim);
						
						if(mo.victimStandingUp)
						{
							VictimRandomIdleAnimations standUp = go.GetComponent<VictimRandomIdleAnimations>();
							
							if(standUp != null)
								standUp.StandUp();
						}	
					}
					
					//Fire
					if(fire != null)
                        fire.Health = Random.Range(MattisStatics.fireMassMin * min, MattisStatics.fireMassMax * max);

					//Flammables
					Flammable flammable = go.GetComponent<Flammable>();
					
					if(flammable != null)
					{
						// Flammables take their mass, flame limit and visual style from the slot's
						// MissionObjective.
						flammable.mass = mo.ingitableMass;
						flammable.flameLimit = mo.ignitableLimit;
						flammable.SetPrefab(mo.flammableStyle);
					}
					
					//Rotate the object if not marked const
					if(go.GetComponent<VictimObject>() != null && !mo.victimStandingUp)
					{
						int rotation = Random.Range(0, 360);
						Vector3 modified = go.transform.rotation.eulerAngles;
						modified.y = rotation;
						
						go.transform.rotation = Quaternion.Euler(modified);
					}

                    Fire b = go.GetComponent<Fire>();

                    // Fires in active slots receive the slot's related dependencies that are still
                    // active and unsolved; null entries are skipped.
                    if (b != null && mo.gameObject.activeSelf)
                    {
                        List<Dependency> temp = new List<Dependency>();

                        for (int k = 0; k < mo.relatedDependencies.Count; k++)
                        {
                            if (mo != null && mo.relatedDependencies[k] != null)
                            {
                                if (mo.relatedDependencies[k].gameObject.activeSelf && !mo.relatedDependencies[k].isSolved)
                                    temp.Add(mo.relatedDependencies[k]);
                            }
                        }

                        b.SetDependencies(temp);
                    }

					// Only spawned slots leave the pool, so later picks never reuse them.
					available.RemoveAt(index);
				}
			}
		}
	}
}

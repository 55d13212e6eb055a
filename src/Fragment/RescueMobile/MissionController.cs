/*
 * Runs scripted mission progress. Game systems report events such as unit moves, extinguished
 * fires, victim drops and support vehicles through public methods. Each method checks
 * currentMission and CurrentPhaseIndex to decide whether to call MissionPhaseEnded, which usually
 * raises phaseIndex by one, shows the next phase text, sets tutorial highlights and recomputes
 * which scene objects, triggers and spawned objectives are active. Update can also end phases
 * through a counted auto-advance timer and a per-objective delay, and it hides the log on a timer.
 * Start must have run before StartMission, which spawns objectives from the level randomizer and
 * loads the phase texts.
 */
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.Tracking;
using Fragment.Mobile.Input;
using Fragment.RescueMobile.GUI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Fragment.Utility;

namespace Fragment.RescueMobile
{
    public class MissionController : MonoSingleton<MissionController>
    {
        #region Types
			/// <summary>
			/// A scene object tied to one mission and phase. Start shows it for its mission and
			/// hides it on random levels. DisableCorrectObjects then keeps it active only before
			/// its phase.
			/// </summary>
			[System.Serializable]
			public class ObjectsToDisable
			{
				public GameObject obj;
				public GenericPhases phase;
				public MissionObjective.Missions mission;
			}

            /// <summary>
            /// Record kept for each object that StartMission activates or spawns.
            /// EnableCorrectObject reads it on every phase change to decide visibility, camera zoom
            /// and the automatic phase delay.
            /// </summary>
            public class LaunchedMissionObjectives
            {
                public GenericPhases phase;
                public GameObject relatedObject;
                public bool zoom;
                public bool show;
                /// <summary>
                /// Seconds until the phase after this object's phase ends on its own. Zero or less
                /// arms no timer, because Update only counts down positive values.
                /// </summary>
                public float timeForNextPhase;

                public LaunchedMissionObjectives(GameObject obj, GenericPhases ph, bool zoomWhenInPhase, bool showAlways, float nextPhaseDelay)
                {
                    phase = ph;
                    relatedObject = obj;
                    zoom = zoomWhenInPhase;
                    show = showAlways;
                    timeForNextPhase = nextPhaseDelay;
                }
            }

		    /// <summary>
		    /// Declared order matters because the code compares phases with &lt; and &lt;=. None is
		    /// last, so it is handled by explicit checks rather than by ordering.
		    /// </summary>
		    public enum GenericPhases
		    {
			    Phase0 = 0,
			    Phase1,
			    Phase2,
			    Phase3,
			    Phase4,
			    Phase5,
			    Phase6,
			    Phase7,
			    Phase8,
			    Phase9,
			    Phase10,
			    Phase11,
			    None
		    }
		#endregion

        #region Editor fields
			/// <summary>
			/// Set true only for Tutorial1 in StartMission and reset to false there for every other
			/// mission.
			/// </summary>
			public bool DisableInjury
			{
				get;
				private set;
			}
		
			/// <summary>
			/// Disembarking needs both the stored flag and a running mission in
			/// MissionStatusManager. Setting it true has no effect until that manager reports the
			/// mission as running.
			/// </summary>
			public bool AllowDisembark
			{
				get
				{
					return _allowDisembark && MonoSingleton<MissionStatusManager>.Instance.MissionRunning;
				}
				set
				{
					_allowDisembark = value;
				}
			}

			/// <summary>
			/// Becomes true in StartMission and is not reset in this class. Most event handlers and
			/// MissionPhaseEnded return early or hide the log while it is false.
			/// </summary>
			public bool MissionRunning
			{
				get;
				private set;
			}

			/// <summary>
			/// A plain cast of phaseIndex. An index beyond the declared values still compares
			/// numerically in the phase checks.
			/// </summary>
			public GenericPhases CurrentPhaseIndex
			{
				get
				{
					return (GenericPhases)phaseIndex;
				}
			}

            /// <summary>
            /// Cleared for Tutorial1 in StartMission and set back to true when Tutorial1 leaves
            /// Phase0.
            /// </summary>
            [HideInInspector] public bool allowMove = true;

		    /// <summary>
		    /// Set for both tutorials in StartMission; this class never clears it.
		    /// </summary>
		    [HideInInspector] public bool disableTime;

		    /// <summary>
		    /// Parent whose children carry the PhaseTrigger components that EnableCorrectTrigger
		    /// toggles. It may be left unassigned.
		    /// </summary>
		    public GameObject phaseTriggerParent;

		    /// <summary>
		    /// Found by tag in Start, or lazily in HideLog. Every use checks it for null because
		    /// the help window may be absent.
		    /// </summary>
		    private MissionBackLog missionLog;
		    /// <summary>
		    /// Filled from the mission's XML description in StartMission. Its count caps how far
		    /// MissionPhaseEnded can advance phaseIndex.
		    /// </summary>
		    private System.Collections.Generic.List<MissionObjective.MissionTextLine> phaseTexts = new System.Collections.Generic.List<MissionObjective.MissionTextLine>();

		    /// <summary>
		    /// Index into phaseTexts and the source of CurrentPhaseIndex. MissionPhaseEnded
		    /// normally raises it by one, and some handlers set it or bump it directly to skip
		    /// phases.
		    /// </summary>
		    [HideInInspector] public int phaseIndex;
        #endregion

        #region Private fields
            /// <summary>
            /// The tagged fire engine, looked up in StartMission and read by PumpObject.
            /// </summary>
            private GameObject fireTruck;
			private Fragment.PumpObject _pump;
			/// <summary>
			/// Caches the engine's pump the first time a FireEngineObject is found. Until then each
			/// access retries and returns null.
			/// </summary>
			private Fragment.PumpObject PumpObject
			{
				get
				{
					if (_pump == null && fireTruck.transform.GetComponent<FireEngineObject>() != null)
					{
						_pump = fireTruck.transform.GetComponent<FireEngineObject>().Pump;
					}
					return _pump;
				}
			}

			/// <summary>
			/// Grows with each object launched by StartMission and is not cleared in this class.
			/// </summary>
			private System.Collections.Generic.List<MissionController.LaunchedMissionObjectives> missionObjectives = new System.Collections.Generic.List<MissionController.LaunchedMissionObjectives>();
		
		    /// <summary>
		    /// MissionObjective.CreateXmlFile also copies this array into every generated
		    /// description.
		    /// </summary>
		    [HideInInspector] public MissionController.ObjectsToDisable[] disablingObjects;
		    [HideInInspector] public MissionObjective.Missions currentMission;

            /// <summary>
            /// Guards the start analytics event, because StartMission can run Start a second time.
            /// </summary>
            private bool _startLogged = false;

		    /// <summary>
		    /// Countdown in seconds to an automatic phase end, armed by EnableCorrectObject. A
		    /// negative value means idle.
		    /// </summary>
		    private float timeUntilNextPhase = -1f;
			/// <summary>
			/// Time left until the next counted auto-advance. Update ticks it only while
			/// autoForwardsRemaining is positive.
			/// </summary>
			private float autoForwardTimeRemaining = -1f;
			/// <summary>
			/// Number of phases Update will still end on its own. MissionPhaseEnded subtracts one
			/// on every call, including calls caused by player events, so the value can drop below
			/// zero and then stays idle.
			/// </summary>
			private int autoForwardsRemaining = 0;
		    /// <summary>
		    /// Seconds until the backlog hides. It is only counted down while no auto-advances are
		    /// pending.
		    /// </summary>
		    private float autoHideTimeRemaining = -1f;
			/// <summary>
			/// Assigned only in Start's non-random branch. On random levels it stays null, and the
			/// auto-hide checks skip.
			/// </summary>
			private MissionObjective.MissionDescription currentMissionInfo = null;
			private bool _allowDisembark = true;
			/// <summary>
			/// Flammables spawned with failIfIgnited. Their summed temperature picks which phase
			/// SatelliteCrash_urban3 moves to.
			/// </summary>
			private System.Collections.Generic.List<Fragment.RescueMobile.Flammable> missionCriticalFlammables = new System.Collections.Generic.List<Fragment.RescueMobile.Flammable>();
        #endregion

        /// <summary>
        /// A static delegate field, not an event, so an assignment replaces all subscribers;
        /// callers null-check it before invoking. The array lists the support vehicle types that
        /// are now allowed.
        /// </summary>
        public static System.Action<SupportVehicleDialog.SpecialVehicleType[]> allowedVehicleTypesChanged;
        /// <summary>
        /// Raised when fire or victim state may have changed. The raising methods fire it before
        /// any MissionRunning check.
        /// </summary>
        public static event System.Action FireOrVictimStatusChanged;
        
		/// <summary>
		/// Reads the level arguments to decide which scene objects stay visible, registers the
		/// selection handlers and logs the start once. StartMission calls it again when no backlog
		/// was found, so each step must tolerate a second run.
		/// </summary>
		protected override void Start()
		{
			DontDestroy = false;
			base.Start();

			GameObject helpWindow = GameObject.FindGameObjectWithTag("TutorialHelpWindow");
			if (helpWindow != null)
			{
				missionLog = helpWindow.GetComponent<MissionBackLog>();
			}

			// On random levels every mission-specific scene object is hidden. Otherwise only
			// objects whose mission matches the chosen one stay active, regardless of phase, until
			// DisableCorrectObjects first runs.
			GameObject ob = LevelStartArguments.Instance.gameObject;
			if (ob != null)
			{
				LevelStartArguments arguments = ob.GetComponent<LevelStartArguments>();
				if (arguments.startLevelAsRandom)
				{
					// The backlog is hidden only when a help window was found.
					if (missionLog != null)
					{
						missionLog.Show(false);
					}
					if (disablingObjects != null)
					{
						foreach (ObjectsToDisable o in disablingObjects)
						{
							if (o != null && o.obj != null)
							{
								o.obj.SetActive(false);
							}
						}
					}
				}
				else
				{
					currentMission = arguments.startMission;
					// This is the only place currentMissionInfo is set; the call reads the mission
					// XML file.
					currentMissionInfo = MissionObjective.GetMissionInfo(currentMission);
					if (disablingObjects != null)
					{
						foreach (ObjectsToDisable o in disablingObjects)
						{
							if (o != null && o.obj != null)
							{
								o.obj.SetActive(currentMission == o.mission);
							}
						}
					}
				}
			}
			
			// Registration removes existing subscriptions first, so a second Start run does not
			// attach the handler twice.
			RegisterEventHandlers();

			if (!_startLogged)
			{
				// Random levels add their difficulty category as an event parameter.
				if (!LevelStartArguments.Instance.startLevelAsRandom)
				{
					FlurryTracker.LogEvent("Mission_Start_" + LevelStartArguments.Instance.FlurryEventKey);
				}
				else
				{
					FlurryTracker.LogEvent("Mission_Start_" + LevelStartArguments.Instance.FlurryEventKey, new System.Collections.Generic.Dictionary<string, string>()
					{
						{"Difficulty", LevelStartArguments.Instance.DifficultyCategory}
					});
				}

				_startLogged = true;
			}
		}

		private void RegisterEventHandlers()
		{
			UnregisterEventHandlers();

            Unit.SelectionChanged += Unit_SelectionChanged;
            Unit.SelectionChangedFromTroopCard += Unit_SelectionChanged;
		}

		private void UnregisterEventHandlers()
		{
            Unit.SelectionChanged -= Unit_SelectionChanged;
			Unit.SelectionChangedFromTroopCard -= Unit_SelectionChanged;
		}
	
		/// <summary>
		/// Tutorial1's Phase3 step ends when the player changes selection, either on the map or
		/// from a troop card.
		/// </summary>
		private void Unit_SelectionChanged()
		{
			if (currentMission == MissionObjective.Missions.Tutorial1 && MissionRunning && CurrentPhaseIndex == GenericPhases.Phase3)
			{
				MissionPhaseEnded();
			}
		}
	
		/// <summary>
		/// Advances GasLeak_3, Challenge_gas_explosion_urban1, TheEndGame_ind3 and
		/// Challenge_fire_show_ind3 in any phase. OilRefineryFire_Ind2 advances only in Phase2 or
		/// Phase3, and Storm_mission4 only in Phase2. There is no MissionRunning check here, but
		/// MissionPhaseEnded applies its own.
		/// </summary>
		public void DependencySolved()
		{
			if (currentMission == MissionObjective.Missions.GasLeak_3)
			{
				MissionPhaseEnded();
			}
			if (currentMission == MissionObjective.Missions.Challenge_gas_explosion_urban1)
			{
				MissionPhaseEnded();
			}
			if (currentMission == MissionObjective.Missions.OilRefineryFire_Ind2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase2)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.TheEndGame_ind3) 
			{
				MissionPhaseEnded();
			}
            if (currentMission == MissionObjective.Missions.Challenge_fire_show_ind3)
            {
                MissionPhaseEnded();
            }
            if (currentMission == MissionObjective.Missions.Storm_mission4)
            {
                if (CurrentPhaseIndex == GenericPhases.Phase2)
                {
                    MissionPhaseEnded();
                }
            }
		}
	
		public void TroopcardsCollapsed()
		{
			if (MissionRunning == false)
				return;

			// Tutorial1's Phase2 step ends when the troop cards are collapsed.
			if (currentMission == MissionObjective.Missions.Tutorial1 && CurrentPhaseIndex == GenericPhases.Phase2)
			{
				MissionPhaseEnded();
			}
		}

		public void UnitMoved() 
		{
            if (MissionRunning == false)
                return;

			if (currentMission == MissionObjective.Missions.Tutorial1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase4)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					// Moving during Phase3 ends two phases at once, skipping the separate Phase4
					// move step. The two calls also consume two pending auto-forwards.
					MissionPhaseEnded();
					MissionPhaseEnded();
				}
			}
		}

		public void ObstacleBroken() 
		{
            if (MissionRunning == false)
                return;

			if (currentMission == MissionObjective.Missions.Tutorial2)
			{
				MissionPhaseEnded();
			}
		}

		public void VictimPickedUp() 
		{
            if (MissionRunning == false)
                return;

			if (currentMission == MissionObjective.Missions.Tutorial2)
			{
				MissionPhaseEnded();
			}
			
			if (currentMission == MissionObjective.Missions.WareHouseFire_Ind1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
			}
		}

		/// <summary>
		/// Raises the status event before the running check, so listeners update even when no
		/// mission is running.
		/// </summary>
		public void VictimDropCommandIssued()
		{
			if (FireOrVictimStatusChanged != null)
				FireOrVictimStatusChanged();
			
            if (MissionRunning == false)
                return;

			if (currentMission == MissionObjective.Missions.Tutorial2)
			{
				MissionPhaseEnded();
			}
			
			if (currentMission == MissionObjective.Missions.Challenge1Ind)
			{
				// Challenge1Ind scores its static reward and advances once no untreated victims
				// remain, in any phase.
				if (MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims == 0)
				{
					MonoSingleton<MissionStatusManager>.Instance.AddToChallengeMissionScore(currentMissionInfo.staticReward);
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_car_crash)
			{
				if (MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims == 0)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					// The float casts avoid integer division. With 3 of 6 victims untreated the
					// ratio is 0.5, the check passes and the phase advances. As integers, 5/6
					// would already be 0 and pass. The count is set after the phase end, so that
					// call's decrement does not consume it.
					if (((float)MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims / (float)MonoSingleton<MissionStatusManager>.Instance.NumberOfAllVictims) <= 0.5f)
					{
						MonoSingleton<MissionStatusManager>.Instance.AddToChallengeMissionScore(currentMissionInfo.staticReward);
						MissionPhaseEnded();
						autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
						autoForwardsRemaining = 1;
					}
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.FoodPoisonings_urban2)
			{
				// With no victims at all, 0f/0f is NaN and the comparison fails. Phase3 ends once
				// at most half the victims are untreated.
				if (((float)MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims / (float)MonoSingleton<MissionStatusManager>.Instance.NumberOfAllVictims) <= 0.5f && CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
				else if (MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims == 0f && CurrentPhaseIndex == GenericPhases.Phase5)
				{
					// Phase5 ends when every victim is treated, and then the index is bumped once
					// more. The shown text is Phase6's while the index lands on Phase7.
					MissionPhaseEnded();
					phaseIndex++;
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_furniture_fire)
			{
				if (MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims == 0)
				{
					// The furniture fire challenge finishes successfully as soon as every victim
					// is treated, without a phase change; the gas leak challenge below does the
					// same.
					MonoSingleton<MissionStatusManager>.Instance.ForceSuccessMission();
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_Plane_Crash)
			{
				// The plane crash challenge scores its static reward on every drop command, in any
				// phase.
				MonoSingleton<MissionStatusManager>.Instance.AddToChallengeMissionScore(currentMissionInfo.staticReward);
			}
			if (currentMission == MissionObjective.Missions.Challenge_gas_leak_ind2)
			{
				if (MonoSingleton<MissionStatusManager>.Instance.NumberOfUnTreatedVictims == 0)
				{
					MonoSingleton<MissionStatusManager>.Instance.ForceSuccessMission();
				}
			}
		}

		/// <summary>
		/// Not gated by MissionRunning; MissionPhaseEnded applies its own check.
		/// </summary>
		public void FireExtinguishingStarted() 
		{
			if (currentMission == MissionObjective.Missions.GasLeak_3)
			{
				if (phaseIndex == 0)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.ForrestFire_2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					MissionPhaseEnded();
				}
			}
			if(currentMission == MissionObjective.Missions.Challenge_Plane_Crash)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					// In Phase0 the plane crash spawns one victim at a random marker and advances.
					// FlammableCooldownStarted has the same Phase0 branch, so whichever event
					// comes first triggers it, and the other then sees a later phase.
					LaunchRandomVictim();
					MissionPhaseEnded();
				}
			}

			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					MissionPhaseEnded();	
					
					// After Storm_mission1 leaves Phase1, only the water carrier is offered.
					if (allowedVehicleTypesChanged != null)
						allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.WaterCarrier });
				}
			}
		}

		public void FireHalfHealthReached() 
		{
			if (currentMission == MissionObjective.Missions.GasLeak_3)
			{
				//phase 1 that firelevel needs to be deep red
				if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					MissionPhaseEnded();
				}
			}
		}

		public void HelicopterCalled()
		{
			if (currentMission == MissionObjective.Missions.ForrestFire_2)
			{
				//phase4 calling helicopter
				if (CurrentPhaseIndex == GenericPhases.Phase4)
				{
					// The count is set before the phase end, so inside MissionPhaseEnded 2 becomes
					// 1 and exactly one timed advance follows.
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 2;
					MissionPhaseEnded();
				}
			}
		}

		/// <summary>
		/// Raises the status event first, then returns if no mission is running.
		/// </summary>
		public void FireExtinguished() 
		{
			if (FireOrVictimStatusChanged != null)
				FireOrVictimStatusChanged();
			
            if (MissionRunning == false)
                return;

			if (currentMission == MissionObjective.Missions.Tutorial1)
			{
				//phase5 fire was extinguished
				if (CurrentPhaseIndex == GenericPhases.Phase5)
				{
					MissionPhaseEnded();
				}
			}
			else if (currentMission == MissionObjective.Missions.HouseAndVictim_1)
			{
				//phase1 disembarking fires died
				if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					// The count is set after the phase end, so both auto-forwards survive that
					// call's decrement.
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 2;
				}
			}
			// TrashFires_4 ends a phase on any extinguished fire in Phase6, Phase7, Phase9 or
			// Phase10. Leaving Phase7 also arms one auto-forward.
			if (currentMission == MissionObjective.Missions.TrashFires_4)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase10)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase9)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase7)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase6)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.ForrestFire_2)
			{
				//phase1 disembarking most of the forest burns
				if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					// Advances once at most half of all flammables still burn; for example, 10 of
					// 20 burning gives 0.5. With no flammables the ratio is NaN or infinity and
					// never passes.
					if ((float)MonoSingleton<FireManager>.Instance.AllBurningObjectCount / (float)MonoSingleton<FireManager>.Instance.flammableObjects.Count <= 0.5f)
					{
						MissionPhaseEnded();
						autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
						autoForwardsRemaining = 2;
					}
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_furniture_fire)
			{
				// Needs at least four extinguished objects while in Phase0. It then advances,
				// scores the static reward and arms one auto-forward.
				if (CurrentPhaseIndex == GenericPhases.Phase0 && MonoSingleton<FireManager>.Instance.ExtinguishedObjectCount >= 4)
				{
					MissionPhaseEnded();
					MonoSingleton<MissionStatusManager>.Instance.AddToChallengeMissionScore(currentMissionInfo.staticReward);
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}
			if (currentMission == MissionObjective.Missions.FoodPoisonings_urban2)
			{
				//phase5 go back in house for last victim;
				if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 0 && CurrentPhaseIndex == GenericPhases.Phase5)
				{
					// The bump comes before the phase end, so MissionPhaseEnded leaves Phase6.
					// Phase5 goes to Phase7 and shows text 7.
					phaseIndex++;
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.SatelliteCrash_urban3)
			{
				//phase4a no other critical objective lives;
				if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 0)
				{
					if (CurrentPhaseIndex == GenericPhases.Phase3 || CurrentPhaseIndex == GenericPhases.Phase4)
					{
						// Sums the temperatures of the fail-on-ignite flammables. A zero total
						// sets the index to Phase5, so the phase end lands on Phase6. Any heat
						// sets Phase6, so it lands on Phase7. Example: Phase3 with one critical
						// flammable at temperature 0 shows the Phase6 text.
						float totalTemp = 0;
						for (int a = 0; a < missionCriticalFlammables.Count; a++)
						{
							totalTemp +=  missionCriticalFlammables[a].temperature;
						}

						if (totalTemp == 0)
						{
							phaseIndex = (int)GenericPhases.Phase5;
							MissionPhaseEnded();
						}
						else
						{
							phaseIndex = (int)GenericPhases.Phase6;
							MissionPhaseEnded();
						}
					}
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_city_fire_urban2)
			{
				// Phase0 ends when at most half the flammables burn. In any phase, exactly one
				// remaining burning object also ends a phase.
				if (((float)MonoSingleton<FireManager>.Instance.AllBurningObjectCount / (float)MonoSingleton<FireManager>.Instance.flammableObjects.Count) <= 0.5f && CurrentPhaseIndex == GenericPhases.Phase0)
				{
					MissionPhaseEnded();
				}
				else if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 1)
				{
					MissionPhaseEnded();
				}
			}
			// In Phase0, one remaining fire ends the phase and arms one auto-forward. In Phase2,
			// no remaining fires end it.
			if (currentMission == MissionObjective.Missions.WareHouseFire_Ind1)
			{
				//phase0 disembarking house on fire
				if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 1 && CurrentPhaseIndex == GenericPhases.Phase0)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
				else
					if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 0 && CurrentPhaseIndex == GenericPhases.Phase2)
					{
						MissionPhaseEnded();
					}
			}
			// Phase4 ends when one fire remains. Phase1 ends on any extinguished fire and keeps
			// two auto-forwards.
			if (currentMission == MissionObjective.Missions.ShipFire_Ind1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase4 && MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 1)
				{
					MissionPhaseEnded();
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 2;
				}
			}
			// Counts fires down per phase: Phase2 ends with two left and Phase3 with one left.
			if (currentMission == MissionObjective.Missions.TheEndGame_ind3)
			{
				if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 1 && CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
				else if (MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 2 && CurrentPhaseIndex == GenericPhases.Phase2)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase4 && MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 0)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;

					// After the last fire in Storm_mission1's Phase4, only the ambulance is
					// offered.
					if (allowedVehicleTypesChanged != null)
						allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Ambulance });
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission4)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission5)
			{
				// Storm_mission5 Phase2 ends with two fires left; Storm_mission6 Phase5 below ends
				// with none left.
				if (CurrentPhaseIndex == GenericPhases.Phase2 && MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 2)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission6)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase5 && MonoSingleton<FireManager>.Instance.AllBurningObjectCount == 0)
				{
					MissionPhaseEnded();
				}
			}
		}

		/// <summary>
		/// Only callers passing true can fail the mission. In the listed missions, ignition fails
		/// the mission as an explosion, then reports zero health to every unit's StaffAI.
		/// MissionRunning is not checked.
		/// </summary>
		public void FireIgnited(bool failIfIgnited) 
		{
			if (failIfIgnited)
			{
				//end mission if the flammable object is a mission critical one;
				if (currentMission == MissionObjective.Missions.Challenge_Plane_Crash
					|| currentMission == MissionObjective.Missions.Challenge1Ind
					|| currentMission == MissionObjective.Missions.Challenge_furniture_fire
					|| currentMission == MissionObjective.Missions.Challenge_plane_explosion_urban3
					|| currentMission == MissionObjective.Missions.WareHouseFire_Ind1
					|| currentMission == MissionObjective.Missions.ShipFire_Ind1		
					|| currentMission == MissionObjective.Missions.SatelliteCrash_urban3
					|| currentMission == MissionObjective.Missions.OilRefineryFire_Ind2
					|| currentMission == MissionObjective.Missions.TheEndGame_ind3
					|| currentMission == MissionObjective.Missions.Storm_challenge3
					|| currentMission == MissionObjective.Missions.Storm_challenge2)
				{
					MonoSingleton<MissionStatusManager>.Instance.ForceFailMission(MissionStatusManager.MissionFailType.Explosion);
					// Units without a related object or without a StaffAI are skipped.
					for (int a = 0; a < MonoSingleton<StaffManager>.Instance.allUnits.Count; a++ )
					{
						if (MonoSingleton<StaffManager>.Instance.allUnits[a].RelatedObject != null)
						{
							StaffAI staffAI = MonoSingleton<StaffManager>.Instance.allUnits[a].RelatedObject.GetComponent<StaffAI>();
							if (staffAI != null)
								staffAI.HealthChanged(0f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Storm_mission1's Phase6 step ends when the water tanker is sent back.
		/// </summary>
		public void WaterTankerSentBack()
		{
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase6)
				{
					MissionPhaseEnded();
				}
			}
		}

		public void SupportVehicleInitiated(SupportVehicleDialog.SpecialVehicleType vType)
		{
			// Storm_mission1 ends Phase7 on an ambulance request and Phase2 on a water carrier
			// request.
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase7)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.Ambulance)
					{
						MissionPhaseEnded();
					}
				}
				if (CurrentPhaseIndex == GenericPhases.Phase2)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.WaterCarrier)
					{
						MissionPhaseEnded();
					}
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission2)
			{
				// A crane request in any of Phase0 to Phase2 always lands on Phase3. It takes
				// three phase ends from Phase0, two from Phase1 and one from Phase2.
				// SupportVehicleDeployed then ends Phase3 when the crane arrives. Each extra call
				// also consumes a pending auto-forward.
				if (CurrentPhaseIndex <= GenericPhases.Phase2)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.Crane)
					{
						if (CurrentPhaseIndex == GenericPhases.Phase0)
						{
							MissionPhaseEnded();
							MissionPhaseEnded();
							MissionPhaseEnded();
						}
						else if (CurrentPhaseIndex == GenericPhases.Phase1)
						{
							MissionPhaseEnded();
							MissionPhaseEnded();
						}
						else
						{
							MissionPhaseEnded();
						}
					}
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission3)
			{
				if (vType == SupportVehicleDialog.SpecialVehicleType.Ladder
				&& CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
			}
		}

		public void SupportVehicleDeployed(SupportVehicleDialog.SpecialVehicleType vType)
		{
			// The deploy sound plays for every mission and vehicle type.
			AudioManager.Instance.PlayGeneralSound(GeneralNotificationSound.Command.VehicleDeployed);
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.WaterCarrier)
					{
						MissionPhaseEnded();
					}
				}
				if (CurrentPhaseIndex == GenericPhases.Phase8)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.Ambulance)
					{
						MissionPhaseEnded();
					}
				}
			}
			if (currentMission == MissionObjective.Missions.Storm_mission2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					if (vType == SupportVehicleDialog.SpecialVehicleType.Crane)
					{
						MissionPhaseEnded();
					}
				}
			}
			// Storm_challenge2 advances in Phase2 on any deployed vehicle type.
			if (currentMission == MissionObjective.Missions.Storm_challenge2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase2)
				{
					MissionPhaseEnded();
				}
			}
		}

		public void FlammableCooldownStarted(bool isMissionCritical) 
		{
			// Challenge1Ind advances whenever a mission-critical flammable starts cooling, in any
			// phase.
			if (currentMission == MissionObjective.Missions.Challenge1Ind)
			{
				if (isMissionCritical)
				{
					MissionPhaseEnded();
				}
			}
			if(currentMission == MissionObjective.Missions.Challenge_Plane_Crash)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					LaunchRandomVictim();
					MissionPhaseEnded();
				}
			}
		}

		public void LaunchRandomVictim()
		{
			GameObject ob = GameObject.FindGameObjectWithTag("LevelRandomizer");
			if (ob != null)
			{
				LevelRandomizer rand = ob.GetComponent<LevelRandomizer>();
				// Unity's integer Random.Range excludes the upper bound, so posIndex runs from 0
				// to childCount-1. The victim is spawned under that marker, and the main camera
				// pans to it.
				int posIndex = Random.Range( 0, rand.victimParent.transform.childCount);
				GameObject st = NGUITools.AddChild(rand.victimParent.transform.GetChild(posIndex).gameObject,rand.victimPrefab);

				Camera.main.GetComponent<CameraDragPan>().LookTo(st.gameObject.transform.position);
			}
		}

		public void FlammableCooledAndSafe(bool isMissionCritical) 
		{
			if (currentMission == MissionObjective.Missions.Challenge1Ind)
			{
				// Challenge1Ind scores only when a critical flammable is cooled in Phase2.
				if (CurrentPhaseIndex == GenericPhases.Phase2)
				{
					if (isMissionCritical)
					{
						MissionPhaseEnded();
						MonoSingleton<MissionStatusManager>.Instance.AddToChallengeMissionScore(currentMissionInfo.staticReward);
					}
				}
			}
			if (currentMission == MissionObjective.Missions.SatelliteCrash_urban3)
			{
				// Any cooled flammable in SatelliteCrash_urban3, critical or not, forces the index
				// to Phase5, so the phase end lands on Phase6.
				phaseIndex = (int)GenericPhases.Phase5;
				MissionPhaseEnded();
			}
		}

		/// <summary>
		/// Static, so it can be called without a controller reference; it only raises the status
		/// event.
		/// </summary>
		public static void MissionObjectiveAdded()
		{
			if (FireOrVictimStatusChanged != null)
				FireOrVictimStatusChanged();
		}

        /// <summary>
        /// In the four listed challenges, a burned victim fails the mission at once, without a
        /// running check.
        /// </summary>
        public void VictimNearIgnitedFire()
        {
            if (currentMission == MissionObjective.Missions.Challenge_car_crash)
            {
                MonoSingleton<MissionStatusManager>.Instance.ForceFailMission(MissionStatusManager.MissionFailType.VictimBurned);
            }
            if (currentMission == MissionObjective.Missions.Challenge_furniture_fire)
            {
                MonoSingleton<MissionStatusManager>.Instance.ForceFailMission(MissionStatusManager.MissionFailType.VictimBurned);
            }
            if (currentMission == MissionObjective.Missions.Challenge_gas_leak_ind2)
            {
                MonoSingleton<MissionStatusManager>.Instance.ForceFailMission(MissionStatusManager.MissionFailType.VictimBurned);
            }

			if (currentMission == MissionObjective.Missions.Challenge_fire_show_ind3)
			{
				MonoSingleton<MissionStatusManager>.Instance.ForceFailMission(MissionStatusManager.MissionFailType.VictimBurned);
			}
        }

		void Update()
		{
			// The counted auto-advance takes priority over the log auto-hide: while advances
			// remain, the hide timer is frozen. When the timer expires it ends a phase, which
			// lowers the count, and restarts at missionAutoForwardTime. For example, a count of 2
			// gives two phase ends spaced by that time.
			if (autoForwardsRemaining > 0)
			{
				autoForwardTimeRemaining -= Time.deltaTime;
				if (autoForwardTimeRemaining <= 0)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				}
			}
			else
				if (autoHideTimeRemaining > 0)
			{
				autoHideTimeRemaining -= Time.deltaTime;
				if (autoHideTimeRemaining <= 0 && missionLog != null)
				{
					missionLog.Show(false);
				}
			}
		
		    // The objective-driven delay is not re-armed here. The phase end can re-arm it through
		    // EnableCorrectObject when the new phase has an objective with a delay.
		    if (timeUntilNextPhase > 0)
		    {
			    timeUntilNextPhase -= Time.deltaTime;
			    if (timeUntilNextPhase <= 0)
			    {
				    MissionPhaseEnded();
			    }
		    }
		
			// Tutorial1 polls the fire engine's pump. Phase6 waits for the tank to empty, Phase7
			// for the pump to be disconnected, and Phase9 for it to hold extinguishant again.
			if (currentMission == MissionObjective.Missions.Tutorial1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase6)
				{
					if (PumpObject != null && PumpObject.isFromFireEngine && PumpObject.Pump.ExtinguishantAmount <= 0)
					{
						MissionPhaseEnded();
					}
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase7)
				{
					if (fireTruck != null)
					{
						if (PumpObject != null && PumpObject.isFromFireEngine && PumpObject.IsConnected() == false)
						{
							MissionPhaseEnded();
						}
					}
				}		
				else if (CurrentPhaseIndex == GenericPhases.Phase9)
				{
					if (PumpObject != null && PumpObject.isFromFireEngine && PumpObject.Pump.HasExtinguishant)
					{
						MissionPhaseEnded();
					}
				}

			}
		}
	
		public void CriticalFlammableReachedHalf() 
		{
			if (currentMission == MissionObjective.Missions.SatelliteCrash_urban3)
			{
				// SatelliteCrash_urban3's Phase3 also ends early when a critical flammable reaches
				// half, before FireExtinguished picks the outcome.
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
				}
			}
		}
	
		/// <summary>
		/// Ends the current phase and prepares the next. With no running mission it only hides the
		/// log, unless the mission auto-hides texts, in which case it goes on. The switch is keyed
		/// on the phase being left, so its highlights appear together with the next phase's text.
		/// </summary>
		public void MissionPhaseEnded() 
		{
            if (MissionRunning == false)
            {
                if (currentMissionInfo != null && currentMissionInfo.autoHideTexts)
                {
                    // show whatever is set, just continue
                }
                else
                {
                    if (missionLog != null)
                    {
                        missionLog.Show(false);
                    }
                    return;
                }
            }

			if (missionLog != null)
			{
				missionLog.Show(false);
			}	

			// Every phase end consumes one pending auto-forward, whether Update or a game event
			// caused it. The assignments below re-arm counts for specific phases after this
			// decrement, so those counts survive it.
			autoForwardsRemaining--;

			if (currentMission == MissionObjective.Missions.TrashFires_4)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 2;
				}
			}
			if (currentMission == MissionObjective.Missions.FoodPoisonings_urban2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}
			if (currentMission == MissionObjective.Missions.Photoshoot_urban1)
			{
				// For Photoshoot_urban1, leaving any phase from Phase3 through Phase7 arms one
				// fixed 10-second advance, which chains into timed steps.
				if (CurrentPhaseIndex >= GenericPhases.Phase3 && CurrentPhaseIndex < GenericPhases.Phase8)
				{
					autoForwardTimeRemaining = 10f;
					autoForwardsRemaining = 1;
				}
			}
			if (currentMission == MissionObjective.Missions.OilRefineryFire_Ind2)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}

			// When phaseIndex has reached the number of phase texts, nothing further happens: the
			// index stays put, and no text, objects or triggers change.
			if (phaseIndex < phaseTexts.Count)
			{
				bool showTutorial = true;
				
				switch ((GenericPhases)phaseIndex)
				{
					case GenericPhases.Phase0:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							// Tutorial1's first step selects the tagged fire engine's unit, zooms
							// to it, and re-enables the movement that StartMission disabled.
							GameObject fireEngineObj = (GameObject.FindGameObjectWithTag("FireEngine")).GetComponent<FireEngineObject>().gameObject;
							Unit.SelectedUnit = fireEngineObj.GetComponent<FireEngineObject>().CurrentUnit;
							Unit.ZoomToCurrentlySelected();
							allowMove = true;
                            HighlightController.Instance.EnableHighlight("Tutorial1Trigger1");
						}
						else if (currentMission == MissionObjective.Missions.Tutorial2)
						{
							HighlightController.Instance.EnableHighlight("Action_BreakObstriction");
							HighlightController.Instance.EnableHighlight("Action_PickUpVictim");
						}
						break;
					case GenericPhases.Phase1:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							// Tutorial1 re-enables disembarking here, though the getter still
							// needs the status manager's running flag.
							AllowDisembark = true;
							HighlightController.Instance.EnableHighlight("DisembarkButton");
						}
					break;
						case GenericPhases.Phase2:
					break;
					case GenericPhases.Phase3:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.DisableHighlight("DisembarkButton");
							HighlightController.Instance.EnableHighlight("Action_Extinguish");
						}
					break;
						case GenericPhases.Phase4:
					break;
					case GenericPhases.Phase5:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.EnableHighlight("Action_TakeHose");
						}
					break;
					case GenericPhases.Phase6:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.DisableHighlight("Action_Extinguish");
							HighlightController.Instance.DisableHighlight("Action_TakeHose");
							HighlightController.Instance.EnableHighlight("Action_RemoveHose");
							HighlightController.Instance.EnableHighlight("DisconnectAllHoses");
						}
					break;
					case GenericPhases.Phase7:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.DisableHighlight("Action_RemoveHose");
							HighlightController.Instance.DisableHighlight("DisconnectAllHoses");
						}
					break;
					case GenericPhases.Phase8:
						if(currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.EnableHighlight("Action_ConnectRefillHoseToFiretruck");
							HighlightController.Instance.EnableHighlight("Action_ConnectRefillHoseToHydrant");
						}
					break;
					case GenericPhases.Phase9:
						if(currentMission == MissionObjective.Missions.Tutorial1)
						{
							HighlightController.Instance.DisableHighlight("Action_ConnectRefillHoseToFiretruck");
							HighlightController.Instance.DisableHighlight("Action_ConnectRefillHoseToHydrant");
						}
					break;
					case GenericPhases.Phase10:
						if (currentMission == MissionObjective.Missions.Tutorial1)
						{
							// When Tutorial1 leaves Phase10, the index still increments but no
							// text is shown and no objects are updated.
							showTutorial = false;
						}
					break;
					case GenericPhases.Phase11:
					break;

					default:
						// Reached for None or for any index past Phase11.
						showTutorial = false;
					break;
				}

				phaseIndex++;

                // Checked after the increment, so this fires on entering ForrestFire_2's Phase4,
                // the step that HelicopterCalled waits for.
                if (CurrentPhaseIndex == GenericPhases.Phase4 && currentMission == MissionObjective.Missions.ForrestFire_2)
                {
                    GameObject.FindGameObjectWithTag("PowerUpUiParent").GetComponent<SingleUsePowerUps>().EnableCopterIcon();
                    HighlightController.Instance.EnableHighlight("HeliPowerUp");
                }

				if (showTutorial)
				{
					if (missionLog != null)
					{
						missionLog.Show(true);
						// Rechecked because the increment can reach the end of the list. An empty
						// line hides the log instead of adding a blank entry.
						if (phaseIndex < phaseTexts.Count && phaseTexts[phaseIndex].line != string.Empty)
						{
							missionLog.AddLine(phaseTexts[phaseIndex]);
						}
						else
						{
							missionLog.Show(false);
						}
					}
					// Objects, triggers and objectives are recomputed only when the text step is
					// shown.
					DisableCorrectObjects();
					EnableCorrectTrigger();
					EnableCorrectObject();
					
					if (currentMissionInfo != null && currentMissionInfo.autoHideTexts)
					{
						// ForrestFire_2's Phase4 text stays visible twice as long.
						if (CurrentPhaseIndex == GenericPhases.Phase4 && currentMission == MissionObjective.Missions.ForrestFire_2)
						{
							autoHideTimeRemaining = IxberioStatics.missionAutoForwardTime * 2;
						}
						else
						{
							autoHideTimeRemaining = IxberioStatics.missionAutoForwardTime;
						}
					}
				}
			}
		}
	
		/// <summary>
		/// An object whose phase is Phase3 stays active through Phase2 and hides from Phase3 on.
		/// Unlike Start, this does not null-check the array itself, so disablingObjects must be
		/// assigned once phases start advancing.
		/// </summary>
		private void DisableCorrectObjects() 
		{
			foreach(ObjectsToDisable o in disablingObjects)
			{
				if (o != null && o.obj != null)
					o.obj.SetActive(currentMission == o.mission && CurrentPhaseIndex < o.phase);
			}
		}
	
		public void EnableCorrectTrigger() 
		{			
			// Without a trigger parent there is nothing to toggle.
			if (phaseTriggerParent == null)
				return;

			for (int a = 0; a < phaseTriggerParent.transform.childCount; a++)
			{
				PhaseTrigger trigger = phaseTriggerParent.transform.GetChild(a).GetComponent<PhaseTrigger>();
				if (trigger != null)
				{
					// Active when the trigger belongs to this mission and names the current phase
					// or None. Only exact-phase triggers move the camera.
					trigger.gameObject.SetActive((trigger.tutorialPhase == CurrentPhaseIndex || trigger.tutorialPhase == GenericPhases.None) && trigger.mission == currentMission);
				
					if (trigger.tutorialPhase == CurrentPhaseIndex && trigger.zoomWhenEnabled && trigger.mission == currentMission)
					{
						Camera.main.GetComponent<CameraDragPan>().LookTo(trigger.gameObject.transform.position);
					}
				}
			}
		}

		/// <summary>
		/// Requires a running mission. Victims that are already stable keep their current active
		/// state. Other objectives are shown once their phase is reached, when tagged None, or when
		/// marked to show always.
		/// </summary>
		public void EnableCorrectObject()
		{
			if (MissionRunning == false)
				return;

			for (int a = 0; a < missionObjectives.Count; a++)
			{
				Fragment.RescueMobile.VictimObject vic = missionObjectives[a].relatedObject.GetComponent<Fragment.RescueMobile.VictimObject>();
				bool stable = false;
				if (vic != null)
				{
					stable = vic.Victim.IsStable;
				}
				
				if (!stable)
					missionObjectives[a].relatedObject.SetActive(missionObjectives[a].phase <= CurrentPhaseIndex || missionObjectives[a].phase == MissionController.GenericPhases.None || missionObjectives[a].show);
				
				// The camera zooms only to objectives that become relevant in exactly this phase.
				if (missionObjectives[a].relatedObject.activeSelf && missionObjectives[a].phase == CurrentPhaseIndex && missionObjectives[a].zoom)
				{
					Camera.main.GetComponent<CameraDragPan>().LookTo(missionObjectives[a].relatedObject.transform.position);
				}
			
				// If several objectives belong to the current phase, the last one in list order
				// sets the delay. A later delay of 0 overwrites an earlier positive one and leaves
				// no timer.
				if (missionObjectives[a].phase == CurrentPhaseIndex)
				{
					timeUntilNextPhase = missionObjectives[a].timeForNextPhase;
				}
			}
		}
	
		/// <summary>
		/// Per-mission adjustments made against the current phase. Photoshoot_urban1 in Phase0 or
		/// Phase1 gains two extra auto-forwards. In a later phase it ends one phase immediately and
		/// keeps one auto-forward.
		/// </summary>
		public void CheckIfInCorrectPhaseOnStart()
		{	
			if (currentMission == MissionObjective.Missions.Photoshoot_urban1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					autoForwardsRemaining += 2;
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					autoForwardsRemaining += 2;
				}
				else
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_plane_explosion_urban3)
			{
				MissionPhaseEnded();
			}
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				if (allowedVehicleTypesChanged != null)
					allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[1]);
			}
			if (currentMission == MissionObjective.Missions.Storm_mission3)
			{
				if (allowedVehicleTypesChanged != null)
					allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Crane });
			}
		}
		
		/// <summary>
		/// OilRefineryFire_Ind2 and Challenge_plane_explosion_urban3 advance on every trigger
		/// report. Challenge_gas_explosion_urban1 advances only in its first two phases, and Phase0
		/// also arms one auto-forward.
		/// </summary>
		public void CheckIfTriggerInCorrectPhase()
		{
			if (currentMission == MissionObjective.Missions.Challenge_gas_explosion_urban1)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase0)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
				else if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					MissionPhaseEnded();
				}
			}
			if (currentMission == MissionObjective.Missions.Challenge_plane_explosion_urban3)
			{
				MissionPhaseEnded();
			}
			if (currentMission == MissionObjective.Missions.OilRefineryFire_Ind2)
			{
				MissionPhaseEnded();
			}
		}

		/// <summary>
		/// Only phaseTexts is reloaded here, so this relies on Start having set currentMissionInfo.
		/// On random levels that stays null, and the auto-hide timer at the end is not armed.
		/// </summary>
		public void StartMission()
		{
            MissionRunning = true;
			currentMission = LevelStartArguments.Instance.startMission;
		
			// The missions below get an initial count of timed advances. For example, TrashFires_4
			// with 3 ends three phases, one every missionAutoForwardTime seconds, unless player
			// events end phases first and use up the count.
			if (currentMission == MissionObjective.Missions.HouseAndVictim_1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.TrashFires_4)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 3;
			}
			if (currentMission == MissionObjective.Missions.ApartmentFire_urban1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
			if (currentMission == MissionObjective.Missions.FoodPoisonings_urban2)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 3;
			}
			if (currentMission == MissionObjective.Missions.SatelliteCrash_urban3)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 3;
			}
			if (currentMission == MissionObjective.Missions.Photoshoot_urban1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
			if (currentMission == MissionObjective.Missions.Challenge_gas_explosion_urban1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.ShipFire_Ind1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.TheEndGame_ind3)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.Challenge_fire_show_ind3)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.Storm_mission1)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;

				if (allowedVehicleTypesChanged != null)
					allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[1]);
			}
			if (currentMission == MissionObjective.Missions.Storm_mission2)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
			if (currentMission == MissionObjective.Missions.Storm_mission3)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
            if (currentMission == MissionObjective.Missions.Storm_challenge1)
            {
                autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
                autoForwardsRemaining = 1;
            }
			if (currentMission == MissionObjective.Missions.Storm_mission4)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
            if (currentMission == MissionObjective.Missions.Storm_challenge2)
            {
                autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
                autoForwardsRemaining = 2;
            }
			if (currentMission == MissionObjective.Missions.Storm_mission5)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 2;
			}
			if (currentMission == MissionObjective.Missions.Storm_mission6)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 1;
			}
			if (currentMission == MissionObjective.Missions.Storm_challenge3)
			{
				autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
				autoForwardsRemaining = 5;
			}

			fireTruck = GameObject.FindGameObjectWithTag("FireEngine");
			if (missionLog != null)
			{
				missionLog.Show(true);
			}
			else
			{
				// With no backlog yet, Start is run again to look it up.
				Start();
				if (missionLog != null)
				{
					missionLog.Show(true);
				}
			}
			phaseTexts.Clear();
			// GetMissionInfo rereads the XML file here.
			phaseTexts.AddRange(MissionObjective.GetMissionInfo(currentMission).missionPhaseTexts);
			if (missionLog != null)
			{
				// phaseIndex is normally still 0 at this point, so the first phase text is shown.
				missionLog.AddLine(phaseTexts[phaseIndex]);
			}

			DisableInjury = false;
			// Tutorial1 locks injury, disembarking, time and movement. Its later phase ends unlock
			// disembarking and movement.
			if (LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial1)
			{
				DisableInjury = true;
				AllowDisembark = false;
				disableTime = true;
				allowMove = false;
			}
			else if (LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial2)
			{
				disableTime = true;
			}

			GameObject ob = GameObject.FindGameObjectWithTag("LevelRandomizer");
			if (ob != null)
			{
				LevelRandomizer rand = ob.GetComponent<LevelRandomizer>();
			
				// Dependencies are enabled before fires are spawned. LaunchObjective attaches only
				// active, unsolved dependencies, and EnableStaticObjects marks the filtered-out
				// ones as solved.
				LaunchObjective(rand.flammablesParent, rand.flammablesPrefab, currentMission);
				EnableStaticObjects(rand.dependencyParent, currentMission);
				LaunchObjective(rand.fireParent, rand.firePrefab, currentMission);
				LaunchObjective(rand.hydrantParent, rand.hydrantPrefab, currentMission);
				LaunchObjective(rand.victimParent, rand.victimPrefab, currentMission);
				LaunchObjective(rand.powerUpParent, rand.powerUpPrefab, currentMission);
				EnableStaticObjects(rand.obstrictionParent, currentMission);
				EnableCorrectObject();
				EnableCorrectTrigger();

				if (FireOrVictimStatusChanged != null)
					FireOrVictimStatusChanged();
			}

			if (currentMissionInfo != null && currentMissionInfo.autoHideTexts)
			{
				autoHideTimeRemaining = IxberioStatics.missionAutoForwardTime;
			}
		}

		/// <summary>
		/// Shows static scene objects tagged for this mission or for None and records them as
		/// objectives. Other objects are hidden, and a hidden Dependency is marked solved so no
		/// fire waits on it.
		/// </summary>
		private void EnableStaticObjects(GameObject parent, MissionObjective.Missions mission)
		{
			for (int a = 0; a < parent.transform.childCount; a++)
			{
				MissionObjective obje = parent.transform.GetChild(a).GetComponent<MissionObjective>();
				if (obje != null)
				{
					if (obje.relatedMission.Contains(mission) || obje.relatedMission.Contains(MissionObjective.Missions.None))
					{
						obje.gameObject.SetActive(true);
						missionObjectives.Add(new MissionController.LaunchedMissionObjectives(parent.transform.GetChild(a).gameObject, obje.relatedPhase, obje.zoomWhenInCorrectPhase, obje.showAlways, obje.moveToNextPhaseDelay));
					}
					else
					{
						obje.gameObject.SetActive(false);
						if (obje.gameObject.GetComponent<Dependency>() != null)
						{
							obje.gameObject.GetComponent<Dependency>().isSolved = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Spawns the prefab under each marker whose mission list matches and records it as an
		/// objective. Only for markers that name this mission explicitly, not just None, does it
		/// copy the marker's settings into the spawned components.
		/// </summary>
		private void LaunchObjective(GameObject parentObj, GameObject prefab, MissionObjective.Missions mission)
		{
			for (int a = 0; a < parentObj.transform.childCount; a++)
			{
				MissionObjective obje = parentObj.transform.GetChild(a).GetComponent<MissionObjective>();
				if (obje != null)
				{
					if (obje.relatedMission.Contains(mission) || obje.relatedMission.Contains(MissionObjective.Missions.None))
					{
						GameObject st = NGUITools.AddChild(parentObj.transform.GetChild(a).gameObject, prefab);	
						if (st.GetComponent<VictimObject>() != null)
						{
							// Spawned victims go on the Victim layer; standing victims start
							// upright, and the others get a random rotation below.
							st.layer = LayerTools.ToInt(Layer.Victim);	
							if (obje.victimStandingUp)
							{
								VictimRandomIdleAnimations vr = st.GetComponent<VictimRandomIdleAnimations>();
								if (vr != null)
								{
									vr.StandUp();
								}
							}
						}

						missionObjectives.Add(new MissionController.LaunchedMissionObjectives(st, obje.relatedPhase, obje.zoomWhenInCorrectPhase, obje.showAlways, obje.moveToNextPhaseDelay));
					
						if (obje.relatedMission.Contains(mission))
						{
							FlammableObject fireObj = st.GetComponent<FlammableObject>();
							// A fireHealth of 0 keeps the prefab's own mass and health.
							if (fireObj != null && obje.fireHealth != 0)
							{
								fireObj.Mass = obje.fireHealth;
							}
							Fragment.RescueMobile.Flammable flamObj = st.GetComponent<Fragment.RescueMobile.Flammable>();
							if (flamObj != null)
							{
								flamObj.mass = obje.ingitableMass;
								flamObj.flameLimit = obje.ignitableLimit;
								flamObj.failMissionIfIgnited = obje.failIfIgnited;
								if (flamObj.failMissionIfIgnited)
								{
									// Fail-on-ignite flammables are collected for the temperature
									// sum in FireExtinguished.
									missionCriticalFlammables.Add(flamObj);
								}
								flamObj.SetPrefab(obje.flammableStyle);
							}
						
							Fragment.RescueMobile.FireSimulation.Fire f = st.GetComponent<Fragment.RescueMobile.FireSimulation.Fire>();
							if (f != null && obje.fireHealth != 0)
							{
								f.Health = obje.fireHealth;
							}

							// Dependencies are attached only when the marker itself is active, and
							// inactive or solved ones are filtered out.
							if (f != null && obje.gameObject.activeSelf)
							{
								List<Dependency> deps = new List<Dependency>();
								for (int i = 0; i < obje.relatedDependencies.Count; i++)
								{
									if (obje.relatedDependencies[i].gameObject.activeSelf == true && obje.relatedDependencies[i].isSolved == false)
									{
										deps.Add(obje.relatedDependencies[i]);
									}
								}
							    f.SetDependencies(deps);
							}
						
							if (st.GetComponent<VictimObject>() != null && obje.victimStandingUp == false)
							{
								// Lying victims get a random yaw from 0 to 359 degrees, because
								// the integer Random.Range excludes 360.
								float rotChange = Random.Range(0,360);
								Vector3 rot = st.transform.rotation.eulerAngles;
								rot.y = rotChange;
								st.transform.rotation = Quaternion.Euler(rot);
							}

							// Reparenting happens last, after all configuration.
							if (obje.objectParentAfterInit != null)
							{
								st.transform.parent = obje.objectParentAfterInit;
							}
						}
					}
				}
			}
		}
	
		/// <summary>
		/// Deactivates the whole log object, unlike the Show(false) calls elsewhere. It looks the
		/// log up first if Start has not found it.
		/// </summary>
		internal void HideLog()
		{
			if (missionLog != null)
			{
				missionLog.gameObject.SetActive(false);
			}
			else
			{
				GameObject helpWindow = GameObject.FindGameObjectWithTag("TutorialHelpWindow");
				if (helpWindow != null) missionLog = helpWindow.GetComponent<MissionBackLog>();
				if (missionLog != null)
				{
					missionLog.gameObject.SetActive(false);
				}
			}
		}

		public void LadderVehicleStatusChanged(LadderVehicleController.State ladderState)
		{
			if (currentMission == MissionObjective.Missions.Storm_mission3)
			{
				// Each of these three ladder states ends one phase, so passing through all three
				// advances three phases. The ambulance is then offered.
				if (ladderState == LadderVehicleController.State.WaitForFireman || ladderState == LadderVehicleController.State.RaiseBasket || ladderState == LadderVehicleController.State.WaitForFiremanExit)
				{
					MissionPhaseEnded();

					if (currentMission == MissionObjective.Missions.Storm_mission3 && allowedVehicleTypesChanged != null)
						allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Ambulance });
				}
			}
		}

		internal void ObstacleMoved()
		{
			if (currentMission == MissionObjective.Missions.Storm_mission3)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase2)
				{
					MissionPhaseEnded();

					// After the obstacle is moved in Storm_mission3's Phase2, the ladder and the
					// ambulance become available.
					if (currentMission == MissionObjective.Missions.Storm_mission3 && allowedVehicleTypesChanged != null)
						allowedVehicleTypesChanged(new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Ladder, SupportVehicleDialog.SpecialVehicleType.Ambulance });
				}
			}
            if (currentMission == MissionObjective.Missions.Storm_challenge2)
            {
                if (CurrentPhaseIndex == GenericPhases.Phase2)
                {
                    MissionPhaseEnded();
                }
            }
			if (currentMission == MissionObjective.Missions.Storm_mission6)
			{
				if (CurrentPhaseIndex == GenericPhases.Phase1)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}

				// Checked after the Phase1 branch. That branch moves to Phase2, so one call
				// advances at most once here.
				if (CurrentPhaseIndex == GenericPhases.Phase3)
				{
					MissionPhaseEnded();
					autoForwardTimeRemaining = IxberioStatics.missionAutoForwardTime;
					autoForwardsRemaining = 1;
				}
			}
		}
	}
}

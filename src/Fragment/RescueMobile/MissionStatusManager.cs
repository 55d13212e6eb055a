/*
 * Runs one rescue mission's lifecycle: a countdown timer, a periodic win/lose check, camera
 * shortcuts to burning objects and unstable victims, and the delayed MissionEnded broadcast. Start
 * reads the mission length, fills the timer label, finds the victim and fire managers, then
 * schedules CheckStatus to repeat. Update lowers missionTime only while MissionRunning is true and
 * time is not skipped. Nothing in this class sets MissionRunning to true. CheckStatus,
 * ForceFailMission and AllFirefightersHorriblyVictimized each play a sound and then raise
 * MissionEnded five seconds later; ForceSuccessMission does the same without setting a fail type.
 * The first fail type recorded is kept.
 */
using UnityEngine;
using System;
using Fragment.Mobile.Input;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;

namespace Fragment.RescueMobile
{
	public class MissionStatusManager : MonoSingleton<MissionStatusManager>, IManager
	{

		public enum MissionFailType
		{
			TimeOut,
			VictimBurned,
			Explosion,
			FirefightersInjured,
			None
		}

	    public static event Action MissionEnded;

		public const int MaxMissionGradeStars = 3;

		private StateObjectHolder _objectHolder;
		private VictimManager _victimManager;
		private FireManager _fireManager;

	    /// <summary>
	    /// Stays None until a failure is recorded; each failure path checks for None first, so the
	    /// first cause wins.
	    /// </summary>
	    private MissionFailType _failType = MissionFailType.None;
	    public MissionFailType FailType { get { return _failType; } }

        /// <summary>
        /// Set only by ForceFailInvoked; once set, LevelPassed always returns false.
        /// </summary>
        private bool _forceFail = false;

        /// <summary>
        /// Mission length in seconds, captured once in Start; GetTimeProgress divides by it.
        /// </summary>
        private float originalMissionTime = 0;

        private int _challengeMissionScore = 0;

	    public int ChallengeMissionScore { get { return _challengeMissionScore; } }

        private bool _missionRunning = false;
        public bool MissionRunning
        {
            get { return _missionRunning; }
            set { _missionRunning = value; }
        }

        /// <summary>
        /// True when no victim manager has been found yet, so missing managers never block
        /// completion.
        /// </summary>
        private bool AreAllVictimsTreated
        {
            get
            {
                return _victimManager == null
                    || _victimManager.AreAllVictimsStable;
            }
        }

        /// <summary>
        /// Counts fires as out when there is no fire manager, no flammable list, or
        /// AllBurningObjectCount is zero. RemainingFiresCount reads BurningObjectCount instead.
        /// </summary>
        private bool AreAllFiresExtinguished
        {
            get
            {
                return _fireManager == null
                    || (_fireManager.flammableObjects == null || _fireManager.AllBurningObjectCount == 0);
            }
        }

        public int RemainingFiresCount
        {
            get
            {
                if(_fireManager != null)
                {
                    return _fireManager.BurningObjectCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int NumberOfTreatedVictims
        {
            get
            {
                if (_victimManager != null)
                {
                    return _victimManager.StableVictimsCount;
                }

                return 0;
            }
        }

        public int NumberOfUnTreatedVictims
        {
            get
            {
                if (_victimManager != null)
                {
                    return _victimManager.UnStableVictimsCount;
                }

                return 0;
            }
        }

        public int NumberOfAllVictims
        {
            get
            {
                if (_victimManager != null)
                {
                    return _victimManager.VictimCount;
                }

                return 0;
            }
        }

        public int NumberOfObstaclesBroken
        {
            get
            {
                return MonoSingleton<ObstacleManager>.Instance.GetBrokenObstaclesCount();
            }
        }

        public int NumberOfAllObstacles
        {
            get
            {
                return MonoSingleton<ObstacleManager>.Instance.GetAllObstaclesCount();
            }
        }

		/// <summary>
		/// Seconds before the first CheckStatus call, then the interval between calls; both are
		/// read only once, in Start.
		/// </summary>
		public float firstCheckDelay = 5;
		public float checkFrequency = 1;
		/// <summary>
		/// Both cursors start at -1, so the first call moves to index 0.
		/// </summary>
		private int currentVictimIndex = - 1;
        private int currentFireIndex = -1;

		/// <summary>
		/// Needs InitDependencies to have run. The scan runs forward from the next index to the end
		/// of the list and does not wrap. Example: with 4 objects and the cursor at 2, it checks 3
		/// only. If nothing is found, the cursor stays on the new index and the camera does not
		/// move; the next call starts over from 0.
		/// </summary>
		public void LookNextFirePosition() {
			currentFireIndex ++;
            if(currentFireIndex >= _fireManager.flammableObjects.Count) {
				currentFireIndex = 0;
			}
			// A position of Vector3.zero here means no active burning object was found.
			if(currentFireIndex >= 0 && _fireManager.flammableObjects.Count > 0) {
				Vector3 position = Vector3.zero;
                for (int i = currentFireIndex; i < _fireManager.flammableObjects.Count; i++)
                {
                    if (_fireManager.flammableObjects[i].IsBurning && _fireManager.flammableObjects[i].gameObject.activeSelf == true)
                    {
                        position = _fireManager.flammableObjects[i].transform.position;
					    currentFireIndex = i;
					    break;
				    }
                }

	            if(position != Vector3.zero) {
					Camera.main.GetComponent<CameraDragPan>().LookTo(position);
				}
			}
		}

		/// <summary>
		/// Works like LookNextFirePosition, but skips victims that are stable or whose
		/// relatedObject is gone or inactive.
		/// </summary>
		public void LookNextVictimPosition() {
			currentVictimIndex ++;
			if(currentVictimIndex >= _victimManager.VictimCount) {
				currentVictimIndex = 0;
			}
			if(currentVictimIndex >= 0 && _victimManager.VictimCount > 0) {
				Vector3 position = Vector3.zero;
				for(int i = currentVictimIndex; i < _victimManager.VictimCount; i ++) {
                    //relatedObject may be destructed, in that case it's not null 
                    //but actually didn't exist anymore, so Unity doesn't allow us to compare with null
					if(_victimManager.GetVictimById(i).IsStable == false &&
					   _victimManager.GetVictimById(i).relatedObject != null && 
                        _victimManager.GetVictimById(i).relatedObject.activeSelf == true) {
						position = _victimManager.GetVictimById(i).relatedObject.transform.position;
						currentVictimIndex = i;
						break;
					}
				}

				if(position != Vector3.zero) {
					Camera.main.GetComponent<CameraDragPan>().LookTo(position);
				}
			}
		}

		/// <summary>
		/// All three conditions must hold. Time progress must not be negative: a timer that ticks
		/// below zero by one frame fails, while exactly 0 passes. At least one firefighter must
		/// still be uninjured. No forced failure may be set. Example: 3 of 3 firefighters injured
		/// means 3 &lt; 3 is false, so the level fails.
		/// </summary>
		public bool LevelPassed() {
			return GetTimeProgress() >= 0 && NumberOfInjuredFirefighters() < MonoSingleton<StaffManager>.Instance.AllFirefightersCount() && _forceFail == false;
		}

		/// <summary>
		/// Remaining time as a fraction of the original length. Example: 90 of 300 seconds left
		/// gives 0.3.
		/// </summary>
		public float GetTimeProgress() {
			return missionTime / originalMissionTime;
		}

		/// <summary>
		/// Counts units in StaffManager.allUnits whose isVictim flag is set.
		/// </summary>
		public int NumberOfInjuredFirefighters() {
			int count = 0;
			var firefighters = MonoSingleton<StaffManager>.Instance.allUnits;
			for(int i = 0; i < firefighters.Count; i ++) {
				if(firefighters[i].isVictim == true) {
					count ++;
				}
			}
			return count;
		}

	    protected override void Init()
	    {
            DontDestroy = false;
        }

		private UILabel missionTimeLabel;
		private bool skipTime = false;
		/// <summary>
		/// Replaced in Start, either by the default or by the mission's length in minutes times 60.
		/// </summary>
		public float missionTime = IxberioStatics.defaultMissionTime;
        
		protected override void Start() 
		{
			base.Start();

            //Mission Time Label
            GameObject missionTimeLbl = GameObject.FindGameObjectWithTag("MissionTimeLabel");
            if(missionTimeLbl != null)
            {
                missionTimeLabel = missionTimeLbl.GetComponent<UILabel>();
                missionTimeLabel.gameObject.SetActive(true);
            }else
            {
                Debug.LogError("MissionStatusManager::Start - mission time label NOT FOUND!!!");
            }
			
			if(LevelStartArguments.Instance.startLevelAsRandom) 
			{
				missionTime = IxberioStatics.defaultMissionTime;
			} 
			else 
			{
				// Mission info stores minutes. Example: 5 becomes 300 seconds.
				missionTime = MissionObjective.GetMissionInfo(LevelStartArguments.Instance.startMission).missionTime * 60;
			}
						
			// A length of zero means the mission has no time limit. The timer freezes, the label
			// shows "~", and the default length is used so GetTimeProgress still has a non-zero
			// divisor.
			if(missionTime == 0) 
			{
				SkipTime();
				missionTime = IxberioStatics.defaultMissionTime;
				missionTimeLabel.text = "~";
			} 
			else 
			{
				// Example: 125 seconds becomes 2 minutes 5 seconds, shown as "2:05". Only the
				// Minutes component is used, so whole hours are not shown.
				TimeSpan time = new TimeSpan(0,0,(int)missionTime);
				var seconds = time.Seconds.ToString("00");
				missionTimeLabel.text = time.Minutes+ ":" + seconds;
			}

            // Must come after the zero-length substitution above.
            originalMissionTime = missionTime;

			// Must run before CheckStatus first fires, because the completion checks read the
			// managers it sets.
			InitDependencies();

			// CheckStatus keeps repeating until one of the end paths calls CancelInvoke.
			InvokeRepeating("CheckStatus", firstCheckDelay, checkFrequency);
		}

		/// <summary>
		/// Stops Update from counting down and stops CheckStatus from rewriting the label.
		/// </summary>
		public void SkipTime()
		{
			skipTime = true;
			if(skipTime == true) 
			{
				missionTimeLabel.text = "~";
			} 
		}

        private void InitDependencies()
        {
            _objectHolder = StateObjectHolder.GetActiveStateObjectHolder();

            _victimManager = _objectHolder.GetManager<VictimManager>();
            _fireManager = MonoSingleton<FireManager>.Instance;

            // Tells MissionController that a mission objective now exists; VictimManager.AddVictim
            // sends the same notice for each victim.
            MissionController.MissionObjectiveAdded();
        }

		private void CheckStatus() {
			if(missionTimeLabel != null && skipTime == false) {
				TimeSpan time = new TimeSpan(0,0,(int)missionTime);
				var seconds = time.Seconds.ToString("00");
				missionTimeLabel.text = time.Minutes+ ":" + seconds;
			}
            // Ends when every fire is out and every victim is stable, or when time has run out,
            // whichever comes first.
            if ((AreAllFiresExtinguished && AreAllVictimsTreated) || missionTime <= 0)
            {
                // A fail type recorded earlier, such as Explosion, is not overwritten by TimeOut.
                if (missionTime <= 0 && _failType == MissionFailType.None)
                {
                    _failType = MissionFailType.TimeOut;
                }
                
                if(missionTimeLabel != null)
                {
                    missionTimeLabel.gameObject.SetActive(false);
                }
                

                MissionRunning = false;
                // Stops the repeating CheckStatus, so this block runs only once per mission.
                CancelInvoke();

                if (LevelPassed())
                {
                    PlayWinLoseSound(true);
                }
                else
                {
                    PlayWinLoseSound(false);
                }
                
                // The five-second delay lets the win or lose sound play before listeners react.
                Invoke("SendMissionEndedEvent", 5f);
            }
		}

	    /// <summary>
	    /// Any call after the first failure is ignored. CancelInvoke also stops CheckStatus, so a
	    /// timeout cannot replace the given type.
	    /// </summary>
	    public void ForceFailMission(MissionFailType type)
	    {
            if (_failType == MissionFailType.None)
            {
                PlayWinLoseSound(false);
                _failType = type;
                CancelInvoke();
                Invoke("ForceFailInvoked", 5f);
            }
	    }

	    private void ForceFailInvoked()
	    {
            _forceFail = true;
            // Zeroing the timer makes any later time checks see an expired mission; _forceFail
            // alone decides the failed result.
            missionTime = 0;
            SendMissionEndedEvent();
	    }

	    /// <summary>
	    /// Does not check or change _failType; it only cancels pending checks and schedules the end
	    /// event.
	    /// </summary>
	    public void ForceSuccessMission()
	    {
            CancelInvoke();
            Invoke("SendMissionEndedEvent", 5f);
	        PlayWinLoseSound(true);
	    }

	    public void AddToChallengeMissionScore(int amount)
	    {
	        _challengeMissionScore += amount;
	    }

	    void Update()
	    {
	        if (MissionRunning && !skipTime)
	        {
                missionTime -= Time.deltaTime;
	        }
	    }

	    void SendMissionEndedEvent()
	    {
	        if (MissionEnded != null)
	        {
	            MissionEnded();
	        }
	    }

	    /// <summary>
	    /// Records FirefightersInjured and does not set _forceFail. Whether LevelPassed fails
	    /// therefore depends on the injured count.
	    /// </summary>
	    public void AllFirefightersHorriblyVictimized()
	    {
	        if (_failType == MissionFailType.None)
	        {
	            _failType = MissionFailType.FirefightersInjured;
	            PlayWinLoseSound(false);
                CancelInvoke();

                Invoke("SendMissionEndedEvent", 5f);
	        }
	    }

        private void PlayWinLoseSound(bool won)
        {
            AudioManager.Instance.PlayGeneralSound(won ? GeneralNotificationSound.Command.LevelWin : GeneralNotificationSound.Command.LevelLose, true);
        }

        public void  CleanUp()
        {
	        try
	        {
	          
	        }
	        catch (Exception)
	        {
	          
	        }
        }
	}
}

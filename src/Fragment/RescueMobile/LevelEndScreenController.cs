/*
 * Drives the end-of-level screen. When MissionStatusManager raises MissionEnded,
 * HandleMissionEnded logs an analytics event, stops camera panning and swaps the UI groups. It
 * then computes and awards a soft-currency score, fills the result labels, writes progress to
 * PlayerPrefs and saves once. The handler is subscribed in Start and OnEnable and removed in
 * OnDisable and OnDestroy. Live tile text leaves through the static firesAndVictimsAmountChanged
 * delegate, and ShareResultToFB reads the mission name, counts and time cached by the handler.
 */
using Fragment.Mobile.Input;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Social;
using Fragment.RescueMobile.Tracking;
using Fragment.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile
{
	public class LevelEndScreenController : MonoBehaviour
	{	
		/// <summary>
		/// UIsToActivate is hidden in Awake and shown in HandleMissionEnded; UIsToDeactivate is
		/// hidden there.
		/// </summary>
		public GameObject[] UIsToActivate;
		public GameObject[] UIsToDeactivate;

		//finish level state		
		public UILabel mainTitle;
		public UILabel succesTitle;

		public UISprite actorSprite;
		
		public UILabel extinguishedFiresValue;
		public UILabel victimsSavedValue;
		public UILabel obstaclesValue;
		public UILabel firefightersValue;
		public UILabel timeLeftValue;
		public UILabel totalScoreValue;
				
		public GameObject retryButton;

		public GameObject levelClearButton;

		public AudioClip audioClipVictory;

        public UILabel timeLabel;
        public UILabel newRecordLabel;

        public GameObject shareButton;

        /// <summary>
        /// Receives the live tile message plus a flag: false from SetWP8LiveTileTexts, true from
        /// CreateLiveTile. While nothing is subscribed, no message is built.
        /// </summary>
        public static System.Action<string, bool> firesAndVictimsAmountChanged;

        public static bool containsLiveTile = true;
        
		/// <summary>
		/// False from Awake until HandleMissionEnded runs; it gates the Escape shortcut in Update.
		/// </summary>
		bool _missionCompleted;
		/// <summary>
		/// These four are cached for ShareResultToFB. _missionName is set only on success, and
		/// _timeThatTook only on a successful non-random mission with a description.
		/// </summary>
		int _savedVictims;
		int _extinguishedFires;
		string _missionName;
		TimeSpan _timeThatTook;
	
		protected virtual void Awake() 
		{
			Init();
			
			if ( UIsToActivate != null ){
				foreach ( GameObject go  in UIsToActivate ){ 
					go.SetActive(false);
				}
			}
			
			// game not completed!
			_missionCompleted = false;
		}

		void Init()
		{
		}
	
		protected virtual void Start() 
		{
			RegisterEventHandlers();
		}
	
		protected virtual void OnEnable() 
		{
			RegisterEventHandlers();		
		}
	
		protected virtual void OnDisable() 
		{       
			UnregisterEventHandlers();
		}
	
		protected virtual void OnDestroy() 
		{
			UnregisterEventHandlers();
		}

        void Update()
        {
            // Escape returns to level selection only after the mission has ended.
            if (_missionCompleted && Input.GetKeyUp(KeyCode.Escape))
            {
                Application.LoadLevel(SceneConfig.GetSceneName(SceneConfig.Scene.LevelSelection));
            }
        }

		void RegisterEventHandlers()
		{
			// Removing first means Start and OnEnable can both run without leaving two
			// subscriptions, so the handler fires once per MissionEnded.
			UnregisterEventHandlers();
	
			MissionStatusManager.MissionEnded += HandleMissionEnded;
		}
	
		void UnregisterEventHandlers()
		{
		
			MissionStatusManager.MissionEnded -= HandleMissionEnded;
		}
		
		public void HandleRetryButtonPressed()
		{
			// For example, with 3 stored random completions in trial mode, a random retry opens
			// the marketplace (only if that delegate is set) instead of reloading the scene.
			if(LevelStartArguments.Instance.startLevelAsRandom && PlayerPrefs.GetInt("completedRandomMissions", 0) > 2 && MenuRotator.CheckTrialMode())
            {
                if (MenuRotator.GoToMarkeplace != null)
					MenuRotator.GoToMarkeplace(false);
            }
			else
			{
				// Otherwise the current scene is reloaded by its build index.
				int thisLevelIndex = Application.loadedLevel;
				Application.LoadLevel(thisLevelIndex);
            }
	    }
		
		void HandleMissionEnded ()
		{					
			// The analytics event is sent before any labels or PlayerPrefs change.
			SendFlurryEvent();
			
			GameObject mainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
				
			if ( mainCameraObject != null )
			{
				// Stops drag panning on the MainCamera-tagged object, if it has that component.
				CameraDragPan cameraDragPan = mainCameraObject.GetComponent<CameraDragPan>();
				
				if ( cameraDragPan != null ){
					cameraDragPan.enabled = false;
		    	}
			}
			
			
			_missionCompleted = true;

			foreach ( GameObject go2  in UIsToActivate ){
				go2.SetActive(true);
			}
			foreach ( GameObject go  in UIsToDeactivate ){
				go.SetActive(false);
			}

			// This one result picks the success or failure path for score, labels, records and
			// sound below.
			bool missionCompletedWithSuccess =  MonoSingleton<MissionStatusManager>.Instance.LevelPassed();

			if (!missionCompletedWithSuccess)
			{
				// A failed mission recolors the title red with a white-to-dark-red gradient.
				mainTitle.color = new Color(0.898f, 0.255f, 0.149f, 1.0f);
				mainTitle.gradientTop = Color.white;
				mainTitle.gradientBottom = new Color(0.5098039f, 0.02352941f, 0.07843137f, 1.0f);
			}

            int score = 0;

			// Score has three paths. Challenge missions get ChallengeMissionScore plus the static
			// reward on success. Random missions or a zero static reward get the computed
			// accumulation. Other missions get only the static reward on success. In the first and
			// third paths, CalculateSoftCurrencyAccumulation runs only to fill the stat labels;
			// its result is discarded.
			MissionObjective.MissionDescription missionDescription = MissionObjective.GetMissionInfo(LevelStartArguments.Instance.startMission);

            timeLabel.text = string.Empty;

			if (missionDescription != null && missionDescription.mission == MissionObjective.Missions.Tutorial2)
			{
				// Finishing Tutorial2 resets lastPlayedLevel to 0.
				PlayerPrefs.SetInt("lastPlayedLevel", 0);
			}
			
			if(missionDescription != null && missionDescription.isChallengeMission)
			{
                int staticReward = missionCompletedWithSuccess ? missionDescription.staticReward : 0;
				CalculateSoftCurrencyAccumulation();
                score = MonoSingleton<MissionStatusManager>.Instance.ChallengeMissionScore + staticReward;
			    // The pass time defaults to -1 when none is stored. A stored value means an
			    // earlier success, so a replay earns nothing. It is written further down, so this
			    // check sees the state before this run.
			    if (PlayerPrefs.GetInt("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passTime", -1) >= 0)
		        {
		            score = 0;
				}
			}		
			else if (LevelStartArguments.Instance.startLevelAsRandom || (missionDescription != null && missionDescription.staticReward == 0))
			{
				score = CalculateSoftCurrencyAccumulation();
				
				// The extra title line shows only when the mission has failure text.
				if(missionDescription != null && missionDescription.missionFailure != string.Empty)
				{
					succesTitle.gameObject.SetActive (true);
				}
				else
				{
					succesTitle.gameObject.SetActive (false);
				}
			}
			else if(missionDescription != null)
			{
				CalculateSoftCurrencyAccumulation();
				score = missionCompletedWithSuccess ? missionDescription.staticReward : 0;
			    if (PlayerPrefs.GetInt("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passTime", -1) >= 0)
			    {
			        score = 0;
                    
                }
				succesTitle.gameObject.SetActive (true);
            }
			
			if(missionDescription != null && !LevelStartArguments.Instance.startLevelAsRandom)
			{
				actorSprite.spriteName = MissionObjective.GetCharacterPortrait(missionDescription.endScreenActor, MissionObjective.PortraitType.TroopCard);
			}
			
			actorSprite.gameObject.SetActive(!LevelStartArguments.Instance.startLevelAsRandom);
			
			totalScoreValue.text = score.ToString();
			
			// The score is always applied, including when it is 0.
			CurrencyUtility.AdjustSoftCurrencyAmount (score);

			// Random wins add one and failed random runs subtract one. The counter is written back
			// only for random missions and is read by HandleRetryButtonPressed.
			int currentlyPlayedRandomMissions = PlayerPrefs.GetInt("completedRandomMissions", 0);

			if(missionCompletedWithSuccess)
			{
                if (missionDescription != null)
                {
					if(missionDescription.mission == MissionObjective.Missions.Tutorial1 || missionDescription.mission == MissionObjective.Missions.Tutorial2)
					{
						shareButton.gameObject.SetActive(false);	
					}
					else
					{
						shareButton.gameObject.SetActive(true);
					}
                }
				else
				{
					shareButton.gameObject.SetActive(true);
				}

				if(!LevelStartArguments.Instance.startLevelAsRandom && missionDescription != null)
				{
					_missionName = missionDescription.missionTitle;
					
					PlayerPrefs.SetInt("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passed", 1);

					// The first-pass date is stored once, as an OLE Automation date string, and
					// never overwritten.
					if (PlayerPrefs.GetString("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passedDate", string.Empty) == string.Empty)
						PlayerPrefs.SetString("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passedDate", System.DateTime.Now.ToOADate().ToString());

				    // missionDescription.missionTime is in minutes, so the manager's value,
				    // truncated to whole seconds, is subtracted from it in seconds. For example, 5
				    // minutes and 72.8 gives 300 − 72 = 228.
				    var newPassTime = missionDescription.missionTime*60 - (int) MonoSingleton<MissionStatusManager>.Instance.missionTime;
				    var currentPassTime = PlayerPrefs.GetInt("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passTime", -1);
                    var timeText = string.Empty;
				    // A record is saved when none exists or the new time is strictly faster. A
				    // first pass therefore also counts, though tutorials never show the label.
				    if (currentPassTime == -1 || newPassTime < currentPassTime)
				    {
				        PlayerPrefs.SetInt("Level_" + LevelStartArguments.Instance.startMission.ToString() + "_passTime",
				                           newPassTime);
				        newRecordLabel.gameObject.SetActive(false);
						
						
						if (missionDescription.mission == MissionObjective.Missions.Tutorial1 || missionDescription.mission == MissionObjective.Missions.Tutorial2)
						{
							 newRecordLabel.gameObject.SetActive(false);
			    		}
						else
						{
							 newRecordLabel.gameObject.SetActive(true);
			    		}
                    }

                    else
                    {
                        newRecordLabel.gameObject.SetActive(false);
                    }
				    // 228 seconds becomes 3 minutes 48 seconds in the localized text. A mission
				    // with no time limit (0) leaves the label blank.
				    var timeWeTook = new TimeSpan(0, 0, newPassTime);
                    _timeThatTook = timeWeTook;
                    timeText += string.Format(Language.Get("END_SCREEN_MISSION_COMPLETED_TIME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), timeWeTook.Minutes, timeWeTook.Seconds);
                    if (missionDescription.missionTime == 0)
                    {
                        timeLabel.text = string.Empty;
                    }
                    else
                        timeLabel.text = timeText;

					mainTitle.text = Language.Get("END_SCREEN_MISSION_SUCCESS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					
					succesTitle.text = missionDescription.missionSuccessText;
				}
				else
				{
                    newRecordLabel.gameObject.SetActive(false);
					mainTitle.text = Language.Get("END_SCREEN_MISSION_SUCCESS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
						
					currentlyPlayedRandomMissions++;
					
					// Random missions use the localized location as their name for sharing.
					_missionName = LevelStartArguments.Instance.localizedLevelLocation;
				}
			}
			else
			{
                shareButton.gameObject.SetActive(false);
				newRecordLabel.gameObject.SetActive(false);
				
				// The failure reason goes into timeLabel; FailType None reuses the time-out text.
				switch(MonoSingleton<MissionStatusManager>.Instance.FailType)
				{
					case MissionStatusManager.MissionFailType.TimeOut : timeLabel.SetLocalizedText(LocalizationSheets.Sheet.Missions, "MISSION_FAILED_TIME_OUT"); break;
					case MissionStatusManager.MissionFailType.VictimBurned : timeLabel.SetLocalizedText(LocalizationSheets.Sheet.Missions, "MISSION_FAILED_VICTIM_CAUGHT_FIRE"); break;
					case MissionStatusManager.MissionFailType.Explosion : timeLabel.SetLocalizedText(LocalizationSheets.Sheet.Missions, "MISSION_FAILED_EXPLOSION"); break;
					case MissionStatusManager.MissionFailType.FirefightersInjured : timeLabel.SetLocalizedText(LocalizationSheets.Sheet.Missions, "MISSION_FAILED_ALL_INJURED"); break;
					case MissionStatusManager.MissionFailType.None : timeLabel.SetLocalizedText(LocalizationSheets.Sheet.Missions, "MISSION_FAILED_TIME_OUT"); break;
				}
				
				mainTitle.text = Language.Get("END_SCREEN_MISSION_FAILED", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
				
				if(!LevelStartArguments.Instance.startLevelAsRandom && missionDescription != null)
				{
					succesTitle.text = missionDescription.missionFailure;
				}
				else
				{
					succesTitle.text = string.Empty;
					// A failure counts back one random mission, including when there is no mission
					// description.
					currentlyPlayedRandomMissions--;
				}	
			}
			
			if(LevelStartArguments.Instance.startLevelAsRandom)
			{
				PlayerPrefs.SetInt("completedRandomMissions", currentlyPlayedRandomMissions);
			}
		    
			// Unlike CalculateSoftCurrencyAccumulation, this counts every non-burning flammable
			// object, including those marked dontCountInScore.
			int notBurningFires = 0;
			for(int i = 0; i < MonoSingleton<FireManager>.Instance.flammableObjects.Count; i++)
			{	
				if(!MonoSingleton<FireManager>.Instance.flammableObjects[i].IsBurning)
				{
					notBurningFires++;
				}
			}

			// Each injured firefighter subtracts one, clamped at 0. For example, 3 treated and 5
			// injured gives 0.
			int treatedVictimsCount = MonoSingleton<MissionStatusManager>.Instance.NumberOfTreatedVictims - MonoSingleton<MissionStatusManager>.Instance.NumberOfInjuredFirefighters();

	    	if ( treatedVictimsCount < 0 )
			{
				treatedVictimsCount = 0;
			}
			
			// Running totals grow on every mission end, win or lose, and feed the live tile text.
			int tutorialFiresCount = PlayerPrefs.GetInt ("TotalFiresAmount", 0);
			int tutorialVictimsCount = PlayerPrefs.GetInt ("TotalVictimsAmount", 0);
			
			tutorialFiresCount+= notBurningFires;
			tutorialVictimsCount+= treatedVictimsCount;
			
			PlayerPrefs.SetInt ("TotalFiresAmount", tutorialFiresCount);
			PlayerPrefs.SetInt ("TotalVictimsAmount", tutorialVictimsCount);
			
			SetWP8LiveTileTexts();
			
			levelClearButton.SetActive(true);
			retryButton.SetActive(true);

			PlayLevelEndSound(missionCompletedWithSuccess);

			GameObject startLevelArgumentsObject = LevelStartArguments.Instance.gameObject;
			
			if ( startLevelArgumentsObject != null ){
				LevelStartArguments levelStartArguments = startLevelArgumentsObject.GetComponent<LevelStartArguments>();

				// lastPassedLevel only ever rises, and only on a non-random success.
				if ( !levelStartArguments.startLevelAsRandom && missionCompletedWithSuccess && PlayerPrefs.GetInt("lastPassedLevel", 0) < (int)levelStartArguments.startMission )
				{
					PlayerPrefs.SetInt("lastPassedLevel", (int)levelStartArguments.startMission);
				}
			}
			
			// A single Save at the end persists every PlayerPrefs write made above.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Builds the live tile text from the saved running totals, so it must run after they are
		/// updated.
		/// </summary>
		public static void SetWP8LiveTileTexts() {

			if (firesAndVictimsAmountChanged != null)
			{
				string message = string.Format(Language.Get("LIVE_TILE_TEXT", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), PlayerPrefs.GetInt ("TotalFiresAmount", 0), PlayerPrefs.GetInt ("TotalVictimsAmount", 0));

				firesAndVictimsAmountChanged(message, false);
			}

		}
		
		void SendFlurryEvent()
		{
			// Without a LevelStartArguments instance, no event is sent.
			LevelStartArguments levelArgs = LevelStartArguments.Instance;
			if (levelArgs == null)
			{
				return;
			}
		    
			if (MonoSingleton<MissionStatusManager>.Instance.LevelPassed())
			{
				SendLevelWonEvent(levelArgs);
			}
			else
			{
				SendLevelLostEvent(levelArgs);	
			}		
		}

		void SendLevelLostEvent(LevelStartArguments levelArgs)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			if (LevelStartArguments.Instance.startLevelAsRandom)
			{
				parameters.Add("Difficulty", LevelStartArguments.Instance.DifficultyCategory);
			}
			// The reason comes from GetFailReasonString.
			parameters.Add("Reason", GetFailReasonString(MonoSingleton<MissionStatusManager>.Instance.FailType));
			FlurryTracker.LogEvent(String.Format("Mission_Lose_{0}", levelArgs.FlurryEventKey), parameters);
		}

		static string GetFailReasonString(MissionStatusManager.MissionFailType failType)
		{
			// VictimBurned and Explosion share one label; None and any other value fall through to
			// "Other".
			switch (failType)
			{
				case MissionStatusManager.MissionFailType.VictimBurned:
				case MissionStatusManager.MissionFailType.Explosion:
					return "Scripted event";
				case MissionStatusManager.MissionFailType.FirefightersInjured:
					return "Firefighters injured";
				case MissionStatusManager.MissionFailType.TimeOut:
					return "Out of time";
				default:
					return "Other";
			}
		}

		static void SendLevelWonEvent(LevelStartArguments levelArgs)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			if (LevelStartArguments.Instance.startLevelAsRandom)
			{
				parameters.Add("Difficulty", LevelStartArguments.Instance.DifficultyCategory);
			}
			// The time left is bucketed by GetTimeRemainingString.
			parameters.Add("Time left", GetTimeRemainingString(MonoSingleton<MissionStatusManager>.Instance.missionTime));
			FlurryTracker.LogEvent(String.Format("Mission_Win_{0}", levelArgs.FlurryEventKey), parameters);
		}

		static string GetTimeRemainingString(float missionTime)
		{
			// Buckets the time into a one-minute range: 150 seconds gives 2, so "2-3 min".
			int minutes = Mathf.FloorToInt(missionTime / 60.0f);
			return minutes + "-" + (minutes + 1) + " min";
		}
		
		/// <summary>
		/// Same message as SetWP8LiveTileTexts, but the flag passed to receivers is true.
		/// </summary>
		public void CreateLiveTile ()
		{
			if (firesAndVictimsAmountChanged != null)
			{
				string message = string.Format (Language.Get ("LIVE_TILE_TEXT", LocalizationSheets.GetName (LocalizationSheets.Sheet.Menus)), PlayerPrefs.GetInt ("TotalFiresAmount", 0), PlayerPrefs.GetInt ("TotalVictimsAmount", 0));
				firesAndVictimsAmountChanged(message, true);
			}

		}

		/// <summary>
		/// Fills the stat labels and returns the soft currency earned. Objects marked
		/// dontCountInScore are left out of both the fire count and its total. The sum is (fires
		/// out + victims saved) × scAccumulationScale, plus broken obstacles, remaining
		/// firefighters and the time percentage divided by timeScoreDivider. For example, with
		/// scale 10 and divider 2: 4 fires and 2 victims give 60, 3 obstacles and 2 firefighters
		/// give 5, and 0.5 progress gives 25, for 90 in total.
		/// </summary>
		int CalculateSoftCurrencyAccumulation()
		{
			int softCurrencyAccumulation = 0;
			int notBurningFires = 0;
			int checkedFires = 0;
			
			for(int i = 0; i < MonoSingleton<FireManager>.Instance.flammableObjects.Count; i++)
			{
				if(!MonoSingleton<FireManager>.Instance.flammableObjects[i].IsBurning && !MonoSingleton<FireManager>.Instance.flammableObjects[i].dontCountInScore)
				{
					notBurningFires++;
					checkedFires ++;
				}
				else if(!MonoSingleton<FireManager>.Instance.flammableObjects[i].dontCountInScore)
				{
					checkedFires ++;	
				}
			}
			
			_extinguishedFires = notBurningFires;
			
			SetDividedLabel(extinguishedFiresValue, notBurningFires, checkedFires);
			
			int treatedVictimsCount = MonoSingleton<MissionStatusManager>.Instance.NumberOfTreatedVictims - MonoSingleton<MissionStatusManager>.Instance.NumberOfInjuredFirefighters();
	
	    	if ( treatedVictimsCount < 0 )
			{
				treatedVictimsCount = 0;
			}
				
			_savedVictims = treatedVictimsCount;

	    	// The victim denominator also subtracts injured firefighters, matching the numerator.
	    	SetDividedLabel(victimsSavedValue, treatedVictimsCount, MonoSingleton<MissionStatusManager>.Instance.NumberOfAllVictims - MonoSingleton<MissionStatusManager>.Instance.NumberOfInjuredFirefighters());		
			
			softCurrencyAccumulation += (notBurningFires + treatedVictimsCount) * IxberioStatics.scAccumulationScale;
			
			int brokenObstacles = MonoSingleton<MissionStatusManager>.Instance.NumberOfObstaclesBroken;
			
			SetDividedLabel(obstaclesValue, brokenObstacles, MonoSingleton<MissionStatusManager>.Instance.NumberOfAllObstacles);
			
			softCurrencyAccumulation += brokenObstacles;

			int firefightersRemaining = MonoSingleton<StaffManager>.Instance.AllFirefightersCount() - MonoSingleton<MissionStatusManager>.Instance.NumberOfInjuredFirefighters();
			
			softCurrencyAccumulation += firefightersRemaining;

			SetDividedLabel(firefightersValue, MonoSingleton<StaffManager>.Instance.AllFirefightersCount() - MonoSingleton<MissionStatusManager>.Instance.NumberOfInjuredFirefighters(), MonoSingleton<StaffManager>.Instance.AllFirefightersCount());
			
			int missionTimeProcent = (int)(MonoSingleton<MissionStatusManager>.Instance.GetTimeProgress()*100.0f  / IxberioStatics.timeScoreDivider);
			// With no firefighters left, the time bonus is zeroed and shows as 0.
			if (firefightersRemaining <= 0)
			{
				missionTimeProcent = 0;
			}
			timeLeftValue.text = missionTimeProcent.ToString();
			softCurrencyAccumulation += missionTimeProcent;
			return softCurrencyAccumulation;
		}
		
		void PlayLevelEndSound(bool levelWon)
		{
			// The victory clip plays only on a win, and only if the main camera has an audio
			// source.
			if(Camera.main != null &&  Camera.main.audio != null && levelWon)
			{
				Camera.main.audio.PlayOneShot(audioClipVictory);	
			}
		}
		
		void SetDividedLabel(UILabel target, int amount, int maxAmount)
		{
			// Writes the label as "amount/max", for example "3/5".
			target.text = amount.ToString() + "/" + maxAmount.ToString();
			
			// The label turns red only when amount is below maxAmount; otherwise its color is left
			// unchanged.
			if(amount < maxAmount)
			{
				target.color = Color.red;	
			}
		}

		public void ShareResultToFB()
		{
			string name = string.Empty;
				
			// The share title depends on the game mode, and the caption uses the cached
			// _missionName.
			if(LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Vanilla)
				name = Language.Get("MISSION_SHARE_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
			else
				name = Language.Get("MISSION_SHARE_NAME_DLC", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
			
			string description = string.Empty;
			
			string caption = string.Format(Language.Get("MISSION_SHARE_CAPTION", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)), _missionName);
			
			string link = IxberioStatics.linkToGame;
			
			// Random missions share their fire and victim counts; others share the cached time
			// taken.
			if(LevelStartArguments.Instance.startLevelAsRandom)
			{
				description = string.Format(Language.Get("MISSION_SHARE_RANDOM", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)), _extinguishedFires, _savedVictims);
			}
			else
			{
				description = string.Format(Language.Get("MISSION_SHARE_MISSION", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)), _timeThatTook.Minutes, _timeThatTook.Seconds);;
			}
			
			FBWrapper.ShowShareDialog(link, name, caption, description, null, null);
		}
	}
}

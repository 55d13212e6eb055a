/*
 * Builds, caches and queries localized mission descriptions, and shows or hides the children that
 * carry a GuiHighlightableObject as the component is enabled or disabled. GetMissionInfo picks a
 * case from its switch. The numeric MissionDescription constructor looks up text tokens from the
 * mission's integer value and chains to the string constructor, which colors bracketed words
 * through TranslateTextColors and derives flags. The result is stamped with its enum value and
 * challenge flag, then kept in the static MissionPool for reuse. GetRandomMission writes a
 * difficulty window into LevelStartArguments.Instance and returns an uncached description, and
 * Locked and LevelPassed read PlayerPrefs keys built from enum member names.
 */
using System.Collections.Generic;
using UnityEngine;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.GUI;

/// <summary>
/// The static members serve the mission catalog and need no instance. The instance fields are
/// per-object settings, and the enable hooks act only on this object's direct children.
/// </summary>
public class MissionObjective : MonoBehaviour
{
	/// <summary>
	/// Speaker and end-screen narrator identities. None is the last member, so its integer value is
	/// 4, and GetCharacterPortrait maps it, like any value without its own case, to face 05.
	/// </summary>
	public enum Characters
	{
		Char1,
		Char2,
		Char3,
		Char4,
		None
	}

	/// <summary>
	/// Chooses the suffix GetCharacterPortrait appends: nothing for Icon, _large for Large and
	/// _card for TroopCard.
	/// </summary>
	public enum PortraitType
	{
		Icon,
		Large,
		TroopCard
	}

	/// <summary>
	/// Declaration order matters because GetMissionInfo passes (int)mission to build tokens, so
	/// HouseAndVictim_1 (value 3) reads MISSION_3_NAME. The hand-written line tokens in each case,
	/// such as MISSION_3_LINE_1, match those values today, and GetNewsStickerForMission uses the
	/// same number. PlayerPrefs keys use the member name instead. Reordering members therefore
	/// desyncs text lookups, and renaming them changes saved progress keys.
	/// </summary>
	public enum Missions
	{
		None,
		Tutorial1,
		Tutorial2,
		HouseAndVictim_1,
		ForrestFire_2,
		GasLeak_3,
		TrashFires_4,
		Challenge_car_crash,
		Challenge_furniture_fire,
		Challenge_Plane_Crash,
		ApartmentFire_urban1,
		FoodPoisonings_urban2,
		SatelliteCrash_urban3,
		Photoshoot_urban1,
		Challenge_gas_explosion_urban1,
		Challenge_city_fire_urban2,
		Challenge_plane_explosion_urban3,
		WareHouseFire_Ind1,
		OilRefineryFire_Ind2,
		ShipFire_Ind1,
		TheEndGame_ind3,
		Challenge1Ind,
		Challenge_gas_leak_ind2,
		Challenge_fire_show_ind3,
		Challenge_FireStorm,
		Storm_mission1,
		Storm_mission2,
		Storm_mission3,
		Storm_mission4,
		Storm_mission5,
		Storm_mission6,
		Storm_challenge1,
		Storm_challenge2,
		Storm_challenge3,
		/// <summary>
		/// GetMissionInfo has no case for this member, so it returns null. The Locked setter points
		/// requiredMissionPass here to keep a mission locked.
		/// </summary>
		Last
	}

	/// <summary>
	/// Each value maps to an icon name in GetMissionThemeIcon, and every description carries an
	/// array of them for display.
	/// </summary>
	public enum MissionThemes
	{
		Fire,
		Victim,
		Obstacle
	}

	/// <summary>
	/// Chosen per object through flammableStyle. It starts as None unless set.
	/// </summary>
	public enum FlammableType
	{
		None,
		ExplosiveCrate,
		OilSpill,
		Bomb,
		Nuclear
	}

	/// <summary>
	/// These values are used as plain ints. The region and area numbers form the location token
	/// NAME_REGION_&lt;region&gt;_AREA_&lt;area&gt;, so Urban (1) with area 2 reads
	/// NAME_REGION_1_AREA_2. GetRandomMission also compares its int argument against these values.
	/// </summary>
	public enum Regions
	{
		Countryside,
		Urban,
		Industrial,
		StormyCity
	}

	/// <summary>
	/// Unlike Characters, None comes first here with value 0, and Last closes the list. The
	/// portrait overload for this enum sends both None and Last to face 05.
	/// </summary>
	public enum StormfrontCharacters
	{
		None,
		Char1,
		Char2,
		Char3,
		Char4,
		Last
	}

	/// <summary>
	/// Plain data for one mission. Instances from GetMissionInfo are shared through MissionPool, so
	/// changing a field on one changes it for every later caller asking for that mission.
	/// </summary>
	public class MissionDescription
	{
		/// <summary>
		/// Only GetMissionInfo assigns this. Descriptions built directly, such as the random one,
		/// keep the default None, and LevelPassed reads this field to form its key.
		/// </summary>
		public Missions mission;
		public string missionTitle;
		public string location;
		/// <summary>
		/// Holds the constructor's time argument plus one when that argument is positive. Zero or
		/// negative values are kept as given.
		/// </summary>
		public int missionTime;
		public string missionSuccessText;
		public string missionFailure;
		/// <summary>
		/// Lines in display order. Each text has already been through TranslateTextColors when its
		/// MissionTextLine was built.
		/// </summary>
		public MissionTextLine[] missionPhaseTexts;

		public bool autoHideTexts;

		/// <summary>
		/// Set only when objectiveCount is above 1. This is independent of isChallenge, which
		/// GetMissionInfo derives from the enum member name.
		/// </summary>
		public bool isChallengeMission;

		/// <summary>
		/// Set by GetRandomMission after construction. It makes LevelPassed report false without
		/// reading PlayerPrefs.
		/// </summary>
		public bool isRandom;

		/// <summary>
		/// Set by GetMissionInfo when the member name contains the exact text Challenge. The test
		/// is case-sensitive.
		/// </summary>
		public bool isChallenge;

		public Characters endScreenActor;

		/// <summary>
		/// Raw integers that also form the location token. The region is compared against Regions
		/// values by GetRandomMission's caller-supplied argument.
		/// </summary>
		public int area;
		public int region;

		/// <summary>
		/// The constructor always overwrites this default with its objCount argument.
		/// </summary>
		public int objectiveCount = 1;

		public MissionThemes[] missionThemes;

		public int staticReward;

		/// <summary>
		/// The requirement flags and values in this group are stored exactly as passed. The
		/// constructor does not compare them with the player's upgrades.
		/// </summary>
		public bool isHardRequirement;

		public UpgradeInfo.FireTruckUpgrades requredFireTruckUpgrade;
		public float requiredValue;

		public bool isHardRequirementFireman;

		public UpgradeInfo.FirefighterUpgrades requredFireFighterUpgrade;
		public float requiredValueFirefighter;

		/// <summary>
		/// Mission whose pass key Locked checks. None means there is no gate.
		/// </summary>
		public Missions requiredMissionPass;

		/// <summary>
		/// Resolves the title from MISSION_&lt;n&gt;_NAME, the success text from
		/// MISSION_&lt;n&gt;_PASSED and the failure text from MISSION_&lt;n&gt;_FAILED, then hands
		/// them to the string constructor. GetMissionInfo passes (int)mission, so for ForrestFire_2
		/// the title token is MISSION_4_NAME.
		/// </summary>
		public MissionDescription(int missionNumber, int time, MissionTextLine[] texts, UpgradeInfo.FireTruckUpgrades preReqCategory, bool mustHave, float preReqValue, UpgradeInfo.FirefighterUpgrades preReqCategoryFF, bool mustHaveFF, float preReqValueFF, bool autoHide, int reward, int objCount, MissionThemes[] themes, int regionOfMission, int areaOfMission, Missions unlockingMission, Characters endScreenNarrator) :
			this(GetMissionName(missionNumber), GetMissionLocation(missionNumber), time, texts, preReqCategory, mustHave, preReqValue, preReqCategoryFF, mustHaveFF, preReqValueFF, GetSuccessString(missionNumber), GetFailureString(missionNumber), autoHide, reward, objCount, themes, regionOfMission, areaOfMission, unlockingMission, endScreenNarrator)
		{
		}

		/// <summary>
		/// Copies the arguments into fields and derives the remaining ones. It calls Language.Get
		/// and TranslateTextColors, so the success and failure strings must not be null, since
		/// IndexOf is called on them.
		/// </summary>
		public MissionDescription(string title, string mLoc, int mTime, MissionTextLine[] texts, UpgradeInfo.FireTruckUpgrades preReqCategory, bool mustHave, float preReqValue, UpgradeInfo.FirefighterUpgrades preReqCategoryFF, bool mustHaveFF, float preReqValueFF, string mSuccessText, string mFailureText, bool autoHide, int reward, int objCount, MissionThemes[] themes, int regionOfMission, int areaOfMission, Missions unlockingMission, Characters endScreenNarrator)
		{
			missionTitle = title;

			// The displayed location is built from the region and area numbers on the missions
			// sheet. For example, region 2 with area 1 reads NAME_REGION_2_AREA_1.
			location = Language.Get("NAME_REGION_" + regionOfMission + "_AREA_" + areaOfMission, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
			// A positive time gets one extra unit, so 5 is stored as 6. Both tutorials pass 0,
			// which stays 0.
			if (mTime > 0)
			{
				mTime += 1;
			}
			missionTime = mTime;
			missionPhaseTexts = texts;
			requiredValue = preReqValue;
			requredFireTruckUpgrade = preReqCategory;
			isHardRequirement = mustHave;
			autoHideTexts = autoHide;
			// Success and failure strings are colored here, while phase texts were colored when
			// each MissionTextLine was built. This keeps every string passing through
			// TranslateTextColors exactly once, which matters because a second pass would wrap the
			// inserted tags again.
			missionSuccessText = TranslateTextColors(mSuccessText);
			missionFailure = TranslateTextColors(mFailureText);
			staticReward = reward;
			objectiveCount = objCount;
			missionThemes = themes;
			area = areaOfMission;
			region = regionOfMission;

			isHardRequirementFireman = mustHaveFF;
			requredFireFighterUpgrade = preReqCategoryFF;
			requiredValueFirefighter = preReqValueFF;

			// ApartmentFire_urban1 passes objCount 2 and becomes a challenge mission here even
			// though its name lacks Challenge. Challenge_gas_leak_ind2 passes 1 and does not.
			if (objectiveCount > 1)
			{
				isChallengeMission = true;
			}
			requiredMissionPass = unlockingMission;
			endScreenActor = endScreenNarrator;
		}

		/// <summary>
		/// Reports locked when a prerequisite is set and that prerequisite's pass key is 0 or
		/// absent. Any nonzero stored value unlocks, whereas LevelPassed needs exactly 1.
		/// </summary>
		public bool Locked
		{
			get
			{
				// Concatenating an enum yields its member name, so for GasLeak_3, whose
				// prerequisite is ForrestFire_2, the key is Level_ForrestFire_2_passed.
				// PlayerPrefs is read first even when the prerequisite is None, and the None
				// comparison then forces false.
				return PlayerPrefs.GetInt("Level_" + requiredMissionPass + "_passed", 0) == 0 && requiredMissionPass != Missions.None;
			}
			// Writing true points the prerequisite at Last, so the mission stays locked while
			// Level_Last_passed is 0 or absent. Writing false sets None, which unlocks it
			// regardless of stored values. Either way the previous prerequisite is lost for this
			// shared instance.
			set
			{
				if (value)
				{
					requiredMissionPass = Missions.Last;
				}
				else
				{
					requiredMissionPass = Missions.None;
				}
			}
		}

		/// <summary>
		/// True only when this description's own mission key stores exactly 1. It is always false
		/// for random missions.
		/// </summary>
		public bool LevelPassed
		{
			get
			{
				// Random descriptions keep mission at None. Without this return they would read
				// the key Level_None_passed.
				if (isRandom)
					return false;

				return PlayerPrefs.GetInt("Level_" + mission + "_passed", 0) == 1;
			}
		}
	}

	/// <summary>
	/// One dialogue line and its speaker. The None default is replaced by the constructor's actor
	/// argument.
	/// </summary>
	public class MissionTextLine
	{
		public string line;
		public Characters character = Characters.None;

		public MissionTextLine(Characters actor, string text)
		{
			character = actor;
			// The text must not be null. The string.Empty entries used as blank lines contain no
			// bracket and pass through unchanged.
			line = TranslateTextColors(text);
		}
	}

	/// <summary>
	/// The public instance fields below are serialized by Unity, so each placed object can carry
	/// its own values.
	/// </summary>
	public MissionController.GenericPhases relatedPhase;
	public bool zoomWhenInCorrectPhase;

	public float fireHealth;
	public bool failIfIgnited;
	public bool showAlways = true;

	public bool dontShowUpOnRandom;

	public bool victimStandingUp;

	public Transform objectParentAfterInit;

	public float moveToNextPhaseDelay = -1f;

	/// <summary>
	/// Initialized inline so that a component added from code starts with an empty list rather than
	/// null.
	/// </summary>
	public List<Missions> relatedMission = new List<Missions>();

	public List<Fragment.RescueMobile.Dependency> relatedDependencies;

	public FlammableType flammableStyle;

	public float ignitableLimit = 200f;
	public float ingitableMass = 300f;

	/// <summary>
	/// Shared cache filled by GetMissionInfo and keyed by mission. An entry holds strings localized
	/// when it was first built, so later calls return that same object and text even if the
	/// language changes afterwards. None and Last end up stored as null.
	/// </summary>
	public static Dictionary<Missions, MissionDescription> MissionPool = new Dictionary<Missions, MissionDescription>();

	/// <summary>
	/// Builds a name from the character_face prefix, a two-digit face number and a type suffix.
	/// Char3 with Large gives character_face03_large, Char1 with Icon gives character_face01, and
	/// None gives character_face05.
	/// </summary>
	public static string GetCharacterPortrait(Characters character, PortraitType type)
	{
		string pattern = "character_face";

		// The default branch covers None and any cast integer that has no member.
		switch (character)
		{
			case Characters.Char1:
				pattern += "01";
				break;
			case Characters.Char2:
				pattern += "02";
				break;
			case Characters.Char3:
				pattern += "03";
				break;
			case Characters.Char4:
				pattern += "04";
				break;
			default:
				pattern += "05";
				break;
		}

		// Icon appends nothing. A type value outside the three members also appends nothing,
		// matching Icon.
		switch (type)
		{
			case PortraitType.Icon:
				break;
			case PortraitType.Large:
				pattern += "_large";
				break;
			case PortraitType.TroopCard:
				pattern += "_card";
				break;
		}

		return pattern;
	}

	/// <summary>
	/// Uses the same scheme with the storm_character_face prefix. Matching is by member, so
	/// StormfrontCharacters.Char2 with TroopCard gives storm_character_face02_card even though its
	/// integer value is 2 rather than 1. None and Last both fall to 05.
	/// </summary>
	public static string GetCharacterPortrait(StormfrontCharacters character, PortraitType type)
	{
		string pattern = "storm_character_face";

		switch (character)
		{
			case StormfrontCharacters.Char1:
				pattern += "01";
				break;
			case StormfrontCharacters.Char2:
				pattern += "02";
				break;
			case StormfrontCharacters.Char3:
				pattern += "03";
				break;
			case StormfrontCharacters.Char4:
				pattern += "04";
				break;
			default:
				pattern += "05";
				break;
		}

		switch (type)
		{
			case PortraitType.Icon:
				break;
			case PortraitType.Large:
				pattern += "_large";
				break;
			case PortraitType.TroopCard:
				pattern += "_card";
				break;
		}

		return pattern;
	}

	/// <summary>
	/// Returns the icon name for a theme, or an empty string for an integer outside the three
	/// members, so callers receive empty rather than null.
	/// </summary>
	public static string GetMissionThemeIcon(MissionThemes theme)
	{
		string pattern = string.Empty;
		switch (theme)
		{
			case MissionThemes.Fire:
				pattern = "missiontype_fire";
				break;
			case MissionThemes.Victim:
				pattern = "missiontype_rescue";
				break;
			case MissionThemes.Obstacle:
				pattern = "missiontype_obstacle";
				break;
		}

		return pattern;
	}

	/// <summary>
	/// Activates each direct child whose GuiHighlightableObject has a guiObject assigned.
	/// Grandchildren are not visited. Children without that component, or with a null guiObject,
	/// keep their current active state.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GuiHighlightableObject goLink = transform.GetChild(i).GetComponent<GuiHighlightableObject>();
			if (null != goLink && null != goLink.guiObject)
			{
				goLink.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Applies the same child test as OnEnable but deactivates, so those children follow this
	/// component's enabled state in both directions.
	/// </summary>
	void OnDisable()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GuiHighlightableObject goLink = transform.GetChild(i).GetComponent<GuiHighlightableObject>();
			if (null != goLink && null != goLink.guiObject)
			{
				goLink.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Writes the difficulty window into LevelStartArguments.Instance first, then returns a new
	/// description. That description is never stored in MissionPool, so each call yields a separate
	/// object and overwrites the previous window.
	/// </summary>
	public static MissionDescription GetRandomMission(int region)
	{
		// The saved count of completed random missions is clamped to between 0 and
		// IxberioStatics.maxRandomMissionsSuccesCount, so progress below stays within 0 to 1.
		int number = PlayerPrefs.GetInt("completedRandomMissions", 0);
		if(number > IxberioStatics.maxRandomMissionsSuccesCount)
		{
			number = IxberioStatics.maxRandomMissionsSuccesCount;
		}
		else if(number < 0)
		{
			number = 0;
		}

		// For example, 5 completions out of a maximum of 10 give a progress of 0.5.
		float progress = (float)number / (float)IxberioStatics.maxRandomMissionsSuccesCount;
		// The minimum difficulty follows a quadratic bezier curve over the share of completed random missions,
		// so that after many successes the lowest difficulties are no longer generated.
		float first = 0;
		float second = 0.3f;
		float last = 1;
		// With control points 0, 0.3 and 1, this reduces to 0.6·p·(1−p) + p². So p = 0 gives 0, p
		// = 0.5 gives 0.15 + 0.25 = 0.4, and p = 1 gives 1. The slope is 0.6 + 0.8·p, which keeps
		// it rising across the whole range.
		float minDiff = (1 - progress) * (1 - progress) * first + 2 * (1 - progress) * progress * second + progress * progress * last;
		// The window has width IxberioStatics.randomMissionRange and is shifted down to end at 1
		// when it would reach or pass 1. With a range of 0.2, p = 0.5 gives 0.4 to 0.6, and p = 1
		// gives 0.8 to 1 instead of 1 to 1.2.
		if(minDiff + IxberioStatics.randomMissionRange < 1)
		{
			LevelStartArguments.Instance.randomMinLimit = minDiff;
			LevelStartArguments.Instance.randomMaxLimit = minDiff + IxberioStatics.randomMissionRange;
		}
		else
		{
			LevelStartArguments.Instance.randomMinLimit = 1 - IxberioStatics.randomMissionRange;
			LevelStartArguments.Instance.randomMaxLimit = 1;
		}

		string missionText = string.Empty;
		// The shown figure is minDiff times 100, not the possibly shifted randomMinLimit, so p =
		// 0.5 shows 40.0. ToString uses the current culture, so the decimal separator can differ
		// between devices.
		string minDiffString = (minDiff * 100).ToString("0.0");
		// The label follows progress, not minDiff: below 0.33 is easy, below 0.66 is medium, and
		// anything else is hard. Each localized format receives the percentage string as argument
		// 0.
		if(progress < 0.33f)
		{
			missionText += string.Format(Language.Get("MISSION_RANDOM_DIFFICULTY_EASY", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), minDiffString);
		}
		else if(progress < 0.66f)
		{
			missionText += string.Format(Language.Get("MISSION_RANDOM_DIFFICULTY_MEDIUM", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), minDiffString);
		}
		else
		{
			missionText += string.Format(Language.Get("MISSION_RANDOM_DIFFICULTY_HARD", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), minDiffString);
		}

		// The value chosen here becomes the description's requiredMissionPass and so decides
		// Locked. Countryside needs nothing, Urban needs TrashFires_4 passed, and every other
		// region number, Industrial and StormyCity included, needs Photoshoot_urban1.
		MissionObjective.Missions rdBackground = MissionObjective.Missions.None;
		if (region == (int)MissionObjective.Regions.Countryside)
		{
		}
		else if (region == (int)MissionObjective.Regions.Urban)
		{
			rdBackground = MissionObjective.Missions.TrashFires_4;
		}
		else
		{
			rdBackground = MissionObjective.Missions.Photoshoot_urban1;
		}

		// In Stormfront mode the prerequisite is reset after the region choice, so random missions
		// there start unlocked.
		if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront)
		{
			rdBackground = MissionObjective.Missions.None;
		}

		// Random missions get no upgrade requirements, no reward, one objective, all three themes,
		// blank success and failure text and a single empty dialogue line. The time is
		// defaultMissionTime divided by 60 and truncated, so 450 would give 7, stored as 8. The
		// integer Random.Range excludes its upper bound, so the area is 0, 1 or 2.
		MissionDescription randomMission = new MissionDescription(
			Language.Get("MISSION_RANDOM", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)),
			missionText,
			(int)(IxberioStatics.defaultMissionTime / 60f),
			new MissionTextLine[] { new MissionTextLine(MissionObjective.Characters.None, string.Empty) },
			UpgradeInfo.FireTruckUpgrades.None,
			false,
			0,
			UpgradeInfo.FirefighterUpgrades.None,
			false,
			0,
			string.Empty,
			string.Empty,
			true,
			0,
			1,
			new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire, MissionObjective.MissionThemes.Obstacle, MissionObjective.MissionThemes.Victim },
			region,
			UnityEngine.Random.Range(0, 3),
			rdBackground,
				MissionObjective.Characters.None);

		// Set after construction because the constructor has no parameter for it. LevelPassed
		// relies on it to skip the PlayerPrefs read.
		randomMission.isRandom = true;

		return randomMission;
	}

	private static string[] GetMissionTexts(int mission, int number)
	{
		string base_token = "MISSION_" + mission + "_LINE_";

		string sheet = LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions);

		string[] result = new string[number];

		for (int i = 0; i < number; ++i)
		{
			result[i] = Language.Get(base_token + (i + 1), sheet);
		}

		return result;
	}

	/// <summary>
	/// Looks up MISSION_&lt;n&gt;_NAME on the missions sheet from an integer mission value, so 25
	/// reads MISSION_25_NAME.
	/// </summary>
	public static string GetMissionName(int mission)
	{
		string base_token = "MISSION_" + mission + "_NAME";
		return Language.Get(base_token, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
	}

	private static string GetMissionLocation(int mission)
	{
		string base_token = "MISSION_" + mission + "_LOCATION";
		return Language.Get(base_token, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
	}

	/// <summary>
	/// Returns the raw success text for MISSION_&lt;n&gt;_PASSED. Coloring happens later in the
	/// string constructor, not here.
	/// </summary>
	private static string GetSuccessString(int mission)
	{
		string base_token = "MISSION_" + mission + "_PASSED";
		return Language.Get(base_token, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
	}

	private static string GetFailureString(int mission)
	{
		string base_token = "MISSION_" + mission + "_FAILED";
		return Language.Get(base_token, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
	}

	/// <summary>
	/// Turns each [word] into [E7FF1A]word[-]. Trace for Save [the cat] now: the [ at 5 and the ]
	/// at 13 give the word the cat. The nine characters from position 5 are removed and the tagged
	/// form is inserted at 5. The search then jumps to the closing tag's ] at 22, so the inserted
	/// tags are not rescanned, giving Save [E7FF1A]the cat[-] now.
	/// </summary>
	public static string TranslateTextColors(string text)
	{
		int currPos = -1;
		int loopCount = 0; //Used to bypass an infinite loop.
		// The loop ends when no [ remains after currPos. A null text throws on this first IndexOf
		// call.
		while (text.IndexOf("[", currPos + 1) >= 0)
		{
			loopCount++;
			currPos = text.IndexOf("[", currPos + 1);
			int currEndPos = text.IndexOf("]", currPos + 1);
			// An unmatched [ stops processing, leaving the rest of the text as is. Past 1000
			// bracket pairs the remainder is also left unchanged.
			if (currEndPos < 0 || loopCount > 1000)
				break;

			// Empty brackets give an empty word, so [] becomes [E7FF1A][-].
			string color = text.Substring(currPos + 1, currEndPos - currPos - 1);

			text = text.Remove(currPos, currEndPos - currPos + 1);

			text = text.Insert(currPos, "[E7FF1A]" + color + "[-]");

			if (currPos + 1 >= text.Length)
			{
				break;
			}

			// Moves to the [-] just inserted and then two characters on to its ], so the next
			// search starts after the closing tag. Text that already holds these tags would have
			// them wrapped again, so each string must come through here only once.
			currPos = text.IndexOf("[-]", currPos + 1);
			currPos += 2;
			if (currPos >= text.Length)
			{
				break;
			}
		}

		return text;
	}

	/// <summary>
	/// Returns the cached description when present. Otherwise it builds one from the switch, stamps
	/// the enum value and challenge flag, caches it and returns it. None and Last have no builder,
	/// so they return null and that null is cached as well.
	/// </summary>
	public static MissionDescription GetMissionInfo(Missions mission)
	{
		MissionDescription missionInfo = null;

		// This check runs before building so that the Add at the end never meets an existing key,
		// which would throw.
		if (MissionPool.ContainsKey(mission))
		{
			return MissionPool[mission];
		}

		switch (mission)
		{
			case Missions.None:
				break;
			// Both tutorials use time 0, which the constructor keeps at 0, and pass
			// (int)Missions.None, which is 0, as the area. Tutorial1 has no prerequisite, so it
			// starts unlocked.
			case Missions.Tutorial1:
				missionInfo = new MissionDescription(
								(int)mission,
								0,
								new MissionTextLine[]
								{
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_8", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_9", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_10", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_1_LINE_11", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
								},
								UpgradeInfo.FireTruckUpgrades.None,
								false,
								0f,
								UpgradeInfo.FirefighterUpgrades.None,
								false,
								0f,
								false,
								0,
								1,
								new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire },
								(int)MissionObjective.Regions.Urban,
								(int)MissionObjective.Missions.None,
								MissionObjective.Missions.None,
				MissionObjective.Characters.None);
				break;
			// Gated on Tutorial1's pass key. It is the only tutorial with a requirement:
			// firefighter Strength 5.4, flagged as hard.
			case Missions.Tutorial2:
				missionInfo = new MissionDescription(
					(int)mission,
					0,
					new MissionTextLine[] { 
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_2_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_2_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_2_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_2_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
									new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_2_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
								 },
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Strength,
					true,
					5.4f,
					false,
					0,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Obstacle,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Urban,
					(int)MissionObjective.Missions.None,
					MissionObjective.Missions.Tutorial1,
				MissionObjective.Characters.None);
				break;

			#region Countryside 01 - 10
			// Start of the countryside chain with no prerequisite, so it is unlocked from the
			// start. Its line tokens use 3, the integer value of this member, matching the name
			// token built from (int)mission. A time of 5 is stored as 6.
			case Missions.HouseAndVictim_1:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_3_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_3_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_3_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_3_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_3_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					false,
					16f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Obstacle,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Countryside,
					0,
					MissionObjective.Missions.None,
				MissionObjective.Characters.Char3);
				break;

			// Unlocks once HouseAndVictim_1 is passed and in turn gates GasLeak_3. Its fifth line
			// has no speaker.
			case Missions.ForrestFire_2:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] { 
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_4_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_4_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_4_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_4_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_4_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_4_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_4_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire },
					(int)MissionObjective.Regions.Countryside,
					0,
					MissionObjective.Missions.HouseAndVictim_1,
				MissionObjective.Characters.Char2);
				break;

			// Gated by ForrestFire_2. Its Suit value of 385 is stored with the hard flag off, and
			// a time of 7 is stored as 8.
			case Missions.GasLeak_3:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_5_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_5_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_5_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_5_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_5_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_5_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Suit,
					false,
					385f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Countryside,
					1,
					MissionObjective.Missions.ForrestFire_2,
				MissionObjective.Characters.Char1);
				break;

			// Gated by GasLeak_3. It gates both ApartmentFire_urban1, which opens the Urban chain,
			// and Challenge_furniture_fire, and it is also the prerequisite given to Urban random
			// missions.
			case Missions.TrashFires_4:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_6_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_6_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_6_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_6_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_6_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_6_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_6_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_6_LINE_8", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_6_LINE_9", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_6_LINE_10", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_6_LINE_11", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_6_LINE_12", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.WaterTankSize,
					false,
					1200f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire },
					(int)MissionObjective.Regions.Countryside,
					1,
					MissionObjective.Missions.GasLeak_3,
				MissionObjective.Characters.Char3);
				break;

			#endregion

			#region Challenges C1
			// Last step of the countryside challenge chain, which runs Challenge_furniture_fire,
			// then Challenge_Plane_Crash, then this one. With objCount 2 and Challenge in its
			// name, both isChallengeMission and isChallenge end up true, and a time of 8 is stored
			// as 9.
			case Missions.Challenge_car_crash:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_7_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_7_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_7_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_7_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_7_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.WaterPower,
					true,
					25f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					20,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Countryside,
					2,
				MissionObjective.Missions.Challenge_Plane_Crash,
				MissionObjective.Characters.None);
				break;

			// First countryside challenge, gated by TrashFires_4. Its Suit requirement of 400 is
			// flagged as hard.
			case Missions.Challenge_furniture_fire:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_8_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_8_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_8_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Suit,
					true,
					400f,
					true,
					20,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
				MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Countryside,
					2,
					MissionObjective.Missions.TrashFires_4,
			MissionObjective.Characters.None);
				break;

			// Gated by Challenge_furniture_fire and gating Challenge_car_crash, so the unlock
			// order differs from the enum order.
			case Missions.Challenge_Plane_Crash:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_9_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_9_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Strength,
					true,
					7f,
					true,
					15,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Countryside,
					0,
					MissionObjective.Missions.Challenge_furniture_fire,
				MissionObjective.Characters.None);
				break;
			#endregion

		#region UrbanArea C2
			// Start of the Urban chain, gated by TrashFires_4. objCount 2 sets isChallengeMission,
			// while the name leaves isChallenge false.
			case Missions.ApartmentFire_urban1:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_10_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_10_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_10_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_10_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					false,
					19f,
					UpgradeInfo.FirefighterUpgrades.Strength,
					false,
					6f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim,
				MissionObjective.MissionThemes.Obstacle	},
					(int)MissionObjective.Regions.Urban,
					0,
					MissionObjective.Missions.TrashFires_4,
				MissionObjective.Characters.Char2);
				break;

			// The string.Empty entry inserts a speaker-less blank line after token 5. From there
			// on, array positions run one ahead of token numbers: eight entries for seven tokens.
			case Missions.FoodPoisonings_urban2:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_11_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1,  Language.Get("MISSION_11_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_11_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2,Language.Get("MISSION_11_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_11_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.None, string.Empty),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_11_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_11_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.PortableExtinguishant,
					false,
					120f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Urban,
					1,
					MissionObjective.Missions.ApartmentFire_urban1,
				MissionObjective.Characters.Char1);
				break;

			// Gated by FoodPoisonings_urban2 and gating Photoshoot_urban1.
			case Missions.SatelliteCrash_urban3:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_12_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_12_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_12_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_12_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_12_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_12_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_12_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					false,
					26f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Urban,
					2,
					MissionObjective.Missions.FoodPoisonings_urban2,
				MissionObjective.Characters.Char3);
				break;

			// Gated by SatelliteCrash_urban3. It gates Challenge_city_fire_urban2 and
			// WareHouseFire_Ind1, and it is the prerequisite for random missions in any region
			// other than Countryside and Urban.
			case Missions.Photoshoot_urban1:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_13_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_13_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_13_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_13_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_13_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_13_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_13_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_13_LINE_8", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_13_LINE_9", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_13_LINE_10", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.EnginePower,
					false,
					586f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire },
				(int)MissionObjective.Regions.Urban,
				0,
					MissionObjective.Missions.SatelliteCrash_urban3,
				MissionObjective.Characters.Char2);
				break;

			// The Urban challenge chain runs this one, then Challenge_plane_explosion_urban3, then
			// Challenge_gas_explosion_urban1. Its tokens use 15, its integer value.
			case Missions.Challenge_city_fire_urban2:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_15_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_15_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_15_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Suit,
					true,
					450f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire },
				(int)MissionObjective.Regions.Urban,
				1,

					MissionObjective.Missions.Photoshoot_urban1,
				MissionObjective.Characters.None);
				break;

			// Gated by Challenge_city_fire_urban2, with a WaterPower requirement of 36 flagged as
			// hard. A time of 5 is stored as 6.
			case Missions.Challenge_plane_explosion_urban3:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_16_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_16_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_16_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.WaterPower,
					true,
					36f,
					UpgradeInfo.FirefighterUpgrades.None,
					true,
					0f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire },
				(int)MissionObjective.Regions.Urban,
				2,
				MissionObjective.Missions.Challenge_city_fire_urban2,
				MissionObjective.Characters.None);
				break;

			// The order of cases in the switch does not affect lookups. This entry's tokens follow
			// its integer value of 14 even though it comes last in its chain.
			case Missions.Challenge_gas_explosion_urban1:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_14_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_14_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_14_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_14_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					0f,
					UpgradeInfo.FirefighterUpgrades.Suit,
					true,
					525f,
					true,
					30,
					2,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire },
				(int)MissionObjective.Regions.Urban,
				0,

				MissionObjective.Missions.Challenge_plane_explosion_urban3,
				MissionObjective.Characters.None);
				break;
			#endregion

			#region IndustrialArea C3
			// Start of the Industrial chain, gated by Photoshoot_urban1 and continued by
			// OilRefineryFire_Ind2, ShipFire_Ind1 and TheEndGame_ind3. Unlike the Urban story
			// missions, objCount is 1 here, so isChallengeMission stays false.
			case Missions.WareHouseFire_Ind1:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_17_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_17_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_17_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_17_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_17_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.EnginePower,
					false,
					680f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
				(int)MissionObjective.Regions.Industrial,
				0,

				MissionObjective.Missions.Photoshoot_urban1,
				MissionObjective.Characters.Char3);
				break;

			// Another blank entry sits between tokens 2 and 3, so the array holds five lines for
			// four tokens. Gated by WareHouseFire_Ind1.
			case Missions.OilRefineryFire_Ind2:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_18_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_18_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.None, string.Empty),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_18_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_18_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.WaterTankSize,
					false,
					2260f,
					UpgradeInfo.FirefighterUpgrades.Strength,
					false,
					7.45f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Industrial,
					1,

				MissionObjective.Missions.WareHouseFire_Ind1,
				MissionObjective.Characters.Char1);
				break;

			// Gated by OilRefineryFire_Ind2 and gating TheEndGame_ind3. A time of 7 is stored as
			// 8.
			case Missions.ShipFire_Ind1:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_19_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_19_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_19_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_19_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_19_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_19_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_19_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					false,
					31f,
					UpgradeInfo.FirefighterUpgrades.Strength,
					false,
					7.45f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire },
				(int)MissionObjective.Regions.Industrial,
					0,

				MissionObjective.Missions.OilRefineryFire_Ind2,
				MissionObjective.Characters.Char3);
				break;

			// Gated by ShipFire_Ind1. It gates Challenge1Ind, which opens the Industrial challenge
			// chain.
			case Missions.TheEndGame_ind3:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_20_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_20_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_20_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_20_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_20_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.WaterPower,
					false,
					48f,
					UpgradeInfo.FirefighterUpgrades.Suit,
					false,
					525f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Industrial,
					2,
					MissionObjective.Missions.ShipFire_Ind1,
				MissionObjective.Characters.Char2);
				break;

			// objCount 3 sets isChallengeMission and the name sets isChallenge. Gated by
			// TheEndGame_ind3, with a hose length of 32 flagged as hard.
			case Missions.Challenge1Ind:
				missionInfo = new MissionDescription(
					(int)mission,
					7,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_21_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_21_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char2, Language.Get("MISSION_21_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_21_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)))
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					true,
					32f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					10,
					3,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
				(int)MissionObjective.Regions.Industrial,
					0,

				MissionObjective.Missions.TheEndGame_ind3,
				MissionObjective.Characters.None);
				break;

			// A challenge by name only: objCount 1 leaves isChallengeMission false, while the name
			// sets isChallenge. Gated by Challenge1Ind.
			case Missions.Challenge_gas_leak_ind2:
				missionInfo = new MissionDescription(
					(int)mission,
					5,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_22_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.EnginePower,
					true,
					770f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Industrial,
					1,

				MissionObjective.Missions.Challenge1Ind,
				MissionObjective.Characters.None);
				break;

			// Gated by Challenge_gas_leak_ind2. It has a hard WaterTankSize requirement of 2800
			// and gates Challenge_FireStorm.
			case Missions.Challenge_fire_show_ind3:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_23_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char1, Language.Get("MISSION_23_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_23_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.WaterTankSize,
					true,
					2800f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
				(int)MissionObjective.Regions.Industrial,
					2,

				MissionObjective.Missions.Challenge_gas_leak_ind2,
				MissionObjective.Characters.None);
				break;

			// Passes Regions.Urban with area 0, so its location token is NAME_REGION_1_AREA_0. Its
			// reward of 300 is ten times the 30 most entries use, and a time of 9 is stored as 10.
			case Missions.Challenge_FireStorm:
				missionInfo = new MissionDescription(
					(int)mission,
					9,
					new MissionTextLine[] {
								new MissionTextLine(MissionObjective.Characters.Char3, Language.Get("MISSION_24_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
							},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					true,
					37f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					300,
					1,
					new MissionObjective.MissionThemes[] {  MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.Urban,
					0,

				MissionObjective.Missions.Challenge_fire_show_ind3,
				MissionObjective.Characters.None);
				break;

			// Start of the Stormfront chain with no prerequisite. Every storm entry uses speaker
			// None for all lines. Both Storm_mission2 and Storm_mission3 require this one, so the
			// chain branches here.
			case Missions.Storm_mission1:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_8", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_9", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_25_LINE_10", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					(int)MissionObjective.Missions.None,
					MissionObjective.Missions.None,
				MissionObjective.Characters.None);
				break;
			// Gated by Storm_mission1. Its area is (int)Missions.None, which is 0.
			case Missions.Storm_mission2:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_26_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					(int)MissionObjective.Missions.None,
					MissionObjective.Missions.Storm_mission1,
				MissionObjective.Characters.None);
				break;
			// Also gated by Storm_mission1, with area 1. It gates Storm_mission4.
			case Missions.Storm_mission3:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_27_LINE_8", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					1,
					MissionObjective.Missions.Storm_mission1,
				MissionObjective.Characters.None);
				break;
			// The only storm entry with a hard requirement: hose length 38. It is gated by
			// Storm_mission3 and gates both Storm_mission5 and Storm_challenge1.
			case Missions.Storm_mission4:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_28_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_28_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_28_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_28_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_28_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.FireHoseLenght,
					true,
					38f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					1,
					MissionObjective.Missions.Storm_mission3,
				MissionObjective.Characters.None);
				break;
			// Gated by Storm_mission4 and gating Storm_mission6.
			case Missions.Storm_mission5:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_29_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_29_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_29_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_29_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					2,
					MissionObjective.Missions.Storm_mission4,
				MissionObjective.Characters.None);
				break;
			// Gated by Storm_mission5. No case in this switch names it as a prerequisite. A time
			// of 10 is stored as 11.
			case Missions.Storm_mission6:
				missionInfo = new MissionDescription(
					(int)mission,
					10,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_30_LINE_7", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					2,
					MissionObjective.Missions.Storm_mission5,
				MissionObjective.Characters.None);
				break;
			// The lowercase c in the member name fails the case-sensitive Challenge test, and
			// objCount is 1. As a result, neither isChallenge nor isChallengeMission is set for
			// any of the three storm challenges. Gated by Storm_mission4.
			case Missions.Storm_challenge1:
				missionInfo = new MissionDescription(
					(int)mission,
					8,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_31_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_31_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					(int)MissionObjective.Missions.None,
					MissionObjective.Missions.Storm_mission4,
				MissionObjective.Characters.None);
				break;
			// Gated by Storm_challenge1 and gating Storm_challenge3.
			case Missions.Storm_challenge2:
				missionInfo = new MissionDescription(
					(int)mission,
					6,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_32_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_32_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_32_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_32_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					1,
					MissionObjective.Missions.Storm_challenge1,
				MissionObjective.Characters.None);
				break;
			// Gated by Storm_challenge2. A time of 10 is stored as 11.
			case Missions.Storm_challenge3:
				missionInfo = new MissionDescription(
					(int)mission,
					10,
					new MissionTextLine[]
					{
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_2", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_3", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_4", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_5", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
						new MissionTextLine(MissionObjective.Characters.None, Language.Get("MISSION_33_LINE_6", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions))),
					},
					UpgradeInfo.FireTruckUpgrades.None,
					false,
					2950f,
					UpgradeInfo.FirefighterUpgrades.None,
					false,
					0f,
					true,
					30,
					1,
					new MissionObjective.MissionThemes[] { MissionObjective.MissionThemes.Fire,
															MissionObjective.MissionThemes.Victim },
					(int)MissionObjective.Regions.StormyCity,
					2,
					MissionObjective.Missions.Storm_challenge2,
				MissionObjective.Characters.None);
				break;
			#endregion
		}

		if (missionInfo != null)
		{
			// The constructors take no enum parameter, so the value is stamped here. LevelPassed
			// builds its PlayerPrefs key from it.
			missionInfo.mission = mission;
			// ToString returns the member name, and Contains compares ordinally and
			// case-sensitively: Challenge1Ind matches, Storm_challenge1 does not.
			if (mission.ToString().Contains("Challenge"))
			{
				missionInfo.isChallenge = true;
			}
		}

		// This runs for null as well, so None and Last are stored as null and later calls return
		// null from the cache branch.
		MissionPool.Add(mission, missionInfo);

		return missionInfo;
	}

	/// <summary>
	/// Uses the integer value, so Storm_mission1 reads NEWS_ROTATOR_MISSION_25.
	/// </summary>
	public static string GetNewsStickerForMission(Missions mission)
	{
		return Language.Get("NEWS_ROTATOR_MISSION_" + (int)mission, LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
	}

	/// <summary>
	/// Returns an empty array rather than null for every mission except the first three storm
	/// missions. Those keep their listed order, so Storm_mission2 gives Crane, WaterCarrier,
	/// Ambulance.
	/// </summary>
	public static SupportVehicleDialog.SpecialVehicleType[] AllowedSpecialVehiclesForMission(Missions mission)
	{
		SupportVehicleDialog.SpecialVehicleType[] temp = new SupportVehicleDialog.SpecialVehicleType[0];

		switch (mission)
		{
			case Missions.Storm_mission1:
				temp = new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Ambulance, SupportVehicleDialog.SpecialVehicleType.WaterCarrier };
				break;
			case Missions.Storm_mission2:
				temp = new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Crane, SupportVehicleDialog.SpecialVehicleType.WaterCarrier, SupportVehicleDialog.SpecialVehicleType.Ambulance };
				break;
			case Missions.Storm_mission3:
				temp = new SupportVehicleDialog.SpecialVehicleType[] { SupportVehicleDialog.SpecialVehicleType.Ladder, SupportVehicleDialog.SpecialVehicleType.Ambulance };
				break;
			// These cases leave the empty array set before the switch in place.
			case Missions.Storm_mission4:
				break;
			case Missions.Storm_mission5:
				break;
			case Missions.Storm_mission6:
				break;
			case Missions.Storm_challenge1:
				break;
			case Missions.Storm_challenge2:
				break;
			case Missions.Storm_challenge3:
				break;
			case Missions.Last:
				break;
		}

		return temp;
	}
}

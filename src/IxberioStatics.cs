/// <summary>
/// The game's tuning constants and save keys. The code does not show their values; each is a
/// plain value that fits its name and the comments of its callers (the names keep their old
/// spelling).
/// </summary>
public static class IxberioStatics
{
    /// <summary>
    /// One fire truck's bought upgrades, each a fraction: 0.25 means +25%.
    /// </summary>
    public class FireTruckUpgradeData
    {
        public float enginePowerIncrease;
        public float tankCapacityIncrease;
        public float tankPowerIncrease;
        public float fireHoseLenghtIncrease;
    }

    #region Save keys and links

    /// <summary>
    /// Prefs key prefix of a truck's saved stats; the truck id follows it.
    /// </summary>
    public const string ffTruckData = "ffTruckData";

    /// <summary>
    /// The link shared on social posts; a placeholder, as the store link is not in the code.
    /// </summary>
    public const string linkToGame = "https://example.com/";

    #endregion

    #region Menu and progress

    /// <summary>
    /// Build index of the first mission scene (region 0, area 0); the missions follow it at
    /// region * 3 + area. 3 puts the fourth region at 12 to 14, the scenes from which the support
    /// vehicle panel is shown.
    /// </summary>
    public const int LevelOffset = 3;

    /// <summary>
    /// Coins for one paint or decal.
    /// </summary>
    public const int costPerCustomization = 50;

    /// <summary>
    /// Coins given for rating the app.
    /// </summary>
    public const int rateThisAppPrize = 100;

    /// <summary>
    /// Coins per fire put out and per victim treated at the end of a mission.
    /// </summary>
    public const int scAccumulationScale = 10;

    /// <summary>
    /// Fires and victims together needed for the top rank.
    /// </summary>
    public const int maxRankVictimsFires = 2000;

    /// <summary>
    /// Number of ranks; maxRankVictimsFires / maxAmountOfRanks (100) is the count per rank.
    /// </summary>
    public const int maxAmountOfRanks = 20;

    /// <summary>
    /// Won random missions after which random missions reach their hardest window.
    /// </summary>
    public const int maxRandomMissionsSuccesCount = 20;

    /// <summary>
    /// Base coin price of one upgrade step; the price doubles towards the maximum level.
    /// </summary>
    public const int scCostPerUpgrade = 100;

    /// <summary>
    /// The share of mission time left (in percent) is divided by this for the time bonus coins.
    /// </summary>
    public const float timeScoreDivider = 2f;

    /// <summary>
    /// Seconds in the main menu before the helper shows.
    /// </summary>
    public const float mainMenuHelperDelay = 10f;

    /// <summary>
    /// Degrees of menu rotation per menu panel: the menu has three faces, a third of a turn apart.
    /// </summary>
    public const float menuAngle = 120f;

    /// <summary>
    /// Degrees a drag must turn the menu past a panel to snap on to the next one (a third of
    /// menuAngle, so a drag either way snaps after the same turn).
    /// </summary>
    public const float menuTurnThreshold = 40f;

    #endregion

    #region Missions

    /// <summary>
    /// Mission time in seconds when a mission gives none.
    /// </summary>
    public const float defaultMissionTime = 600f;

    /// <summary>
    /// Seconds before a finished mission phase moves on by itself.
    /// </summary>
    public const float missionAutoForwardTime = 8f;

    /// <summary>
    /// Width of a random mission's difficulty window (0..1).
    /// </summary>
    public const float randomMissionRange = 0.3f;

    #endregion

    #region Movement

    /// <summary>
    /// Seconds a unit takes to reach full speed or to stop.
    /// </summary>
    public const float maxAccelerationTime = 1f;

    /// <summary>
    /// Degrees a truck's body tilts when it speeds up or brakes.
    /// </summary>
    public const float maxTiltOnChnageOfSpeed = 3f;

    #endregion

    #region Firefighters

    /// <summary>
    /// A firefighter's base speed (units per second), raised by the strength upgrade. Tutorial2
    /// asks for 5.4: the menu tutorial's free strength upgrade (5.5) opens it, an unupgraded crew
    /// (5) does not.
    /// </summary>
    public const float firefighterStrenghtStart = 5f;

    /// <summary>
    /// Seconds a firefighter's task takes at base strength (breaking a door: 6).
    /// </summary>
    public const float firefighterTaskGeneralDelay = 6f;

    /// <summary>
    /// Heat a firefighter bears before being hurt, raised by the suit upgrade.
    /// </summary>
    public const float firefighterBurnLimitStart = 100f;

    /// <summary>
    /// Extinguishant of a portable extinguisher, raised by its upgrade.
    /// </summary>
    public const float firefighterPortableExtinguishantAmount = 500f;

    /// <summary>
    /// Radius of the collider put on a firefighter who became a victim.
    /// </summary>
    public const float firefighterVictimColliderRadius = 1f;

    /// <summary>
    /// Health (0..1) at or below which a firefighter passes out.
    /// </summary>
    public const float PassOutHealthLimit = 0.2f;

    #endregion

    #region Upgrades

    /// <summary>
    /// The largest truck upgrade, as a fraction; it also caps a firefighter's heat.
    /// </summary>
    public const float maxTruckUpgradeIncrease = 0.5f;

    /// <summary>
    /// The highest level of each upgrade, as a fraction: five steps of increasePrecentage.
    /// </summary>
    public const float maxTruckUpgradePrecentageIncrease = 0.5f;

    /// <summary>
    /// What one bought upgrade step adds.
    /// </summary>
    public const float increasePrecentage = 0.1f;

    #endregion

    #region Actions and effects

    /// <summary>
    /// Reach of the actions done at a fire truck or hydrant.
    /// </summary>
    public const float fireTruckActionRadius = 5f;

    /// <summary>
    /// Radius of the area where victims are rescued.
    /// </summary>
    public const float rescueVictimAreaRadius = 5f;

    /// <summary>
    /// Flying speed of the fire helicopter.
    /// </summary>
    public const float copterSpeed = 10f;

    /// <summary>
    /// Fire health the helicopter's drop takes away, shared among the fires below it.
    /// </summary>
    public const float copterExtinguisAmount = 1000f;

    /// <summary>
    /// Radius of the helicopter's drop.
    /// </summary>
    public const float copterExtinguishRange = 10f;

    /// <summary>
    /// Share of its mass a fire grows per second.
    /// </summary>
    public const float fireHealthRegenSpeedUp = 0.1f;

    /// <summary>
    /// Temperature a flammable loses per second while no fire touches it.
    /// </summary>
    public const float flammableCooldownRate = 5f;

    /// <summary>
    /// Seconds a power-up's text stays up.
    /// </summary>
    public const float powerUpTextTimeout = 3f;

    #endregion
}

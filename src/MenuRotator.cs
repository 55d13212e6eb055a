/*
 * Runs a rotating 3D main menu: the yaw of rotatingObject picks the lobby, mission map, vehicle
 * bay or options view, and deep sub-menus cover upgrades, the shop, customizing and biographies.
 * Every rotation request goes through RotateTo. It tweens the object, works out CurrentView from
 * the target angle and refreshes what is visible; drag gestures spin the object freely and snap to
 * a view on release. The mission list is rebuilt from MissionObjective descriptions into pooled
 * buttons. Picking one fills the info panel, and its upgrade requirements decide whether Play
 * loads a scene or jumps to an upgrade or shop view. Progress, rank, data migration, game mode and
 * trial state live in PlayerPrefs, and the live instance is exposed through a static field.
 */
using System;
using System.Collections.Generic;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.IAP;
using Fragment.RescueMobile.Localization;
using static Fragment.RescueMobile.PowerUp;
using Fragment.RescueMobile.Social;
using Fragment.RescueMobile.Tracking;
using Fragment.Utility.TransformExtensions;
using Holoville.HOTween;
using UnityEngine;
using Assets.Plugins.FingerGestures.Scripts;
using Assets.Plugins.FingerGestures.Scripts.Base;
using Fragment.Utility;
using Missions = MissionObjective.Missions;
using FireTruckUpgrades = Fragment.RescueMobile.GUI.UpgradeInfo.FireTruckUpgrades;
using FirefighterUpgrades = Fragment.RescueMobile.GUI.UpgradeInfo.FirefighterUpgrades;


/// <summary>
/// Awake publishes the component as the static instance and OnDestroy clears it, so the static
/// helpers (SetTrialMode, ScaleChanged, CheckTrialMode, GetCurrentGameMode) act on a menu only
/// while one exists.
/// </summary>
public class MenuRotator : MonoBehaviour
{
    /// <summary>
    /// Stored as an int under the SelectedGameMode key, so member order fixes the saved values:
    /// Vanilla is 0 and Stormfront is 1.
    /// </summary>
    public enum GameMode
    {
        Vanilla,
        Stormfront
    }
    /// <summary>
    /// Set once a level load starts; PlaySelectedMission checks it, so a second Play path reached
    /// in the same press does not start another load.
    /// </summary>
    private bool isLoadingLevel;
    /// <summary>
    /// Region index of the listed missions, not a scene index: it is passed as the scene argument
    /// to LoadMissionButtons and MissionClicked, and SetGameMode forces it to 3 for Stormfront and
    /// away from 3 for Vanilla.
    /// </summary>
    private int selectedLevel;
    public GameObject rotatingObject;
    public MenuView[] menuViews;
    public MenuView[] subMenus;
    public GameObject newsRotator;
    public GameObject backButton;
    public GameObject forwardButton;
    public GameObject deepMenuParent;
    public MissionInfo missionInfo;
    public Transform fireEngine;
    public Transform fireFighter;
    public UIGrid missionButtonGrid;
    public GameObject missionButtonPrefab;
    public UIScrollView missionScrollView;
    public GameObject regionSelectParent;
    public UILabel softCurrentAmountLabel;
    public List<GameObject> objectsToLaunchAtLoad;
    /// <summary>
    /// Sum of the yaw applied during the current drag; on release its sign picks the snap
    /// direction, and it is then zeroed.
    /// </summary>
    private float previousDelta;
    public GameObject menusParent;
    public GameObject missionInfoParent;
    /// <summary>
    /// True when the selected mission's requirements pass SetMissionRequirements or the mission is
    /// random; PlaySelectedMission loads directly only when it is true and otherwise routes the
    /// player to upgrades.
    /// </summary>
    private bool currentlySelectgedLevelRequirementsOk;
    public UILabel leftButtonLabel;
    public UILabel rightButtonLabel;
    public GameObject mapMenuTutorialParent;
    public UILabel mapMenuTutorialLabel;
    /// <summary>
    /// Compared in Awake with the stored serializedDataVersion; any difference runs the migration
    /// and then stores this value, so raising it runs the migration once per install.
    /// </summary>
    private const int serializedDataVersion = 4;
    /// <summary>
    /// Static flag set when Play sends the player into an upgrade or shop view because of a
    /// requirement. While it is set, back navigation returns to the mission map and refreshes the
    /// requirements instead of just re-rotating; JumpToMapMenu clears it.
    /// </summary>
    public static bool wentStraightToUpgrades;
    /// <summary>
    /// Mission shown in the info panel; written by MissionClicked, QuickPlayPressed and
    /// PlayRandomMission, and read by the Play and requirement code.
    /// </summary>
    private MissionObjective.MissionDescription currentMissionInfo;
    public GameObject confirmPrefab;
    /// <summary>
    /// Shared LevelStartArguments object carrying the start mission, the random flag and the
    /// first-run flag into the loaded level.
    /// </summary>
    private LevelStartArguments arguments;
    /// <summary>
    /// True from the start of a RotateTo tween until TweenCompleted. RotateTo, drags and the GoTo
    /// methods ignore requests while it is set; KillCameraTween clears it.
    /// </summary>
    private bool rotating;
    public ButtonMessage passLevelBtn;
    public UILabel menuTitleLabel;
    public UILabel menuTitleLabel2;
    public GameObject deepMenuBackButton;
    public GameObject deepMenuGridParent;
    public UISprite missionTypeIcon;
    public static Action MainWindowStateChanged;
    private static bool _windowsDisabled;
    public GameObjectPool upgradeIconPool;
    public GameObjectPool themeIconPool;
    [SerializeField]
    private GameObjectPool _missionButtonPool;
    [HideInInspector]
    public static MenuRotator instance;
    public UIPanel mainMenuHelper;
    /// <summary>
    /// Counts down in Update; at zero the main menu helper fades in, unless a rotation to a
    /// non-zero yaw cancels it first. Awake replaces the initial delay with
    /// IxberioStatics.mainMenuHelperDelay.
    /// </summary>
    private bool runMenuHelperDelay = true;
    private float menuHelperDelayRemaining = 5.0f;
    public UISprite rankSprite;
    public GameObject rankParent;
    public GameObject rankPromotionParent;
    public GameObject rankNormalParent;
    public GameObject smallRankParent;
    public UISprite largeRank;
    public UILabel rankTitle;
    public UILabel rankPoints;
    public UILabel rankPointsToNext;
    /// <summary>
    /// Set by LoadMissionButtons when the listed region has an unlocked non-tutorial mission, and
    /// also for the tutorial-only list and in Stormfront; automatic selection of a mission runs
    /// only when it is true.
    /// </summary>
    private bool someRegionAreaUnlocked = false;
    private static bool isTrialMode;
    public static Action<bool> GoToMarkeplace;
    public static Action<string> ShareResults;
    public UILabel trialModeLabel;
    public GameObject lfetRightButtonParent;
    /// <summary>
    /// Panel width at which the rotation was last re-applied; PanelUpdated compares against it.
    /// </summary>
    private float previousWidth;
    /// <summary>
    /// Last requested target yaw. It is static, so it survives a reload of the menu scene, and
    /// Start, OnApplicationFocus and PanelUpdated re-apply it.
    /// </summary>
    public static float previousYRotation = 0;
    private const string CurrencyKey = "CURRENCY_DISPLAY";
    public GameObject[] regionLockSprites;
    public CameraMover cameraMover;
    /// <summary>
    /// Rank index computed by InitializeRank; RankClicked writes it to previousRank so a promotion
    /// is announced once.
    /// </summary>
    private int currentRank;
    /// <summary>
    /// Index into missionInfoButtons of the mission to select automatically, or -1 when no unlocked
    /// button was found.
    /// </summary>
    private int indexOfFirstOpenMission;
    public AudioBase rankUpSound;
    /// <summary>
    /// The setter raises MainWindowStateChanged on every assignment, even when the value does not
    /// change.
    /// </summary>
    public static bool WindowsDisabled
    {
        get
        {
            return _windowsDisabled;
        }
        set
        {
            _windowsDisabled = value;
            if (MainWindowStateChanged != null)
            {
                MainWindowStateChanged();
            }
        }
    }
    #region ENUMS
    /// <summary>
    /// Main, Mission and Upgrades keep the rotating views visible; Options and the deep states make
    /// SetViewVisibilities hide them and show the deep menu parent instead.
    /// </summary>
    public enum ViewStates
    {
        Main,
        Mission,
        Upgrades,
        Options,
        UpgradesDeepUpgrade,
        UpgradesDeepPurchase,
        DeepCustomizeView,
        DeepBiographiesView
    }
    #endregion
    #region FIELDS
    [HideInInspector]
    public static bool INMenus = true;
    /// <summary>
    /// Transform spun by horizontal drags when a drag starts on a vehicle in the shop or customize
    /// view; null means drags rotate the menu itself.
    /// </summary>
    private Transform _rotateTarget;
    private ViewStates _currentView;
    #endregion
    #region PROPERTIES
    public ViewStates CurrentView
    {
        get
        {
            return this._currentView;
        }
        private set
        {
            this._currentView = value;
        }
    }
    /// <summary>
    /// Creates the pool on first use when none was assigned in the inspector, puts it on the GUI
    /// layer under this object, and fills in the button prefab if it is missing, so callers can
    /// take instances straight from it.
    /// </summary>
    private GameObjectPool ButtonPool
    {
        get
        {
            if (this._missionButtonPool == null)
            {
                this._missionButtonPool = new GameObject("ButtonPool").AddComponent<GameObjectPool>();
                this._missionButtonPool.gameObject.layer = LayerTools.ToInt(Layer.GUI);
                //Add the pool to the scene
                this._missionButtonPool.transform.Reparent(transform);
            }
            if (this._missionButtonPool.prefab == null)
            {
                this._missionButtonPool.prefab = missionButtonPrefab;
            }
            return this._missionButtonPool;
        }
    }
    #endregion
    #region UNITY_METHODS
    /// <summary>
    /// On regaining focus, re-applies the last requested yaw so the menu settles on a view if a
    /// tween was cut short.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            RotateTo(MenuRotator.previousYRotation);
        }
    }

    private void Awake()
    {
        MenuRotator.INMenus = true;
        // The width is cached before subscribing, so PanelUpdated reacts only to real width
        // changes.
        this.previousWidth = this.GetComponent<UIPanel>().width;
        this.GetComponent<UIPanel>().onGeometryUpdated += this.PanelUpdated;
        this.menuHelperDelayRemaining = IxberioStatics.mainMenuHelperDelay;
        // A fresh install reads the version as 0. In that case neither migration step below
        // applies and only the current version is written.
        if (PlayerPrefs.GetInt("serializedDataVersion", 0) != MenuRotator.serializedDataVersion)
        {
            Debug.LogError("Serialized data version is incorrect, do merge");
            if (PlayerPrefs.GetInt("serializedDataVersion", 0) == 2)
            {
                // Data from version 2: every stored per-mission pass time is deleted.
                int missions = (int)Missions.Last;
                for (int i = 0; i < missions; i++)
                {
                    PlayerPrefs.DeleteKey("Level_" + ((Missions)i) + "_passTime");
                }
            }
            // Versions 1 to 3 kept dates as DateTime strings. They are re-saved as the OADate day
            // count (whole days plus a fractional day) written as a string, the same format
            // item_ButtonClicked now writes. A value that fails to parse is left as it was.
            if (PlayerPrefs.GetInt("serializedDataVersion", 0) != 0 && PlayerPrefs.GetInt("serializedDataVersion", 0) < 4)
            {
                //Changing how the level pass date and firstrun date is saved, time to convert to double from string
                Debug.LogError("MenuRotater::Awake - do level pass date merge");
                string firstRun = PlayerPrefs.GetString("firstRunDate", string.Empty);
                if (firstRun != string.Empty)
                {
                    try
                    {
                        DateTime firstRunTime = DateTime.Parse(firstRun);
                        PlayerPrefs.SetString("firstRunDate", firstRunTime.ToOADate().ToString());
                    }
                    //If it does not parse, no time was saved it seems, then the daily mission anniversary thing wont work out for people who doesnt have the saved date
                    catch (Exception)
                    {
                    }
                }
                //Migrate level pass dates
                for (int i = 0; i < (int)Missions.Last; i++)
                {
                    string passDate = PlayerPrefs.GetString("Level_" + ((Missions)i) + "_passedDate", DateTime.Now.ToString());
                    if (passDate != string.Empty)
                    {
                        try
                        {
                            DateTime levelPassDateTime = DateTime.Parse(passDate);
                            PlayerPrefs.SetString("Level_" + ((Missions)i) + "_passedDate", levelPassDateTime.ToOADate().ToString());
                        }
                        //If it does not parse, no time was saved it seems, then the daily mission anniversary thing wont work out for people who doesnt have the saved date
                        catch (Exception)
                        {
                        }
                    }
                }
            }



            // Saved at once so the migration does not run again on the next launch.
            PlayerPrefs.SetInt("serializedDataVersion", MenuRotator.serializedDataVersion);
            PlayerPrefs.Save();
            softCurrentAmountLabel.text = CurrencyUtility.GetSoftCurrencyValue().ToString();
        }
        // Removed again in OnDestroy.
        LanguageChanger.languageChanged += LanguageChanged;

        this.arguments = LevelStartArguments.Instance;

        // Set in Awake rather than Start, so other objects can reach the menu from their own
        // Start.
        instance = this;
        this.GetUpgradeInfoView().InitTruckInfos();
        // Re-applies the static trial flag, which SetTrialMode may have set before this instance
        // existed, and builds the first mission list.
        this.TrialModeChanged(isTrialMode);
        // Tracking counts as enabled when the key is absent.
        int value = PlayerPrefs.GetInt("enableTracking", 1);
        FlurryTracker.TrackingEnabled = (value == 1);
        this.KillCameraTween();
        // The purchase dialog starts closed; OpenInAppDialog enables the same three parts.
        this.iApDialog.enabled = false;
        this.iApDialog.myPanel.enabled = false;
        this.iApDialog.iapParent.SetActive(false);

        //Set to regular gravity, just to be sure...
        UnityEngine.Physics.gravity = new Vector3(0f, -9.8f, 0f);
    }

    /// <summary>
    /// Called when the billing library finishes initialising. Every outcome re-runs
    /// SetGameMode(false), which replaces the unchecked mode chosen in Start with one that checks
    /// the purchase.
    /// </summary>
    void Unibiller_onBillerReady(UnibillState state)
    {
        if (state == UnibillState.CRITICAL_ERROR)
        {
            Debug.LogError("MenuRotator::Unibiller_onBillerReady - critical error");
            SetGameMode(false);
            return;
        }
        if (!Unibiller.Initialised)
        {
            SetGameMode(false);
        }
        else
        {
            SetGameMode(false);
        }
    }

    /// <summary>
    /// In debug builds and the editor, the answer comes from the debugUpgPurchased PlayerPrefs
    /// flag. Otherwise it is true only when the billing library is initialised and reports at least
    /// one purchase of the item, so an uninitialised library reads as not purchased.
    /// </summary>
    public bool IsUpg1Purchased()
    {
        if (Debug.isDebugBuild || Application.isEditor)
        {
            return (PlayerPrefs.GetInt("debugUpgPurchased", 0) == 1);
        }

        Debug.LogError("MenuRotator::IsUpg1Purchased - Unibiller.Initialised: " + Unibiller.Initialised);
        if (Unibiller.Initialised)
        {
            return Unibiller.GetPurchaseCount("com.cyderix.upg1") > 0;
        }
        return false;
    }


    /// <summary>
    /// Runs on each panel geometry update. When the width has changed while a rotating view is
    /// shown, the tween is killed and the stored yaw re-applied, so the views line up with the new
    /// width. In deep views previousWidth is not updated, so a later update in a rotating view
    /// still sees the difference.
    /// </summary>
    private void PanelUpdated()
    {
        if (this.previousWidth != this.GetComponent<UIPanel>().width)
        {
            if (this.CurrentView == ViewStates.Main || this.CurrentView == ViewStates.Mission)
            {
                this.previousWidth = this.GetComponent<UIPanel>().width;
                this.KillCameraTween();
                this.RotateTo(MenuRotator.previousYRotation);
            }
        }
    }
    /// <summary>
    /// Detaches the static and billing events and clears instance, so static helpers stop reaching
    /// this destroyed menu.
    /// </summary>
    private void OnDestroy()
    {
        LanguageChanger.languageChanged -= LanguageChanged;
        Unibiller.onBillerReady -= Unibiller_onBillerReady;
        this.UnregisterEventHandlers();
        instance = null;
    }

    /// <summary>
    /// Mission buttons in display order for the current region; rebuilt by LoadMissionButtons and
    /// indexed by indexOfFirstOpenMission.
    /// </summary>
    List<MissionInfo> missionInfoButtons = new List<MissionInfo>();

    private void Start()
    {
        this.recommendationIconsTutorialObject.SetActive(false);
        MenuRotator.wentStraightToUpgrades = false;
        this.mapMenuTutorialParent.SetActive(false);
        HOTween.Init();
        this.menusParent.SetActive(true);

        // All rotating views are enabled so RotateTo can let each view's SetMeActive decide from
        // the angle.
        for (int i = 0; i < this.menuViews.Length; ++i)
        {
            this.menuViews[i].gameObject.SetActive(true);
        }

        // The helper countdown in Update uses scaled deltaTime, so a time scale left at zero would
        // stop it.
        Time.timeScale = 1.0f;

        this.RegisterEventHandlers();
        // Region shown first; defaults to region 1 when nothing was played.
        this.selectedLevel = PlayerPrefs.GetInt("lastPlayedLevel", 1);
        softCurrentAmountLabel.text = CurrencyUtility.GetSoftCurrencyValue().ToString();

        this.SpawnCurrentVehicle();
        
        // Subscribed before Initialise is called, so a ready notification raised during
        // initialisation is received.
        Unibiller.onBillerReady += Unibiller_onBillerReady;
        // The stored mode is read first so SetGameMode treats it as the old mode, and logs a
        // change only when the purchase check alters it.
        _currentGameMode = GetSelectedGameMode();
        if (Unibiller.Initialised)
        {
            SetGameMode(false);
        }
        else
        {
            // When Initialise returns false, ReInitializeUnibiller retries every ten seconds,
            // starting after ten seconds, until it succeeds.
            bool completed = Unibiller.Initialise(null);
            if (!completed) InvokeRepeating("ReInitializeUnibiller", 10f, 10.0f);
            // Passing true applies the stored selection without the purchase check; the ready
            // callback later re-checks it with the purchase required.
            SetGameMode(true);
        }
       
        this.SetPassLevelButton();
        InitializeRank();
        int number = PlayerPrefs.GetInt("levelsPlayedForRate", 0);
        // Re-applies the stored yaw; on the first menu load it is 0, the Main view.
        this.RotateTo(MenuRotator.previousYRotation);
        if (PlayerPrefs.GetInt("TotalFiresAmount", 0) == 0)
        {
            LevelEndScreenController.SetWP8LiveTileTexts();
        }

        // Any splash object left from an earlier scene is destroyed once the menu is built.
        GameObject splashScreen = GameObject.FindGameObjectWithTag("SplashScreen");
        if (splashScreen != null)
        {
            Destroy(splashScreen);
        }

        // The currency button stays highlighted until SetCurrencyHighlight records it as shown.
        if (PlayerPrefs.GetInt("CurrencyShopShowedOnce", 0) == 0)
        {
            instance.SetCurrencyHighlight(true);
        }
        this.purchaseUpg1Container.gameObject.SetActive(false);

        int lastPassedLevelNumber = PlayerPrefs.GetInt("lastPassedLevel", 0);
        int lastPassedRegionNumber = PlayerPrefs.GetInt("lastPassedRegion", 0);

    }

    /// <summary>
    /// Invoked by name from Start; the repetition stops at the first successful Initialise.
    /// </summary>
    void ReInitializeUnibiller()
    {
        if (Unibiller.Initialise(null))
        {
            CancelInvoke("ReInitializeUnibiller");
        }
    }

    /// <summary>
    /// An absent key gives 0, Vanilla; a stored int with no matching member is cast as it is.
    /// </summary>
    GameMode GetSelectedGameMode()
    {
        return (GameMode)PlayerPrefs.GetInt("SelectedGameMode", 0);
    }

    /// <summary>
    /// Resets the levels-played counter and opens a confirm dialog that offers the prize. Each
    /// handler unsubscribes both handlers from that dialog.
    /// </summary>
    void PopRateThisApp()
    {
        PlayerPrefs.SetInt("levelsPlayedForRate", 0);
        ConfirmDialog dialog = this.LaunchConfirmView();
        dialog.dialogCancelled += this.RateThisAppCancelled;
        dialog.dialogOk += this.RateThisAppAccepted;
        dialog.dialogText.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RATE_THIS_APP", IxberioStatics.rateThisAppPrize);
    }

    void RateThisAppCancelled(ConfirmDialog obj)
    {
        obj.dialogCancelled -= this.RateThisAppCancelled;
        obj.dialogOk -= this.RateThisAppAccepted;
    }

    /// <summary>
    /// Records the acceptance, credits the prize and raises GoToMarkeplace with true for whatever
    /// listener opens the store.
    /// </summary>
    void RateThisAppAccepted(ConfirmDialog obj)
    {
        PlayerPrefs.SetInt("rateThisAppAccepted", 1);
        obj.dialogCancelled -= this.RateThisAppCancelled;
        obj.dialogOk -= this.RateThisAppAccepted;
        FlurryTracker.LogEvent("App_Rated", false);
        CurrencyUtility.AdjustSoftCurrencyAmount(IxberioStatics.rateThisAppPrize);
        if (GoToMarkeplace != null)
        {
            GoToMarkeplace(true);
        }
    }
    /// <summary>
    /// Adds ten fires and ten victims (20 rank points) and recomputes the rank, which can open the
    /// promotion popup.
    /// </summary>
    public void AddDebugRank()
    {
        int totalFires = PlayerPrefs.GetInt("TotalFiresAmount", 0);
        totalFires += 10;
        PlayerPrefs.SetInt("TotalFiresAmount", totalFires);

        totalFires = PlayerPrefs.GetInt("TotalVictimsAmount", 0);
        totalFires += 10;
        PlayerPrefs.SetInt("TotalVictimsAmount", totalFires);

        InitializeRank();
    }

    /// <summary>
    /// Rank points are fires plus victims, and points per rank is maxRankVictimsFires divided by
    /// maxAmountOfRanks, truncated for division and modulo. With 1000 and 20 that is 50 points per
    /// rank: 130 points gives rank 2 and 20 points to the next rank, sprite rank02 and title key
    /// RANK_TITLE_03.
    /// </summary>
    public void InitializeRank()
    {
        int totalFires = PlayerPrefs.GetInt("TotalFiresAmount", 0);
        totalFires += PlayerPrefs.GetInt("TotalVictimsAmount", 0);

        float victims = totalFires;
        victims = victims / IxberioStatics.maxRankVictimsFires;
        if (victims > 1.0f)
        {
            victims = 1.0f;
        }

        float fraction = (float)IxberioStatics.maxRankVictimsFires / (float)IxberioStatics.maxAmountOfRanks;

        // At an exact multiple, such as 150 points with 50 per rank, the full 50 is shown as still
        // needed.
        int pointsToNextRank = (int)fraction - totalFires % (int)fraction;
        currentRank = totalFires / (int)fraction;

        string diffName = "rank";
        // The clamp keeps points beyond the top from choosing a sprite or title past the last
        // rank.
        if (currentRank > IxberioStatics.maxAmountOfRanks)
        {
            currentRank = IxberioStatics.maxAmountOfRanks;
        }


        string r = string.Empty;
        string r2 = string.Empty;

        // r2 is the next rank number padded to two digits, used for the title key: rank 2 gives
        // 03, rank 12 gives 13.
        if (currentRank + 1 < 10)
        {
            r += "0";
            r2 += "0";
        }

        r2 += (currentRank + 1).ToString();
        r += currentRank.ToString();


        // Sprite names pad the rank to two digits: rank 7 gives rank07, rank 12 gives rank12.
        if (currentRank < 10)
        {
            diffName = "rank0" + currentRank.ToString();
        }
        else
        {
            diffName = "rank" + currentRank.ToString();
        }

        this.rankSprite.spriteName = diffName;
        UIButton btn = this.rankSprite.gameObject.GetComponent<UIButton>();
        if (btn != null)
        {
            btn.normalSprite = diffName;
        }


        this.largeRank.spriteName = diffName;
        this.rankTitle.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RANK_TITLE_" + r2);
        this.rankPoints.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RANK_POINTS", totalFires);
        if (currentRank == IxberioStatics.maxAmountOfRanks)
        {
            this.rankPointsToNext.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RANK_POINTS_MAX");
        }
        else
        {
            this.rankPointsToNext.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RANK_POINTS_NEXT", pointsToNextRank);
        }
        // -1 means no rank was ever stored; the current rank is then stored silently. A different
        // stored rank counts as a promotion: RankClicked stores the new rank so it is announced
        // once, and the popup is switched to its promotion layout with the sound.
        int previousRank = PlayerPrefs.GetInt("previousRank", -1);
        this.rankParent.gameObject.SetActive(false);
        if (previousRank != currentRank && previousRank >= 0)
        {
            this.RankClicked();
            this.rankNormalParent.SetActive(false);
            this.rankPromotionParent.SetActive(true);
            this.rankParent.gameObject.SetActive(true);
            this.rankUpSound.PlayBaseSound();
        }
        else if (previousRank == -1)
        {
            PlayerPrefs.SetInt("previousRank", currentRank);
            this.RankClosed();
        }
        // The small badge shows only once the stored rank is above zero.
        this.smallRankParent.SetActive((PlayerPrefs.GetInt("previousRank", 0) > 0));
    }

    /// <summary>
    /// Rebuilds the mission list for one region and saves that region as lastPlayedLevel. In
    /// Vanilla mode it first updates the region buttons, then returns all mission buttons to the
    /// pool and adds new ones. The order is passed, then open, then the random mission, then
    /// locked; finally it works out which button to select automatically.
    /// </summary>
    private void LoadMissionButtons(int scene)
    {
        PlayerPrefs.SetInt("lastPlayedLevel", scene);
        this.missionInfoButtons.Clear();
        this.regionSelectParent.SetActive(this._currentGameMode == GameMode.Vanilla);
        //Set region select buttons
        if (this._currentGameMode == GameMode.Vanilla)
        {
            // Each child with a ButtonMessage is a region button. It gets the sprite
            // regionN_active when N is the listed region and regionN otherwise, where N is its
            // buttonId.
            for (int i = 0; i < regionSelectParent.transform.childCount; ++i)
            {
                int buttonId = 0;
                if (regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>() != null)
                {
                    buttonId = regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>().buttonId;
                    //Correct region button active
                    if (regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>().buttonId == scene)
                    {
                        regionSelectParent.transform.GetChild(i).GetComponent<UISprite>().spriteName = "region" + regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>().buttonId + "_active";
                    }
                    else
                    {
                        regionSelectParent.transform.GetChild(i).GetComponent<UISprite>().spriteName = "region" + regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>().buttonId + "";
                    }

                    // A region counts as opened when any unlocked non-tutorial mission belongs to
                    // it; the overlay is looked up by buttonId, so regionLockSprites must have an
                    // entry for every id in use.
                    bool regionOpened = false;
                    for (int missionNumber = 1; missionNumber < (int)Missions.Last; missionNumber++)
                    {
                        MissionObjective.MissionDescription mdscr = MissionObjective.GetMissionInfo((Missions)missionNumber);
                        if (mdscr != null && !mdscr.Locked && regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>() != null)
                        {
                            if (mdscr.region == regionSelectParent.transform.GetChild(i).GetComponent<ButtonMessage>().buttonId && mdscr.mission != Missions.Tutorial1 && mdscr.mission != Missions.Tutorial2)
                            {
                                regionOpened = true;
                                break;
                            }
                        }
                    }
                    //Show locked overlay
                    regionLockSprites[buttonId].SetActive(!regionOpened);
                }
            }
        }

        // Both click handlers are removed before pooling, because AddMissionButton subscribes
        // again when it reuses a button; without this a reused button would fire more than once.
        for (int i = 0; i < missionButtonGrid.transform.childCount; i++)
        {
            MissionInfo info = missionButtonGrid.transform.GetChild(i).GetComponent<MissionInfo>();
            info.infoBtnMessage.ButtonClicked -= info.item_ButtonClicked;
            info.infoBtnMessage.ButtonClicked -= this.item_ButtonClicked;
        }
        this.ButtonPool.PoolChildren(this.missionButtonGrid.transform);

        int lastPassedRegionNumber = PlayerPrefs.GetInt("lastPassedRegion", 0);
        int lastPassedLevelNumber = PlayerPrefs.GetInt("lastPassedLevel", 0);
        someRegionAreaUnlocked = false;
        // With region 3 forced, the tutorial-only branch below never runs in Stormfront.
        if (this._currentGameMode == GameMode.Stormfront)
        {
            //Force Stormfront region selection
            lastPassedRegionNumber = 3;
        }

        // Tutorial path: only the mission one enum value past the last passed level is listed (0
        // gives value 1, 1 gives value 2). Its description is unlocked in memory before the button
        // is built; indexOfFirstOpenMission keeps its previous value here.
        if (lastPassedRegionNumber == 0 && lastPassedLevelNumber < 2)
        {
            //Only the next tutorial mission
            MissionObjective.MissionDescription mdscr = MissionObjective.GetMissionInfo((Missions)(lastPassedLevelNumber + 1));
            mdscr.Locked = false;
            this.AddMissionButton(mdscr);
            someRegionAreaUnlocked = true;
        }
        else
        {
            indexOfFirstOpenMission = 0;
            List<MissionObjective.MissionDescription> nonPassedButNotLockedMissions = new List<MissionObjective.MissionDescription>();
            List<MissionObjective.MissionDescription> lockedMissions = new List<MissionObjective.MissionDescription>();
            List<MissionObjective.MissionDescription> restMissions = new List<MissionObjective.MissionDescription>();
            for (int i = 0; i < (int)Missions.Last; i++)
            {
                MissionObjective.MissionDescription mdscr = MissionObjective.GetMissionInfo((Missions)i);
                
                if (mdscr != null && mdscr.region == scene)
                {
                    if (!mdscr.LevelPassed && !mdscr.Locked)
                    {
                        nonPassedButNotLockedMissions.Add(mdscr);
                    }
                    else if (mdscr.Locked)
                    {
                        lockedMissions.Add(mdscr);
                    }
                    else
                    {
                        restMissions.Add(mdscr);
                    }

                    if (!mdscr.Locked && mdscr.mission != Missions.Tutorial1 && mdscr.mission != Missions.Tutorial2)
                    {
                        someRegionAreaUnlocked = true;
                    }
                }
                
            }
            //Stormfront always has an unlocked area
            if (this._currentGameMode == GameMode.Stormfront)
            {
                someRegionAreaUnlocked = true;
            }
            // The random entry for this region shows a localized label as its subtitle instead of
            // a place name.
            MissionObjective.MissionDescription randomMdscr = MissionObjective.GetRandomMission(scene);
            randomMdscr.location = Language.Get("BTN_RANDOM_LEVEL_SELECT", "Menus");

            //Order: passed -> open -> random level -> locked
            foreach (MissionObjective.MissionDescription mission in restMissions)
            {
                AddMissionButton(mission);
            }

            foreach (MissionObjective.MissionDescription mission in nonPassedButNotLockedMissions)
            {
                AddMissionButton(mission);
            }

            AddMissionButton(randomMdscr);

            foreach (MissionObjective.MissionDescription mission in lockedMissions)
            {
                AddMissionButton(mission);
            }

            // restMissions.Count is the position just after the passed missions: the first open
            // mission, or the random button when none are open. For example, 3 passed and 2 open
            // gives index 3, the first open one.
            indexOfFirstOpenMission = restMissions.Count;
            bool tutorial2restless = false;
            // If the button at that position is locked, the scan moves forward to the next
            // unlocked button; if there is none the index becomes -1, and the fallback below scans
            // from the start.
            if (indexOfFirstOpenMission < missionInfoButtons.Count &&
                (missionInfoButtons[indexOfFirstOpenMission].lockedLabel.gameObject.activeSelf))
            {
                //Jump forward to the next unlocked mission
                indexOfFirstOpenMission++;
                for (int i = indexOfFirstOpenMission; i < missionInfoButtons.Count; i++)
                {
                    if (!missionInfoButtons[i].lockedLabel.gameObject.activeSelf)
                    {
                        indexOfFirstOpenMission = i;
                        tutorial2restless = true;
                        break;
                    }
                }

                if (!tutorial2restless)
                {
                    indexOfFirstOpenMission = -1;
                }
            }
            //If first open mission is not found, start scrolling from first
            if (indexOfFirstOpenMission < 0 ||
                (!tutorial2restless && indexOfFirstOpenMission < missionInfoButtons.Count &&
                missionInfoButtons[indexOfFirstOpenMission].lockedLabel.gameObject.activeSelf))
            {
                for (int i = 0; i < missionInfoButtons.Count; i++) //Force open first
                {
                    if (!missionInfoButtons[i].lockedLabel.gameObject.activeSelf)
                    {
                        indexOfFirstOpenMission = i;
                        break;
                    }
                }
            }

            this.missionButtonGrid.Reposition();
        }
        SetMissionSelected();
    }

    /// <summary>
    /// Selects the automatic button only when the mission view is showing and the region has
    /// something unlocked. An out-of-range index leaves the panel visible with nothing selected;
    /// outside those conditions an index of -1 hides the panel and resets the scroll.
    /// </summary>
    private void SetMissionSelected()
    {
        if (this.CurrentView == ViewStates.Mission && this.missionInfoButtons.Count > 0 && someRegionAreaUnlocked)
        {
            if (indexOfFirstOpenMission < this.missionInfoButtons.Count && indexOfFirstOpenMission >= 0)
            {
                // A button whose related mission is the enum default is handled as the random
                // entry. startMission is set before MissionClicked because MissionClicked reads it
                // for non-random missions.
                if (this.missionInfoButtons[indexOfFirstOpenMission].infoBtnMessage.relatedMission == default(Missions))
                {
                    this.arguments.startLevelAsRandom = true;
                    this.arguments.startMission = default(Missions);
                    this.MissionClicked(this.missionInfoButtons[indexOfFirstOpenMission].infoBtnMessage.buttonId, true);
                }
                else
                {
                    this.arguments.startLevelAsRandom = false;
                    this.arguments.startMission = this.missionInfoButtons[indexOfFirstOpenMission].infoBtnMessage.relatedMission;
                    this.MissionClicked(this.missionInfoButtons[indexOfFirstOpenMission].infoBtnMessage.buttonId, false);
                }
                this.ScrollMissionListToCorrectPosition();
            }
            else
            {
                SetMissionInfoParentVisibility(true);

                for (int i = 0; i < missionInfoButtons.Count; i++)
                {
                    missionInfoButtons[i].SetSelected(false);
                }
            }
        }
        else if (indexOfFirstOpenMission < 0)
        {
            SetMissionInfoParentVisibility(false);
            for (int i = 0; i < missionInfoButtons.Count; i++)
            {
                missionInfoButtons[i].SetSelected(false);
            }
            missionScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Hides or shows the panel through widget alpha; the object itself stays active.
    /// </summary>
    private void SetMissionInfoParentVisibility(bool p)
    {
        missionInfoParent.GetComponent<UIWidget>().alpha = p ? 1f : 0f;
    }

    /// <summary>
    /// Maps the selected index to the scrollbar range 0 to 1: index 2 of 5 buttons gives 2 / 4 =
    /// 0.5. Lists of one or two buttons stay at the top.
    /// </summary>
    private void ScrollMissionListToCorrectPosition()
    {
        
            float value = 0f;
            if (missionInfoButtons.Count > 2)
            {
                value = (indexOfFirstOpenMission / (float)(missionInfoButtons.Count - 1));
            }
            this.missionScrollView.verticalScrollBar.value = value;
        
    }

    /// <summary>
    /// Takes a button from the pool, resets it and fills it from the description. Locked buttons
    /// send clicks to the button's own handler, and unlocked ones to item_ButtonClicked. buttonId
    /// holds the region, which comes back as the scene argument when the button is clicked.
    /// </summary>
    private void AddMissionButton(MissionObjective.MissionDescription info)
    {
        GameObject mGo = this.ButtonPool.GetInstance(this.missionButtonGrid.transform, true);

        MissionInfo missioninfoButton = mGo.GetComponent<MissionInfo>();
        missioninfoButton.UpgradeIconPool = upgradeIconPool;
        missioninfoButton.ThemeIconPool = themeIconPool;
        missioninfoButton.Reset();
        missionInfoButtons.Add(missioninfoButton);
        missioninfoButton.titleLabel.text = info.missionTitle;
        if (info.isRandom)
        {
            // The random entry's longer subtitle may wrap to two lines, with the label growing in
            // height.
            missioninfoButton.subTitle.maxLineCount = 2;
            missioninfoButton.subTitle.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
        missioninfoButton.subTitle.text = info.location;
        missioninfoButton.SetMissionThemes(info.missionThemes);

        missioninfoButton.AddMissionTruckRequirementIcon(info.requredFireTruckUpgrade, true, info.requiredValue, info.isHardRequirement);
        missioninfoButton.AddMissionUnitRequirementIcon(info.requredFireFighterUpgrade, true, info.requiredValueFirefighter, info.isHardRequirementFireman);

        missioninfoButton.infoBtnMessage.relatedMission = info.mission;
        missioninfoButton.infoBtnMessage.buttonId = info.region;
        missioninfoButton.infoBtnMessage.isRandomLevelButton = false;
        missioninfoButton.infoBtnMessage.buttonAction = ButtonMessage.ButtonActions.LoadScene;
        missioninfoButton.infoBtnMessage.isRandomLevelButton = info.isRandom;

        // SetMissionButtonTime then sets the timer icon again from the stored pass time.
        missioninfoButton.missionTimeIcon.gameObject.SetActive(info.isRandom);

        // UnlockedMission receives the mission whose pass unlocks this one.
        if (info.Locked)
        {
            missioninfoButton.UnlockedMission = info.requiredMissionPass;
            missioninfoButton.lockedLabel.gameObject.SetActive(true);
            missioninfoButton.infoBtnMessage.ButtonClicked += missioninfoButton.item_ButtonClicked;
        }
        else
        {
            missioninfoButton.lockedLabel.gameObject.SetActive(false);
            missioninfoButton.infoBtnMessage.ButtonClicked += this.item_ButtonClicked;
        }

        SetMissionButtonTime(info, missioninfoButton);

        missioninfoButton.passedLabel.gameObject.SetActive(info.LevelPassed);
    }


    /// <summary>
    /// Returns the UpgradeInfo on the first sub-menu for UpgradesDeepUpgrade, or null when no
    /// sub-menu has that view.
    /// </summary>
    private UpgradeInfo GetUpgradeInfoView()
    {
        foreach (var item in subMenus)
        {
            if (item.view == ViewStates.UpgradesDeepUpgrade)
            {
                return item.GetComponent<UpgradeInfo>();
            }

        }

        return null;
    }

    /// <summary>
    /// The loop only checks that the upgrade sub-menu exists; the call itself goes through
    /// GetUpgradeInfoView and shows the engine stored in currentFireEngine (default 0).
    /// </summary>
    private void SpawnCurrentVehicle()
    {
        foreach (var item in subMenus)
        {
            if (item.view == ViewStates.UpgradesDeepUpgrade)
            {
                this.GetUpgradeInfoView().VehicleClicked(PlayerPrefs.GetInt("currentFireEngine", 0));
                break;
            }
        }
    }

    /// <summary>
    /// Same pattern: tells the upgrade view which engine index is current without spawning it.
    /// </summary>
    private void SetLastCurrentVehicle()
    {
        foreach (var item in subMenus)
        {
            if (item.view == ViewStates.UpgradesDeepUpgrade)
            {
                this.GetUpgradeInfoView().SetLastCurrentVehicle(PlayerPrefs.GetInt("currentFireEngine", 0));
                break;
            }
        }
    }

    /// <summary>
    /// Removes the showcased vehicle; the deep menus call this on entry and the back paths spawn it
    /// again.
    /// </summary>
    private void DestroySpawnedVehicle()
    {
        foreach (var item in subMenus)
        {
            if (item.view == ViewStates.UpgradesDeepUpgrade)
            {
                this.GetUpgradeInfoView().DestroyCurrentVehicle();
                break;
            }
        }
    }

    private void RegisterEventHandlers()
    {
        //Unregister eventhandlers first. No double registration should occur
        UnregisterEventHandlers();
        // Passing true includes inactive children, so buttons inside hidden views are wired too.
        ButtonMessage[] buttons = this.transform.GetComponentsInChildren<ButtonMessage>(true); //get all buttons
        foreach (ButtonMessage item in buttons)
        {
            item.ButtonClicked += item_ButtonClicked;
        }
        CurrencyUtility.SoftCurrencyAmountChanged += CurrencyUtility_SoftCurrencyAmountChanged;
        // passLevelBtn is subscribed separately because it may lie outside this object's
        // hierarchy.
        passLevelBtn.ButtonClicked += item_ButtonClicked;
    }

    private void UnregisterEventHandlers()
    {
        ButtonMessage[] buttons = this.transform.GetComponentsInChildren<ButtonMessage>(); //get all buttons
        foreach (ButtonMessage item in buttons)
        {
            item.ButtonClicked -= item_ButtonClicked;
        }
        CurrencyUtility.SoftCurrencyAmountChanged -= CurrencyUtility_SoftCurrencyAmountChanged;
        passLevelBtn.ButtonClicked -= item_ButtonClicked;
    }

    /// <summary>
    /// Plays the purchase sound only when the amount went down: a label showing 500 with a new
    /// value of 300 plays it. A label that does not parse as a number plays nothing; either way the
    /// label then shows the new value.
    /// </summary>
    private void CurrencyUtility_SoftCurrencyAmountChanged()
    {
        int oldSoftCurrencyValue = 0;
        Boolean parseSuccess = Int32.TryParse(softCurrentAmountLabel.text, out oldSoftCurrencyValue);
        if (parseSuccess && oldSoftCurrencyValue > CurrencyUtility.GetSoftCurrencyValue())
        {
            purchaseSfx.PlayBaseSound();
        }
        softCurrentAmountLabel.text = CurrencyUtility.GetSoftCurrencyValue().ToString();
    }

    /// <summary>
    /// arg1 is a region id from the button. LoadScene sets the start arguments before
    /// MissionClicked, which reads startMission. SelectRegion in trial mode opens only region 0 and
    /// prompts for the store for any other.
    /// </summary>
    private void item_ButtonClicked(int arg1, ButtonMessage.ButtonActions arg2, bool isRandom, Missions mission)
    {
        switch (arg2)
        {
            case ButtonMessage.ButtonActions.LoadScene:
                this.SetMissionInfoParentVisibility(true);
                this.arguments.startLevelAsRandom = isRandom;
                this.arguments.startMission = mission;
                this.MissionClicked(arg1, isRandom);
                break;
            case ButtonMessage.ButtonActions.SelectRegion:
                if (isTrialMode && arg1 != 0)
                {
                    this.PromptGoToMarketplace();
                }
                else
                {
                    this.LoadMissionButtons(arg1);
                }

                break;
            case ButtonMessage.ButtonActions.PassLevel:
                // Marks the mission passed and stores its pass date as an OADate string, the same
                // format the Awake migration produces, then points the button at the next unpassed
                // mission.
                PlayerPrefs.SetInt("lastPassedLevel", (int)mission);
                PlayerPrefs.SetInt("Level_" + mission + "_passed", 1);
                PlayerPrefs.SetString("Level_" + mission + "_passedDate", DateTime.Now.ToOADate().ToString());
                SetPassLevelButton();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Points the pass button at the first mission, in enum order, that is not passed; when every
    /// mission is passed the button is left unchanged.
    /// </summary>
    public void SetPassLevelButton()
    {
        for (int missionNumber = 0; missionNumber < (int)Missions.Last; missionNumber++)
        {
            Missions mmi = (Missions)missionNumber;
            MissionObjective.MissionDescription mdsc = MissionObjective.GetMissionInfo(mmi);
            if (mdsc != null && !mdsc.LevelPassed)
            {
                this.passLevelBtn.relatedMission = mdsc.mission;
                this.passLevelBtn.gameObject.transform.GetChild(0).GetComponent<UILabel>().text = "Pass level " + mdsc.mission;
                break;
            }
        }
    }

    /// <summary>
    /// Toggles Options. Leaving re-enables the rotating views and targets the current yaw, so
    /// RotateTo derives CurrentView from the angle again.
    /// </summary>
    public void OptionsClicked()
    {
        if (this.rotating)
        {
            return;
        }
        // Requests are ignored while the yaw sits between two views.
        if (this.CheckIfMenuIsRotated())
        {
            return;
        }
        if (this.CurrentView != ViewStates.Options)
        {
            this.CurrentView = ViewStates.Options;
            this.SetViewVisibilities();
        }
        else
        {
            for (int i = 0; i < this.menuViews.Length; ++i)
            {
                this.menuViews[i].gameObject.SetActive(true);
            }
            this.RotateTo(this.rotatingObject.transform.localEulerAngles.y);
        }
    }

    void Update()
    {
        // Entries are instantiated one per frame, spreading the cost over several frames.
        if (this.objectsToLaunchAtLoad != null && this.objectsToLaunchAtLoad.Count > 0)
        {
            //Objects here are instantiated one per frame after load
            Instantiate(objectsToLaunchAtLoad[0]);
            objectsToLaunchAtLoad.RemoveAt(0);
        }

        if (this.runMenuHelperDelay)
        {
            this.menuHelperDelayRemaining -= Time.deltaTime;
            if (this.menuHelperDelayRemaining <= 0f)
            {
                this.runMenuHelperDelay = false;
                HOTween.To(this.mainMenuHelper, 2.0f, new TweenParms().Prop("alpha", 1f));
            }
        }

        // Escape has a priority order: the currency highlight is cleared first, then an open
        // purchase dialog or rank popup is closed, and only then does the current view decide.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.SetCurrencyHighlight(false);
            if (this.iApDialog != null && this.iApDialog.myPanel.enabled)
            {
                this.CloseIapDialog();
            }
            else
            {
                if (this.rankParent.gameObject.activeSelf)
                {
                    this.RankClosed();
                    return;
                }

                switch (this.CurrentView)
                {
                    case ViewStates.Main:
                        Application.Quit();
                        break;

                    // From Mission or Upgrades, Escape rotates back to yaw 0, the Main view.
                    case ViewStates.Mission:
                    case ViewStates.Upgrades:
                        for (int i = 0; i < this.menuViews.Length; ++i)
                        {
                            this.menuViews[i].gameObject.SetActive(true);
                        }
                        this.RotateTo(0f);
                        break;
                    // Deep views: ignored during a tween. The active sub-menu with an UpgradeInfo
                    // steps back, and the time it returns delays the jump back to the map.
                    default:
                        if (this.rotating)
                        {
                            return;
                        }

                        float time = 0f;
                        for (int i = 0; i < this.subMenus.Length; ++i)
                        {
                            if (this.subMenus[i].gameObject.activeSelf)
                            {
                                UpgradeInfo info = this.subMenus[i].GetComponent<UpgradeInfo>();
                                if (info != null)
                                {
                                    time = info.Back();
                                }
                            }
                        }
                        for (int i = 0; i < this.menuViews.Length; ++i)
                        {
                            this.menuViews[i].gameObject.SetActive(true);
                        }

                        if (MenuRotator.wentStraightToUpgrades)
                        {
                            if (time > 0)
                            {
                                this.Invoke("JumpToMapMenu", time);
                            }
                            else
                            {
                                this.JumpToMapMenu();
                            }
                        }
                        else
                        {
                            this.RotateTo(this.rotatingObject.transform.localEulerAngles.y);
                        }
                        // The vehicle removed on entering the deep view is spawned again.
                        this.SpawnCurrentVehicle();

                        break;
                }
            }
        }
    }

    /// <summary>
    /// The tween is killed first so RotateTo is not blocked by the rotating flag.
    /// </summary>
    private void JumpToMapMenu()
    {
        this.CurrentView = ViewStates.Mission;
        this.KillCameraTween();
        for (int i = 0; i < this.menuViews.Length; ++i)
        {
            if (this.menuViews[i].view == ViewStates.Mission)
            {
                this.RotateTo(this.menuViews[i].rotationIn3d);
                break;
            }
        }
        this.SetViewVisibilities();

        // When the map was not reached from upgrades, the region 1 path of item_ButtonClicked
        // shows arguments.startMission. After upgrades, the shown mission's requirement icons are
        // refreshed to reflect the new values.
        if (!MenuRotator.wentStraightToUpgrades)
        {
            this.item_ButtonClicked(1, ButtonMessage.ButtonActions.LoadScene, false, arguments.startMission);
        }
        else
        {
            this.SetMissionRequirements();
        }

        MenuRotator.wentStraightToUpgrades = false;
    }

    /// <summary>
    /// Same steps as the deep-view branch of Escape, plus clearing the currency highlight. The yaw
    /// passed to RotateTo is truncated to a whole degree.
    /// </summary>
    public void DeepMenuBackPressed()
    {
        this.SetCurrencyHighlight(false);
        if (this.rotating)
        {
            return;
        }
        float time = 0f;
        for (int i = 0; i < this.subMenus.Length; ++i)
        {
            if (this.subMenus[i].gameObject.activeSelf)
            {
                UpgradeInfo info = this.subMenus[i].GetComponent<UpgradeInfo>();
                if (info != null)
                {
                    time = info.Back();
                }
            }
        }
        for (int i = 0; i < this.menuViews.Length; ++i)
        {
            this.menuViews[i].gameObject.SetActive(true);
        }

        if (MenuRotator.wentStraightToUpgrades)
        {
            if (time > 0)
            {
                this.Invoke("JumpToMapMenu", time);
            }
            else
            {
                this.JumpToMapMenu();
            }
        }
        else
        {
            this.RotateTo((int)this.rotatingObject.transform.localEulerAngles.y);
        }
        this.SpawnCurrentVehicle();
    }

    /// <summary>
    /// scene is the region id and becomes selectedLevel. For non-random missions the description
    /// comes from arguments.startMission, so callers set that field before calling.
    /// </summary>
    public void MissionClicked(int scene, bool isRandom)
    {
        this.selectedLevel = scene;
        this.missionInfo.Reset();

        this.missionInfo.gameObject.SetActive(true);
        this.mapMenuTutorialParent.SetActive(false);
        SetMissionInfoParentVisibility(true);

        if (isRandom)
        {
            this.currentMissionInfo = MissionObjective.GetRandomMission(scene);
            // Random missions always count as meeting their requirements.
            this.currentlySelectgedLevelRequirementsOk = true;
        }
        else
        {
            this.currentMissionInfo = MissionObjective.GetMissionInfo(this.arguments.startMission);
        }
        LevelStartArguments.Instance.localizedLevelLocation = currentMissionInfo.location;

        this.recommendationIconsTutorialObject.gameObject.SetActive(false);
        // The recommendation tutorial appears once; the PlayerPrefs key stops it from showing
        // again.
        if (this.arguments.startMission == Missions.HouseAndVictim_1 && PlayerPrefs.GetInt("RecommendationTutorialShown") == 0)
        {
            PlayerPrefs.SetInt("RecommendationTutorialShown", 1);
            this.recommendationIconsTutorialObject.gameObject.SetActive(true);
        }
        
        if (this.missionTypeIcon != null)
        {
            if (isRandom)
            {
                this.missionTypeIcon.spriteName = "mission_rescue";
            }
            else
            {
                this.missionTypeIcon.spriteName = this.currentMissionInfo.isChallenge ? "mission_challenge" : "mission_fire";
            }
        }

        // Highlights the button matching the shown mission, or the random button when a random
        // mission is shown.
        for (int i = 0; i < missionInfoButtons.Count; i++)
        {
            missionInfoButtons[i].SetSelected(currentMissionInfo.mission == missionInfoButtons[i].infoBtnMessage.relatedMission || (missionInfoButtons[i].infoBtnMessage.isRandomLevelButton && isRandom));
        }

        if (this.currentMissionInfo != null)
        {
            this.missionInfo.SetMissionThemes(currentMissionInfo.missionThemes);
            SetMissionButtonTime(currentMissionInfo, missionInfo);
            SetMissionRequirements();
            // With no requirement icons there is nothing to warn about, so the prerequisite text
            // is blanked.
            if (this.missionInfo.requiresGrid.transform.childCount == 0)
            {
                this.missionInfo.preReq.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Rebuilds the requirement icons: one for each unmet truck or crew requirement of the mission,
    /// and then of the missions before it in its unlock chain. It then decides the prerequisite
    /// text, its colour and the requirements-ok flag.
    /// </summary>
    private void SetMissionRequirements()
    {
        this.missionInfo.Reset();
        if (GetUpgradeInfoView().GetFireEngineHighestAttribute(currentMissionInfo.requredFireTruckUpgrade) < currentMissionInfo.requiredValue )
        {
            this.missionInfo.AddMissionTruckRequirementIcon(currentMissionInfo.requredFireTruckUpgrade, true, currentMissionInfo.requiredValue, currentMissionInfo.isHardRequirement);
        }
        if (GetUpgradeInfoView().GetCrewValue(currentMissionInfo.requredFireFighterUpgrade) < currentMissionInfo.requiredValueFirefighter)
        {
            this.missionInfo.AddMissionUnitRequirementIcon(currentMissionInfo.requredFireFighterUpgrade, true, currentMissionInfo.requiredValueFirefighter, currentMissionInfo.isHardRequirementFireman);
        }

        RecursivelyGoThruMissionRequirements(this.currentMissionInfo);

        this.missionInfo.gameObject.SetActive(true);

        this.missionInfo.titleLabel.text = currentMissionInfo.missionTitle;
        this.missionInfo.subTitle.text = currentMissionInfo.location;

        // Each side passes when the upgrade value is reached or the requirement is soft. Required
        // 3 with 2 owned on a soft requirement passes, but the icon stays and the text reads as
        // recommended.
        if (GetUpgradeInfoView().GetFireEngineHighestAttribute(currentMissionInfo.requredFireTruckUpgrade) >= currentMissionInfo.requiredValue || !currentMissionInfo.isHardRequirement)
        {
            if (GetUpgradeInfoView().GetCrewValue(currentMissionInfo.requredFireFighterUpgrade) >= currentMissionInfo.requiredValueFirefighter || !currentMissionInfo.isHardRequirementFireman)
            {
                if (!currentMissionInfo.isHardRequirement && !currentMissionInfo.isHardRequirementFireman)
                {
                    this.missionInfo.preReq.text = Language.Get("MISSION_RECOMMENDED_UPGRADE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
                }
                else
                {
                    this.missionInfo.preReq.text = Language.Get("MISSION_REQUIRED_UPGRADE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
                }
                this.currentlySelectgedLevelRequirementsOk = true;
                this.missionInfo.preReq.color = Color.white;

                // The tutorial hint appears once on returning from upgrades to Tutorial2 before
                // the tutorial is done, and clears the upgrade flag.
                if (MenuRotator.wentStraightToUpgrades && currentMissionInfo.mission == Missions.Tutorial2 && PlayerPrefs.GetInt("lastPassedLevel") < 2)
                {
                    MenuRotator.wentStraightToUpgrades = false;
                    this.mapMenuTutorialParent.SetActive(true);
                    this.mapMenuTutorialLabel.text = Language.Get("TUTORIAL_2_HELP_TEXT_MISSIONS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
                }
                else
                {
                    this.mapMenuTutorialParent.SetActive(false);
                }
            }
            else
            {
                this.missionInfo.preReq.text = Language.Get("MISSION_REQUIRED_UPGRADE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
                this.currentlySelectgedLevelRequirementsOk = false;
                this.missionInfo.preReq.color = Color.red;

                if (arguments.startMission == Missions.Tutorial2 && PlayerPrefs.GetInt("lastPassedLevel") < 2)
                {
                    this.mapMenuTutorialParent.SetActive(true);
                }
                else
                {
                    this.mapMenuTutorialParent.SetActive(false);
                }
            }
        }
        else
        {
            this.missionInfo.preReq.text = Language.Get("MISSION_REQUIRED_UPGRADE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
            this.currentlySelectgedLevelRequirementsOk = false;
            this.missionInfo.preReq.color = Color.red;

            if (arguments.startMission == Missions.Tutorial2 && PlayerPrefs.GetInt("lastPassedLevel") < 2)
            {
                this.mapMenuTutorialParent.SetActive(true);
            }
            else
            {
                this.mapMenuTutorialParent.SetActive(false);
            }
        }
    }

    /// <summary>
    /// -1 means no pass time is stored. A stored 125 seconds shows as 2:05, with the icon enabled.
    /// </summary>
    private void SetMissionButtonTime(MissionObjective.MissionDescription missionInfo, MissionInfo missionInfoButton)
    {
        int lastPassTime = PlayerPrefs.GetInt("Level_" + missionInfo.mission + "_passTime", -1);
        string hms = string.Empty;

        if (lastPassTime == -1)
        {
            missionInfoButton.passTimeLabel.text = string.Empty;
            missionInfoButton.missionTimeIcon.gameObject.SetActive(false);
        }
        else
        {
            int seconds = lastPassTime;

            TimeSpan t = new TimeSpan(0, 0, seconds);
            hms = (t.Minutes).ToString("0") + ":" + t.Seconds.ToString("00");

            missionInfoButton.passTimeLabel.text = hms;
            missionInfoButton.missionTimeIcon.gameObject.SetActive(true);
        }

        if (missionInfo.mission == Missions.Tutorial1 || missionInfo.mission == Missions.Tutorial2) //Tutorials show no pass time
        {
            missionInfoButton.passTimeLabel.text = string.Empty;
            missionInfoButton.missionTimeIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks the requiredMissionPass chain and adds icons for unmet requirements of each earlier
    /// mission. It stops at a mission that requires itself, at the enum default, or where a
    /// Stormfront mission's predecessor is a standard mission. Only a self-reference ends a loop,
    /// so the chain must not cycle through two or more missions.
    /// </summary>
    private void RecursivelyGoThruMissionRequirements(MissionObjective.MissionDescription descr)
    {
        if (descr.mission == descr.requiredMissionPass)
        {
            return;
        }
        if (descr.requiredMissionPass != default(Missions))
        {
            MissionObjective.MissionDescription prevreqs = MissionObjective.GetMissionInfo(descr.requiredMissionPass);

            //Stormfront missions do not collect requirements from the standard missions before them
            if (descr.mission >= Missions.Storm_mission1 && prevreqs.mission < Missions.Storm_mission1)
            {
                return;
            }
            if (prevreqs != null && GetUpgradeInfoView().GetFireEngineHighestAttribute(prevreqs.requredFireTruckUpgrade) < prevreqs.requiredValue)
            {
                missionInfo.AddMissionTruckRequirementIcon(prevreqs.requredFireTruckUpgrade, true, prevreqs.requiredValue, prevreqs.isHardRequirement);
            }
            if (prevreqs != null && GetUpgradeInfoView().GetCrewValue(prevreqs.requredFireFighterUpgrade) < prevreqs.requiredValueFirefighter)
            {
                missionInfo.AddMissionUnitRequirementIcon(prevreqs.requredFireFighterUpgrade, true, prevreqs.requiredValueFirefighter, prevreqs.isHardRequirementFireman);
            }
            RecursivelyGoThruMissionRequirements(prevreqs);
        }
    }

    /// <summary>
    /// With requirements met and no load running, it applies the trial gate and then loads. With
    /// requirements unmet, a hard truck requirement leads to the vehicle upgrade; failing that, a
    /// hard crew requirement leads to the crew upgrade; otherwise it applies the trial gate and
    /// loads.
    /// </summary>
    public void PlaySelectedMission()
    {
        if (this.isLoadingLevel == false && this.currentlySelectgedLevelRequirementsOk == true)
        {
            PlayerPrefs.SetInt("lastPlayedLevel", this.selectedLevel);
            // Trial gate: missions past Tutorial2 + 1 are blocked, and so are random missions once
            // more than two have been completed, for example at three.
            if ((isTrialMode && this.currentMissionInfo.mission > Missions.Tutorial2 + 1) || (LevelStartArguments.Instance.startLevelAsRandom && PlayerPrefs.GetInt("completedRandomMissions", 0) > 2 && isTrialMode))
            {
                this.PromptGoToMarketplace();
            }
            else
            {
                if (this._currentGameMode == GameMode.Stormfront)
                {
                    this.crewSelectionDialog.FillAllPositions();
                }

                this.StartProgress();
                this.isLoadingLevel = true;
                int number = PlayerPrefs.GetInt("levelsPlayedForRate", 0);
                number++;
                PlayerPrefs.SetInt("levelsPlayedForRate", number);

                INMenus = false;
                // Scene index is LevelOffset + region * 3 + area: offset 2, region 1 and area 2
                // load scene 7, so each region spans three consecutive scene slots.
                LoadScene.Load(IxberioStatics.LevelOffset + this.currentMissionInfo.region * 3 + this.currentMissionInfo.area);
            }
        }
        else if (this.currentlySelectgedLevelRequirementsOk == false)
        {
            // Tutorial2 always marks the trip to upgrades, so returning from them shows the map
            // hint.
            if (arguments.startMission == Missions.Tutorial2)
            {
                MenuRotator.wentStraightToUpgrades = true;
            }
            if (this.currentMissionInfo != null)
            {
                if (this.missionInfo.containsHardTruckRequirement)
                {
                    MenuRotator.wentStraightToUpgrades = true;
                    this.JumpToVehicleUpgrade(this.currentMissionInfo.requredFireTruckUpgrade);
                }
                else if (this.missionInfo.containsHardFighterRequirement)
                {
                    MenuRotator.wentStraightToUpgrades = true;
                    this.JumpToFirefighterUpgrade(this.currentMissionInfo.requredFireFighterUpgrade);
                }
                else if ((isTrialMode && this.currentMissionInfo.mission > Missions.Tutorial2 + 1) || (this.arguments.startLevelAsRandom && PlayerPrefs.GetInt("completedRandomMissions", 0) > 2 && isTrialMode))
                {
                    this.PromptGoToMarketplace();
                }
                else
                {
                    if (this._currentGameMode == GameMode.Stormfront)
                    {
                        this.crewSelectionDialog.FillAllPositions();
                    }

                    this.isLoadingLevel = true;
                    int number = PlayerPrefs.GetInt("levelsPlayedForRate", 0);
                    number++;
                    PlayerPrefs.SetInt("levelsPlayedForRate", number);
                    INMenus = false;
                    LoadScene.Load(IxberioStatics.LevelOffset + this.currentMissionInfo.region * 3 + this.currentMissionInfo.area);
                }
            }
        }
    }

    /// <summary>
    /// Finds where the player can meet a truck requirement. The needed value comes from the shown
    /// mission when it is the same upgrade, otherwise from the info panel's icon. If the current
    /// engine cannot reach it, the next engine is checked; the shop opens when that engine also
    /// falls short or reports 0, otherwise it becomes current. When the current engine can reach
    /// the value, the upgrade screen opens at that attribute.
    /// </summary>
    public void JumpToVehicleUpgrade(FireTruckUpgrades upg)
    {
        MenuRotator.wentStraightToUpgrades = true;
        this.KillCameraTween();
        float value = 0f;
        FireTruckUpgrades missionRequirementUpgradeType = upg;

        if (currentMissionInfo != null && upg == currentMissionInfo.requredFireTruckUpgrade)
        {
            value = currentMissionInfo.requiredValue;
        }
        else
        {
            value = this.missionInfo.GetTruckRequirementValue(upg); 
        }
        
        if (this.GetUpgradeInfoView().GetFireEngineMaxAttribute(missionRequirementUpgradeType, PlayerPrefs.GetInt("currentFireEngine", 0), true) < value)
        {
            int currentFireEngine = PlayerPrefs.GetInt("currentFireEngine", 0);

            currentFireEngine++;
            // Both engines fall short: the shop opens on the engine two past the current one (0
            // gives 2), or on engine 3 in Stormfront.
            if (this.GetUpgradeInfoView().GetFireEngineMaxAttribute(missionRequirementUpgradeType, currentFireEngine, false) < value)
            {
                if (this._currentGameMode == GameMode.Stormfront)
                {
                    currentFireEngine = 3;
                    this.RotateRight();
                    // The flag is cleared right after the rotation starts so the GoTo method's
                    // rotating check does not reject the call.
                    this.rotating = false;
                    this.GoToShopMenu();
                    foreach (var item in this.subMenus)
                    {
                        if (item.view == ViewStates.UpgradesDeepPurchase)
                        {
                            item.GetComponent<VehicleInfo>().VehicleSelected(currentFireEngine);
                        }
                    }
                }
                else
                {
                    currentFireEngine++;
                    this.RotateRight();
                    this.rotating = false;
                    this.GoToShopMenu();
                    foreach (var item in this.subMenus)
                    {
                        if (item.view == ViewStates.UpgradesDeepPurchase)
                        {
                            item.GetComponent<VehicleInfo>().VehicleSelected(currentFireEngine);
                        }
                    }
                }
            }
            else if (this.GetUpgradeInfoView().GetFireEngineMaxAttribute(missionRequirementUpgradeType, currentFireEngine, true) == 0f)
            {
                this.RotateRight();
                this.rotating = false;
                this.GoToShopMenu();
                foreach (var item in this.subMenus)
                {
                    if (item.view == ViewStates.UpgradesDeepPurchase)
                    {
                        item.GetComponent<VehicleInfo>().VehicleSelected(currentFireEngine);
                    }
                }
            }
            else
            {
                // The next engine becomes current; if its attribute already meets the value the
                // mission is shown again, otherwise the upgrade screen opens on it.
                PlayerPrefs.SetInt("currentFireEngine", currentFireEngine);
                if (this.GetUpgradeInfoView().GetFireEngineHighestAttribute(missionRequirementUpgradeType) >= value)
                {
                    this.MissionClicked(selectedLevel, false);
                }
                else
                {
                    this.RotateRight();
                    this.rotating = false;
                    this.GoToUpgradeMenu();
                    this.GetUpgradeInfoView().SetRequiredTruckUpgradeValues(this.missionInfo.truckUpgradesValues, this.missionInfo.IsHardRequirement(missionRequirementUpgradeType));
                    this.GetUpgradeInfoView().VehiclesClicked();
                    this.GetUpgradeInfoView().UpgradeSelected((int)missionRequirementUpgradeType, true);
                }
            }
        }
        else
        {
            this.RotateRight();
            this.rotating = false;
            this.GoToUpgradeMenu();
            this.GetUpgradeInfoView().SetRequiredTruckUpgradeValues(this.missionInfo.truckUpgradesValues, this.missionInfo.IsHardRequirement(missionRequirementUpgradeType));
            this.GetUpgradeInfoView().SetRequiredFighterUpgradeValues(this.missionInfo.fighterUpgradesValues, this.missionInfo.IsHardRequirement(missionRequirementUpgradeType));
            this.GetUpgradeInfoView().VehiclesClicked();
            this.GetUpgradeInfoView().UpgradeSelected((int)missionRequirementUpgradeType, true);
        }
    }

    /// <summary>
    /// Sends the player to the crew upgrade screen with both requirement sets marked. As in
    /// JumpToVehicleUpgrade, the rotating flag is cleared so GoToUpgradeMenu is not rejected.
    /// </summary>
    public void JumpToFirefighterUpgrade(FirefighterUpgrades upg)
    {
        MenuRotator.wentStraightToUpgrades = true;
        this.KillCameraTween();
        this.RotateRight();
        this.GetUpgradeInfoView().SetRequiredFighterUpgradeValues(this.missionInfo.fighterUpgradesValues, this.missionInfo.IsHardRequirement(upg));
        this.GetUpgradeInfoView().SetRequiredTruckUpgradeValues(this.missionInfo.truckUpgradesValues, this.missionInfo.IsHardRequirement(upg));
        this.rotating = false;
        this.GoToUpgradeMenu();
        this.GetUpgradeInfoView().FireFightersClicked();
        this.GetUpgradeInfoView().UpgradeSelected((int)upg, true);
    }

    /// <summary>
    /// Stops the rotation tween where it is and clears the flag so a new RotateTo is accepted.
    /// </summary>
    void KillCameraTween()
    {
        this.rotating = false;
        HOTween.Kill(this.rotatingObject.transform);
    }

    /// <summary>
    /// Starts the most sensible mission without the map. After the last mission it plays a random
    /// mission; in Stormfront it plays the first unlocked unpassed Stormfront mission; otherwise it
    /// plays Tutorial1, Tutorial2 via the map, or the first unlocked unpassed standard mission,
    /// falling back to random. Unmet requirements rotate the menu toward the upgrade side.
    /// </summary>
    public void QuickPlayPressed()
    {
        this.selectedLevel = PlayerPrefs.GetInt("lastPlayedLevel", 1);

        int lastPassedLevelNumber = PlayerPrefs.GetInt("lastPassedLevel", 0);

        bool jumpToUpgradeWhenTutorial2 = false;

        // Last passed level equal to the final mission means everything is done, so a random
        // mission starts.
        if (lastPassedLevelNumber == (int)Missions.Last - 1)
        {
            this.PlayRandomMission();
            return;
        }

        if (_currentGameMode == GameMode.Stormfront)
        {            
        
                for (int i = (int)Missions.Storm_mission1; i < (int)Missions.Last; i++)
                {
                    MissionObjective.MissionDescription mdscr = MissionObjective.GetMissionInfo((Missions)i);
                    if (mdscr != null && !mdscr.Locked && !mdscr.LevelPassed) //Play first "not started and not passed mission button"
                    {
                        LevelStartArguments.Instance.startMission = mdscr.mission;
                        this.arguments.startMission = mdscr.mission;
                        this.arguments.startLevelAsRandom = false;
                        this.currentMissionInfo = mdscr;
                        break;
                    }
                }

                // MissionClicked reads arguments.startMission, which the loop set; it also
                // recomputes currentlySelectgedLevelRequirementsOk.
                this.MissionClicked(currentMissionInfo.region, false);
                if (currentlySelectgedLevelRequirementsOk)
                {
                    if (this._currentGameMode == GameMode.Stormfront)
                    {
                        this.crewSelectionDialog.FillAllPositions();
                    }

                    int number = PlayerPrefs.GetInt("levelsPlayedForRate", 0);
                    number++;
                    PlayerPrefs.SetInt("levelsPlayedForRate", number);

                    LoadScene.Load((IxberioStatics.LevelOffset + currentMissionInfo.region * 3 + currentMissionInfo.area));
                }
                else
                {
                    this.RotateRight();
                }
        }
        else
        {
            if (arguments.startMission == Missions.Tutorial2)
            {
                this.RotateRight();
                item_ButtonClicked(1, ButtonMessage.ButtonActions.LoadScene, false, Missions.Tutorial2);
            }
            else
            {
                if (lastPassedLevelNumber == 0)
                {
                    //Tutorial1
                    this.arguments.startMission = Missions.Tutorial1;
                    this.currentMissionInfo = MissionObjective.GetMissionInfo(Missions.Tutorial1);
                    this.arguments.startLevelAsRandom = false;
                    this.currentlySelectgedLevelRequirementsOk = true;
                }
                else
                {
                    bool startedNonRandomLevel = false;
                    // Only missions before the Stormfront range are checked in Vanilla mode.
                    for (int i = 0; i < (int)Missions.Storm_mission1; i++)
                    {
                        MissionObjective.MissionDescription mdscr = MissionObjective.GetMissionInfo((Missions)i);
                        if (mdscr != null && !mdscr.Locked && !mdscr.LevelPassed) //Play first "not started and not passed mission button"
                        {
                            startedNonRandomLevel = true;
                            LevelStartArguments.Instance.startMission = mdscr.mission;
                            this.arguments.startMission = mdscr.mission;
                            if (this.arguments.startMission == Missions.Tutorial2)
                            {
                                this.RotateRight();
                                this.currentMissionInfo = mdscr;
                                jumpToUpgradeWhenTutorial2 = true;
                                break;
                            }
                            else
                            {
                                this.currentMissionInfo = mdscr;
                                if ((isTrialMode && this.currentMissionInfo.mission > Missions.Tutorial2 + 1) || (this.arguments.startLevelAsRandom && PlayerPrefs.GetInt("completedRandomMissions", 0) > 2 && isTrialMode))
                                {
                                    this.PromptGoToMarketplace();
                                    jumpToUpgradeWhenTutorial2 = true;
                                }
                                else
                                {
                                    this.MissionClicked(currentMissionInfo.region, false);
                                    if (currentlySelectgedLevelRequirementsOk)
                                    {
                                        if (this._currentGameMode == GameMode.Stormfront)
                                        {
                                            this.crewSelectionDialog.FillAllPositions();
                                        }

                                        PlayerPrefs.SetInt("lastPlayedLevel", this.selectedLevel);
                                        this.isLoadingLevel = true;
                                        int number = PlayerPrefs.GetInt("levelsPlayedForRate", 0);
                                        number++;
                                        PlayerPrefs.SetInt("levelsPlayedForRate", number);
                                        INMenus = false;

                                        LoadScene.Load((IxberioStatics.LevelOffset + mdscr.region * 3 + mdscr.area));
                                    }
                                    else
                                    {
                                        this.RotateRight();
                                    }
                                }
                            }
                            break;
                        }
                    }
                    if (!startedNonRandomLevel) //Play random mission if all other missions has been played
                    {
                        this.PlayRandomMission();
                    }
                }
                // PlaySelectedMission runs last. When a load has already started, isLoadingLevel
                // blocks it; with requirements unmet it routes to the matching upgrade screen.
                if (!jumpToUpgradeWhenTutorial2)
                {
                    this.PlaySelectedMission();
                }
            }
        }


    }

    /// <summary>
    /// Range with int bounds excludes the upper bound, so the region is 0, 1 or 2; random missions
    /// always count as meeting requirements.
    /// </summary>
    private void PlayRandomMission()
    {
        int randRegion = UnityEngine.Random.Range(0, 3); //3 regions
        this.currentMissionInfo = MissionObjective.GetRandomMission(randRegion);
        this.currentlySelectgedLevelRequirementsOk = true;
        this.arguments.startLevelAsRandom = true;

        this.PlaySelectedMission();
    }

    /// <summary>
    /// Hides the menus while the level loads.
    /// </summary>
    private void StartProgress()
    {
        this.menusParent.SetActive(false);
    }

    /// <summary>
    /// Stores the target before the rotating check, so a request made during a tween is still
    /// remembered for focus and resize re-application. The yaw is brought into 0 to 360 (-45
    /// becomes 315, 400 becomes 40) and tweened over half a second. CurrentView is taken from the
    /// view whose SetMeActive accepts the truncated angle; the last match wins.
    /// </summary>
    public void RotateTo(float y)
    {
        MenuRotator.previousYRotation = y;
        // Any rotation away from yaw 0 hides the helper for good and stops its countdown.
        if (y != 0)
        {
            this.mainMenuHelper.alpha = 0f;
            this.mainMenuHelper.gameObject.SetActive(false);
            this.runMenuHelperDelay = false;
        }

        if (this.rotating)
        {
            return;
        }
        if (y >= 360.0f)
        {
            y -= 360.0f;
        }
        else if (y < 0)
        {
            y = 360.0f + y;
        }
        Vector3 v = this.rotatingObject.transform.rotation.eulerAngles;
        v.y = y;
        HOTween.To(this.rotatingObject.transform, 0.5f, new TweenParms().Prop("rotation", v).OnComplete(this.TweenCompleted).Ease(EaseType.EaseOutBack));
        this.rotating = true;


        ViewStates oldState = this.CurrentView;

        for (int i = 0; i < this.menuViews.Length; ++i)
        {
            if (this.menuViews[i].SetMeActive((int)y))
            {
                this.menuViews[i].gameObject.SetActive(true);
                this.CurrentView = this.menuViews[i].view;
            }
        }

        // Entering the mission view in Stormfront re-checks the crew selection.
        if (CurrentView == ViewStates.Mission && _currentGameMode == GameMode.Stormfront)
        {
            this.crewSelectionDialog.CheckStatusOfCrew();
        }

        // Automatic selection runs only on entering the mission view, not on repeated rotations
        // within it.
        if (this.CurrentView == ViewStates.Mission && oldState != this.CurrentView && this.missionInfoButtons != null && missionInfoButtons.Count > 0 && someRegionAreaUnlocked)
        {
            this.SetMissionSelected();
        }
        else if (indexOfFirstOpenMission < 0)
        {
            SetMissionInfoParentVisibility(false);
            for (int i = 0; i < missionInfoButtons.Count; i++)
            {
                missionInfoButtons[i].SetSelected(false);
            }
        }
        this.SetViewVisibilities();
    }

    private void TweenCompleted()
    {
        this.rotating = false;
    }

    /// <summary>
    /// Rotates one menu step from the current world yaw; RotateRight goes the other way.
    /// </summary>
    public void RotateLeft()
    {
        this.RotateTo(this.rotatingObject.transform.rotation.eulerAngles.y + IxberioStatics.menuAngle);
    }

    public void RotateRight()
    {
        this.RotateTo(this.rotatingObject.transform.rotation.eulerAngles.y - IxberioStatics.menuAngle);
    }

    /// <summary>
    /// A drag that starts on a vehicle in the shop or customize view spins that vehicle. Otherwise,
    /// in a rotating view, drags spin the menu and slide the view panels, and releasing snaps to
    /// the nearest view in the drag direction.
    /// </summary>
    public void OnDragFireEngine(DragGesture gesture)
    {
        if (this.rotating)
        {
            return;
        }

        if (gesture.State == GestureRecognitionState.Started)
        {
            GameObject go = gesture.Selection;

            if (go && go.layer == LayerTools.ToInt(Layer.Vehicle) && this.fireEngine != null
                && (this.CurrentView == ViewStates.UpgradesDeepPurchase || this.CurrentView == ViewStates.DeepCustomizeView))
            {
                this._rotateTarget = go.transform.parent;
            }
            else if (go && go.layer == LayerTools.ToInt(Layer.Vehicle) && this.fireFighter != null && this.CurrentView == ViewStates.DeepCustomizeView)
            {
                this._rotateTarget = go.transform.parent;
            }
            else
            {
                this._rotateTarget = null;
            }
        }
        if (this._rotateTarget != null)
        {
            // 3.5 pixels of horizontal drag turn the vehicle one degree: 35 pixels give 10 degrees
            // around its local z axis.
            this._rotateTarget.Rotate(0f, 0f, -gesture.DeltaMove.x / 3.5f);
        }
        else if (this.CurrentView == ViewStates.Main || this.CurrentView == ViewStates.Mission || this.CurrentView == ViewStates.Upgrades)
        {
            // Menu drags are ignored while the rank popup, the purchase dialog or the upgrade
            // purchase popup is open.
            if (this.rankParent.activeSelf || this.iApDialog.enabled || this.purchaseUpg1Container.gameObject.activeSelf)
            {
                return;
            }

            // Snap on release. With a menu angle of 90 and a threshold of 30, yaw 100 snaps to 90.
            // Yaw 130 after a positive drag has remainder 40, so it moves on to 180. A negative
            // drag needs a remainder of at least 60 to move on.
            if (!Input.GetMouseButton(0) || gesture.State == GestureRecognitionState.Ended || gesture.State == GestureRecognitionState.Failed)
            {
                //slowly sling
                float r = this.rotatingObject.transform.eulerAngles.y;
                while (r > 360f)
                {
                    r -= 360;
                }
                while (r < 0f)
                {
                    r += 360;
                }
                if (r % IxberioStatics.menuAngle >= IxberioStatics.menuTurnThreshold && this.previousDelta > 0f)
                {
                    r += IxberioStatics.menuAngle;
                }
                else if (r % IxberioStatics.menuAngle >= IxberioStatics.menuTurnThreshold * 2 && this.previousDelta < 0f)
                {
                    r += IxberioStatics.menuAngle;
                }
                r -= r % IxberioStatics.menuAngle;

                this.RotateTo(r);
                this.previousDelta = 0f;
            }
            else
            {
                // Only mostly horizontal moves, with vertical delta between -6 and 6, spin the
                // menu.
                if (gesture.DeltaMove.y < 6f)
                {
                    if (gesture.DeltaMove.y > -6f)
                    {
                        // Each pixel turns the menu -0.3 degrees; panels shift by the same
                        // fraction of a menu step times the panel width. With 10 pixels, a step of
                        // 90 and width 900, that is -3 degrees and a 30 unit shift to the right.
                        float spin = -0.3f;
                        this.previousDelta += gesture.DeltaMove.x * spin;
                        this.rotatingObject.transform.Rotate(new Vector3(0.0f, gesture.DeltaMove.x * spin, 0.0f));
                        if (this.menuViews.Length > 0)
                        {
                            UIPanel panel = this.menuViews[0].gameObject.GetComponent<UIPanel>();
                            for (int i = 0; i < this.menuViews.Length; ++i)
                            {
                                Vector3 newPos = this.menuViews[i].gameObject.transform.localPosition;
                                float multiplyForAngleDifference = gesture.DeltaMove.x * spin / IxberioStatics.menuAngle;
                                newPos.x -= panel.width * multiplyForAngleDifference;
                                this.menuViews[i].gameObject.transform.localPosition = newPos;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like the other deep-menu entries, ignores the request during a tween or while the yaw sits
    /// between views, then sets the view, removes the showcased vehicle and refreshes visibility.
    /// </summary>
    public void GoToShopMenu()
    {
        if (this.rotating)
        {
            return;
        }
        if (this.CheckIfMenuIsRotated())
        {
            return;
        }
        this.CurrentView = ViewStates.UpgradesDeepPurchase;
        this.DestroySpawnedVehicle();
        this.SetViewVisibilities();
    }

    /// <summary>
    /// Clears the flag so back from the upgrade menu returns by rotation instead of to the mission
    /// map.
    /// </summary>
    public void UpgradeButtonPressed()
    {
        MenuRotator.wentStraightToUpgrades = false;
        this.GoToUpgradeMenu();
    }

    public void GoToUpgradeMenu()
    {
        if (this.rotating)
        {
            return;
        }
        if (this.CheckIfMenuIsRotated())
        {
            return;
        }
        this.CurrentView = ViewStates.UpgradesDeepUpgrade;
        this.DestroySpawnedVehicle();
        this.SetViewVisibilities();
    }

    public void GoToCustomizeMenu()
    {
        if (this.rotating)
        {
            return;
        }
        if (this.CheckIfMenuIsRotated())
        {
            return;
        }
        this.CurrentView = ViewStates.DeepCustomizeView;
        this.DestroySpawnedVehicle();
        this.SetViewVisibilities();
    }

    public void GoToBiographiesView()
    {
        if (this.rotating)
        {
            return;
        }
        if (this.CheckIfMenuIsRotated())
        {
            return;
        }
        this.CurrentView = ViewStates.DeepBiographiesView;
        this.DestroySpawnedVehicle();
        this.SetViewVisibilities();
    }


    /// <summary>
    /// Clears the cached mission descriptions so they are rebuilt with the new language, then
    /// refreshes titles, the mission list and the rank texts.
    /// </summary>
    void LanguageChanged()
    {
        MissionObjective.MissionPool.Clear();
        this.SetViewTitles();
        this.LoadMissionButtons(selectedLevel);
        this.InitializeRank();
        LevelEndScreenController.SetWP8LiveTileTexts();
    }
    #endregion
    #region OTHER_METHODS
    /// <summary>
    /// True while the truncated yaw matches no view's angle, that is, between views; a yaw of 89.6
    /// truncates to 89 and does not match a view at 90.
    /// </summary>
    bool CheckIfMenuIsRotated()
    {
        bool returnValue = true;
        for (int i = 0; i < this.menuViews.Length; ++i)
        {
            if ((int)rotatingObject.transform.eulerAngles.y == this.menuViews[i].rotationIn3d)
            {
                returnValue = false;
                break;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Both title labels get the same key; the deep back button is hidden only in the biographies
    /// view.
    /// </summary>
    private void SetViewTitles()
    {
        this.deepMenuBackButton.SetActive(true);
        switch (this.CurrentView)
        {
            case ViewStates.Main:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_MAIN_LOBBY");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_MAIN_LOBBY");
                break;
            case ViewStates.Mission:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_MISSIONS");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_MISSIONS");
                break;
            case ViewStates.Upgrades:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_VEHICLE_BAY");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_VEHICLE_BAY");
                break;
            case ViewStates.Options:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_OPTIONS");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "MENU_TITLE_OPTIONS");
                break;
            case ViewStates.UpgradesDeepUpgrade:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "UPGRADE_MENU_TITLE");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "UPGRADE_MENU_TITLE");
                break;
            case ViewStates.UpgradesDeepPurchase:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "VEHICLE_SHOP_TITLE");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "VEHICLE_SHOP_TITLE");
                break;
            case ViewStates.DeepCustomizeView:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "CUSTOMIZE_MENU_TITLE");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "CUSTOMIZE_MENU_TITLE");
                break;
            case ViewStates.DeepBiographiesView:
                this.menuTitleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "BIOGRAPHIES_TITLE");
                this.menuTitleLabel2.SetLocalizedText(LocalizationSheets.Sheet.Menus, "BIOGRAPHIES_TITLE");
                this.deepMenuBackButton.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each sub-menu is active only when its view equals CurrentView. Deep views and Options hide
    /// the rotating views and the arrow buttons and show the deep menu; the others do the reverse.
    /// </summary>
    public void SetViewVisibilities()
    {
        for (int i = 0; i < this.subMenus.Length; ++i)
        {
            this.subMenus[i].gameObject.SetActive(this.subMenus[i].view == this.CurrentView);
            this.menuTitleLabel.text = string.Empty;
            this.menuTitleLabel2.text = string.Empty;

        }
        this.SetViewTitles();
        
        if (this.CurrentView == ViewStates.UpgradesDeepPurchase || this.CurrentView == ViewStates.UpgradesDeepUpgrade || this.CurrentView == ViewStates.DeepCustomizeView || this.CurrentView == ViewStates.Options || this.CurrentView == ViewStates.DeepBiographiesView)
        {
            for (int i = 0; i < this.menuViews.Length; ++i)
            {
                this.menuViews[i].gameObject.SetActive(false);
            }
            this.newsRotator.gameObject.SetActive(true);
            this.backButton.gameObject.SetActive(false);
            this.forwardButton.gameObject.SetActive(false);
            this.deepMenuParent.gameObject.SetActive(true);
            this.deepMenuGridParent.SetActive(!(this.CurrentView == ViewStates.DeepBiographiesView));
            this.lfetRightButtonParent.SetActive(false);

        }
        else
        {
            this.deepMenuParent.gameObject.SetActive(false);
            this.newsRotator.gameObject.SetActive(true);
            this.backButton.gameObject.SetActive(true);
            this.forwardButton.gameObject.SetActive(true);
            this.lfetRightButtonParent.SetActive(true);
        }
    }

    /// <summary>
    /// Opens a confirm dialog; both handlers remove themselves from it.
    /// </summary>
    public void ResetAllData()
    {
        ConfirmDialog dialog = this.LaunchConfirmView();
        dialog.dialogCancelled += this.ResetAllDataCancelled;
        dialog.dialogOk += this.ResetAllDataConfirmed;
        dialog.dialogText.SetLocalizedText(LocalizationSheets.Sheet.Menus, "RESET_DATA_PROMPT");
    }

    /// <summary>
    /// Keeps the selected language and the power-up counts. It deletes settings, random-mission and
    /// rank totals, the last passed level and every per-mission key, then reloads scene index 1
    /// with firstRun set so ScaleChanged lands on the Main view.
    /// </summary>
    private void ResetAllDataConfirmed(ConfirmDialog dlg)
    {
        dlg.dialogCancelled -= this.ResetAllDataCancelled;
        dlg.dialogOk -= this.ResetAllDataConfirmed;
        //First save all the settings we want to remain

        //Language
        string selectedLanguage = PlayerPrefs.GetString("selectedLanguage", string.Empty);

        //Powerups
        Dictionary<PowerUps, int> powerups = new Dictionary<PowerUps, int>();
        for (int i = 0; i < (int)PowerUps.Last; i++)
        {
            int amount = PlayerPrefs.GetInt(((PowerUps)i).ToString() + "_amount", 0);
            powerups.Add((PowerUps)i, amount);
        }

        //Settings
        //music & sfx
        PlayerPrefs.DeleteKey("enableTracking");
        PlayerPrefs.DeleteKey("musicValue");
        PlayerPrefs.DeleteKey("sfxValue");

        //Game data
        PlayerPrefs.DeleteKey("selectedLanguage");
        PlayerPrefs.DeleteKey("completedRandomMissions");
        PlayerPrefs.DeleteKey("TotalFiresAmount");
        PlayerPrefs.DeleteKey("TotalVictimsAmount");
        PlayerPrefs.DeleteKey("lastPassedLevel");
        for (int missionNumber = 0; missionNumber < (int)Missions.Last; missionNumber++)
        {
            Missions mmi = (Missions)missionNumber;
            PlayerPrefs.DeleteKey("Level_" + mmi + "_passed");
            PlayerPrefs.DeleteKey("Level_" + mmi + "_passedDate");
            PlayerPrefs.DeleteKey("Level_" + mmi + "_passTime");
        }

        PlayerPrefs.SetString("selectedLanguage", selectedLanguage);

        foreach (var item in powerups)
        {
            PlayerPrefs.SetInt(item.Key + "_amount", item.Value);
        }

        PlayerPrefs.Save();

        //then load main menu again
        this.softCurrentAmountLabel.text = CurrencyUtility.GetSoftCurrencyValue().ToString();
        arguments.firstRun = true;
        Application.LoadLevel(1);
    }


    private void ResetAllDataCancelled(ConfirmDialog dlg)
    {
        dlg.dialogCancelled -= this.ResetAllDataCancelled;
        dlg.dialogOk -= this.ResetAllDataConfirmed;
    }

    /// <summary>
    /// Adds 100 soft currency and refreshes the label.
    /// </summary>
    public void GiveCurrency()
    {
        CurrencyUtility.AdjustSoftCurrencyAmount(100);
        softCurrentAmountLabel.text = CurrencyUtility.GetSoftCurrencyValue().ToString();
    }

    /// <summary>
    /// A last passed level of 2 moves LoadMissionButtons and QuickPlayPressed off the tutorial
    /// path; the menu scene is then reloaded.
    /// </summary>
    public void SkipTutorial()
    {
        PlayerPrefs.SetInt("lastPassedLevel", 2);
        this.arguments.firstRun = true;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Static entry point for scale changes. It stops any tween and rotates to Main on the first
    /// run (clearing that flag) or to the mission view otherwise; it does nothing while no menu
    /// exists.
    /// </summary>
    public static void ScaleChanged()
    {
        if (instance != null)
        {
            instance.KillCameraTween();
            instance.rotating = false;
            if (instance.arguments.firstRun)
            {
                instance.arguments.firstRun = false;
                instance.RotateTo(0f);
            }
            else
            {
                for (int i = 0; i < instance.menuViews.Length; ++i)
                {
                    if (instance.menuViews[i].view == MenuRotator.ViewStates.Mission)
                    {
                        instance.RotateTo(instance.menuViews[i].rotationIn3d);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the confirm prefab as a child of this object through NGUITools and returns its
    /// dialog; callers attach their own handlers.
    /// </summary>
    public ConfirmDialog LaunchConfirmView()
    {
        GameObject prefab = NGUITools.AddChild(gameObject, confirmPrefab);
        return prefab.GetComponent<ConfirmDialog>();
    }

    /// <summary>
    /// Opens the rank popup in its normal layout and stores the current rank, so the next
    /// InitializeRank sees no promotion.
    /// </summary>
    public void RankClicked()
    {
        this.rankNormalParent.SetActive(true);
        this.rankPromotionParent.SetActive(false);
        PlayerPrefs.SetInt("previousRank", this.currentRank);
        this.rankParent.gameObject.SetActive(true);
    }

    public void RankClosed()
    {
        this.rankParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the flag, resets selectedLevel to region 0 when the player is past the tutorial,
    /// rebuilds the list from the stored lastPlayedLevel, and shows or clears the trial label.
    /// </summary>
    public void TrialModeChanged(bool mode)
    {
        isTrialMode = mode;
        if (isTrialMode && PlayerPrefs.GetInt("lastPassedLevel", 0) >= 2)
        {
            //Go back to first level/region
            this.selectedLevel = 0;
        }
        this.LoadMissionButtons(PlayerPrefs.GetInt("lastPlayedLevel", 1));

        if (isTrialMode)
        {
            this.trialModeLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "TRIAL_MODE");
        }
        else
        {
            this.trialModeLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// The flag is kept even when no menu exists; Awake applies it later.
    /// </summary>
    public static void SetTrialMode(bool trial)
    {
        isTrialMode = trial;

        if (instance != null)
        {
            instance.TrialModeChanged(trial);
        }
    }

    /// <summary>
    /// Asks whether to open the store; acceptance raises GoToMarkeplace with false.
    /// </summary>
    public void PromptGoToMarketplace()
    {
        ConfirmDialog dialog = this.LaunchConfirmView();
        dialog.dialogCancelled += this.GoToMarketplaceCancelled;
        dialog.dialogOk += this.GoToMarketplaceAccepted;
        dialog.dialogText.SetLocalizedText(LocalizationSheets.Sheet.Menus, "TRIAL_MODE_GO_TO_SHOP");
    }

    public void GoToMarketplaceAccepted(ConfirmDialog dlg)
    {
        dlg.dialogCancelled -= this.GoToMarketplaceAccepted;
        dlg.dialogOk -= this.GoToMarketplaceCancelled;
        if (GoToMarkeplace != null)
        {
            GoToMarkeplace(false);
        }
    }

    public void GoToMarketplaceCancelled(ConfirmDialog dlg)
    {
        dlg.dialogCancelled -= this.GoToMarketplaceAccepted;
        dlg.dialogOk -= this.GoToMarketplaceCancelled;
    }

    /// <summary>
    /// Prompts only when a menu exists, but returns the trial flag either way.
    /// </summary>
    public static bool CheckTrialMode()
    {
        if (instance != null)
        {
            if (isTrialMode)
            {
                instance.PromptGoToMarketplace();
            }
            return isTrialMode;
        }
        return isTrialMode;
    }

    /// <summary>
    /// Fills the localized share text with total fires and victims and passes it to ShareResults
    /// when a listener is attached.
    /// </summary>
    public void Share()
    {
        string message = string.Format(Language.Get("LIVE_TILE_TEXT", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), PlayerPrefs.GetInt("TotalFiresAmount", 0), PlayerPrefs.GetInt("TotalVictimsAmount", 0));
        if (ShareResults != null)
        {
            ShareResults(message);
        }
    }

    /// <summary>
    /// Names the stored rank plus one, padded to two digits like InitializeRank's title key: a
    /// stored 4 shares RANK_TITLE_05.
    /// </summary>
    public void ShareRankToFacebook()
    {
        this.rankParent.gameObject.SetActive(false);
        int previousRank = PlayerPrefs.GetInt("previousRank", 0);
        previousRank++;
        string diffName = string.Empty;
        if (previousRank < 10)
        {
            diffName += "0";
        }
        diffName += previousRank.ToString();
        string caption = Language.Get("MISSION_SHARE_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));

        string picture = Language.Get("RANK_PROMOTION", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
        string name = string.Format(Language.Get("SHARE_RANK_FB", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), (Language.Get("RANK_TITLE_" + diffName, LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus))));
        FBWrapper.ShowShareDialog(IxberioStatics.linkToGame, caption, picture, name, null, null);
    }
    public void ResetTruckUpgradeData()
    {
        this.GetUpgradeInfoView().ResetTruckInfos();
    }
    #endregion
    #region INAPP_PURCHASE
    /// <summary>
    /// Assigned in the inspector; Awake closes it and the Open and Close methods toggle the
    /// component, its panel and its parent together.
    /// </summary>
    public InAppPurchaseDialog iApDialog = null;
    public GameObject rankShareButton;
    public GameObject recommendationIconsTutorialObject;
    public ScaleHighlight currencyHighlight;

    /// <summary>
    /// Enables all three dialog parts, then asks for the purchasable items.
    /// </summary>
    public void OpenInAppDialog()
    {
        this.iApDialog.enabled = true;
        this.iApDialog.myPanel.enabled = true;
        this.iApDialog.iapParent.SetActive(true);
        InAppPurchaseDialog.GetInApps();
    }

    public void CloseIapDialog()
    {
        this.iApDialog.enabled = false;
        this.iApDialog.myPanel.enabled = false;
        this.iApDialog.iapParent.SetActive(false);
    }
    #endregion
    #region GAME_MODE
    #region FIELDS
    public GameModeFader gameModeController;

    public NonConsumableContentPurchaseDialog purchaseUpg1Container;

    public CrewSelectionDialog crewSelectionDialog;

    public AudioBase purchaseSfx;

    /// <summary>
    /// Mode in effect; SetGameMode only applies Stormfront when the item is purchased or the call
    /// skips the check.
    /// </summary>
    private GameMode _currentGameMode;
    #endregion
    #region OTHER_METHODS
    /// <summary>
    /// Any call, on or off, marks the currency shop as shown, so Start highlights it automatically
    /// only until the first call.
    /// </summary>
    public void SetCurrencyHighlight(bool active)
    {
        currencyHighlight.IsActive = active;

        if (PlayerPrefs.GetInt("CurrencyShopShowedOnce", 0) == 0)
        {
            PlayerPrefs.SetInt("CurrencyShopShowedOnce", 1);
        }
    }



    public static System.Action GameModeChanged;

    /// <summary>
    /// Picks the mode: the stored selection when unSecure is set or the item is purchased, Vanilla
    /// otherwise (with the DLC button highlighted). It logs a change, fixes the region and engine
    /// for the mode, updates the level arguments and the region and crew objects, fades between
    /// modes, rebuilds the mission list and raises GameModeChanged.
    /// </summary>
    private void SetGameMode(bool unSecure = false)
    {        
        GameMode oldMode = _currentGameMode;
        if (unSecure)
        {
            _currentGameMode = GetSelectedGameMode();
        } else
        if (IsUpg1Purchased())
        {
            HighlightController.Instance.DisableHighlight("DLC_BUTTON");
            _currentGameMode = GetSelectedGameMode();
        }
        else
        {
            HighlightController.Instance.EnableHighlight("DLC_BUTTON");
            _currentGameMode = GameMode.Vanilla;
        }

        if (oldMode != _currentGameMode)
        {
            //Analytics
            FlurryTracker.LogEvent("DLC_MODE_CHANGED_TO_" + _currentGameMode.ToString(),false);
        }

        switch (_currentGameMode)
        {
            case GameMode.Vanilla:
                // Vanilla moves off region 3 to region 0 and replaces engine 3 with engine 2.
                if (selectedLevel == 3)
                {
                    //Force usage of a standard region if the DLC has not been purchased
                    selectedLevel = 0;
                }
                if (PlayerPrefs.GetInt("currentFireEngine", 0) == 3)
                {
                    //Stormfront vehicle was last used, go back to a standard one
                    PlayerPrefs.SetInt("currentFireEngine", 2);
                    this.SetLastCurrentVehicle();
                }

                break;
            case GameMode.Stormfront:
                selectedLevel = 3;
                break;
            default:
                break;
        }

        LevelStartArguments.Instance.GameMode = _currentGameMode;
        regionSelectParent.SetActive(_currentGameMode == GameMode.Vanilla);
        crewSelectionDialog.gameObject.SetActive(_currentGameMode == GameMode.Stormfront);
        gameModeController.SetGameMode(oldMode, _currentGameMode);
        LoadMissionButtons(selectedLevel);
        if (GameModeChanged != null)
        {
            GameModeChanged();
        }
    }

    /// <summary>
    /// Purchased: store Stormfront and apply it with the purchase check. Otherwise the purchase
    /// popup opens and is logged.
    /// </summary>
    public void Upg1ButtonClicked()
    {
        if (IsUpg1Purchased())
        {
            PlayerPrefs.SetInt("SelectedGameMode", (int)GameMode.Stormfront);
            SetGameMode();
        }
        else
        {
            purchaseUpg1Container.gameObject.SetActive(true);
            purchaseUpg1Container.Initialize(GameMode.Stormfront);
            FlurryTracker.LogEvent("DLC_POPUP_SHOWED", false);
        }

    }

    /// <summary>
    /// Stores Vanilla and applies it with the purchase check, which always allows Vanilla.
    /// </summary>
    public void VanillaButtonClicked()
    {
        PlayerPrefs.SetInt("SelectedGameMode", (int)GameMode.Vanilla);
        SetGameMode();

    }

    /// <summary>
    /// Returns Vanilla when no menu exists.
    /// </summary>
    public static GameMode GetCurrentGameMode()
    {
        if (instance == null)
        {
            return GameMode.Vanilla;
        }
        return instance._currentGameMode;
    }

    /// <summary>
    /// The spawned engine is the first child of fireEngine; the result is 0 when nothing is spawned
    /// or that child has no FireEngineInfo.
    /// </summary>
    public int GetFireEngineCrewCapacity()
    {
        if (fireEngine != null && fireEngine.transform.childCount > 0 && fireEngine.transform.GetChild(0).GetComponent<FireEngineInfo>() != null)
        {
            return fireEngine.transform.GetChild(0).GetComponent<FireEngineInfo>().crewCapacity;
        }
        return 0;
    }
    #endregion
    #endregion
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Fragment.RescueMobile;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Tracking;
using UnityEngine;
using Xunit;
using Missions = MissionObjective.Missions;

/// <summary>
/// The main menu as the player drives it: upgrades, the vehicle shop, customizing, the options and
/// the mission map, through the menu scene and the loading screen.
/// </summary>
[Collection("engine")]
public class MenuTests
{
    /// <summary>
    /// Starts a fresh engine with the build scenes, its PlayerPrefs in the given file (a "new
    /// process" when the file was saved before).
    /// </summary>
    string StartProcess(string prefs = null)
    {
        prefs = prefs ?? Rigs.NewPrefsFile();
        Rigs.StartProcess(prefs);
        Scenes.Register();
        return prefs;
    }

    static void OpenMenu()
    {
        Application.LoadLevel(1);
        UnityHost.Run(1f);
    }

    /// <summary>
    /// A tap on the active object of that name, then time for the menu's tweens to settle.
    /// </summary>
    static void Click(string name)
    {
        Click(UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == name));
    }

    static void Click(GameObject go)
    {
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        UnityHost.Run(1f);
    }

    static void ClickTile<T>(Func<T, bool> which) where T : Component
    {
        Click(UnityEngine.Object.FindObjectsOfType<T>().First(which).gameObject);
    }

    static bool IsActive(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name);
    }


    /// <summary>
    /// Without the coins the buy button is disabled: a tap opens no dialog and charges nothing.
    /// </summary>
    [Fact]
    public void UpgradeIsNotSoldWithoutEnoughCoins()
    {
        StartProcess();
        CurrencyUtility.AdjustSoftCurrencyAmount(IxberioStatics.scCostPerUpgrade - 1);
        OpenMenu();

        Click("RightButton");
        Click("RightButton");
        Click("UpgradesButton");
        Click("BuyButton");

        Assert.False(IsActive("OkButton"));
        Assert.Equal(IxberioStatics.scCostPerUpgrade - 1, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(0f, CurrencyUtility.LoadVehicleUpgradeData(0).tankCapacityIncrease);
    }

    [Fact]
    public void LockedFireEngineIsBoughtAndOwnedOneSelected()
    {
        StartProcess();
        CurrencyUtility.AdjustSoftCurrencyAmount(2000);
        OpenMenu();

        Click("RightButton");
        Click("RightButton");
        Click("VehicleShopButton");
        ClickTile<VehicleGridSelecting>(t => t.index == 1);
        Click("BuyButton");
        Click("OkButton");

        Assert.Equal(500, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(1, PlayerPrefs.GetInt("currentFireEngine", 0));
        Assert.Contains("isUnlocked=\"true\"", CurrencyUtility.GetDecryptedStringFromPrefs(IxberioStatics.ffTruckData + 1));

        ClickTile<VehicleGridSelecting>(t => t.index == 0);
        Assert.Equal(PurchaseButton.ButtonMode.Select, UnityEngine.Object.FindObjectOfType<VehicleInfo>().buyButton.Mode);
        Click("BuyButton");

        Assert.Equal(0, PlayerPrefs.GetInt("currentFireEngine", 0));
        Assert.Equal(500, CurrencyUtility.GetSoftCurrencyValue());
    }

    [Fact]
    public void BodyColourAndCostumeAreBoughtAndSelected()
    {
        StartProcess();
        CurrencyUtility.AdjustSoftCurrencyAmount(2 * IxberioStatics.costPerCustomization);
        OpenMenu();

        Click("RightButton");
        Click("RightButton");
        Click("CustomizeButton");
        ClickTile<ColorSelect>(c => c.colorId == (int)CustomizingMenu.UsableColors.Blue);
        Click("BuyButton");
        Click("OkButton");

        Assert.Equal((int)CustomizingMenu.UsableColors.Blue, PlayerPrefs.GetInt("vehicle_Body_Cl", 0));
        Assert.Equal(IxberioStatics.costPerCustomization, CurrencyUtility.GetSoftCurrencyValue());

        ClickTile<ColorSelect>(c => c.colorId == (int)CustomizingMenu.UsableColors.Red);
        Click("BuyButton");
        Assert.Equal((int)CustomizingMenu.UsableColors.Red, PlayerPrefs.GetInt("vehicle_Body_Cl", -1));

        Click("FirefighterTabButton");
        ClickTile<ColorSelect>(c => c.colorId == (int)CustomizingMenu.UnitCustomizations.English);
        Click("BuyButton");
        Click("OkButton");

        Assert.Equal((int)CustomizingMenu.UnitCustomizations.English, PlayerPrefs.GetInt("selectedUnitCustomization", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("English_purhased", 0));
        Assert.Equal(0, CurrencyUtility.GetSoftCurrencyValue());
    }



    /// <summary>
    /// The saved game of a player who has passed these missions, the last of them last.
    /// </summary>
    static void Passed(params Missions[] missions)
    {
        foreach (Missions mission in missions)
        {
            PlayerPrefs.SetInt("Level_" + mission + "_passed", 1);
        }
        PlayerPrefs.SetInt("lastPassedLevel", (int)missions.Last());
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    static bool Pulses(string button)
    {
        return UnityEngine.Object.FindObjectsOfType<ScaleHighlight>().First(h => h.name == button).IsActive;
    }

    [Fact]
    public void LeftAndRightTurnToAFaceAndEscapeFromADeepViewReturnsToIt()
    {
        StartProcess();
        OpenMenu();
        MenuRotator menu = MenuRotator.instance;

        Run("click RightButton", "wait 1");
        Assert.Equal(MenuRotator.ViewStates.Mission, menu.CurrentView);
        Assert.Equal(0f, menu.menuViews.Single(v => v.view == MenuRotator.ViewStates.Mission).transform.localPosition.x, 1);

        Run("click LeftButton", "wait 1", "click LeftButton", "wait 1");
        Assert.Equal(MenuRotator.ViewStates.Upgrades, menu.CurrentView);
        Assert.Equal(0f, menu.menuViews.Single(v => v.view == MenuRotator.ViewStates.Upgrades).transform.localPosition.x, 1);

        Run("click UpgradesButton", "wait 2", "key Escape", "wait 2");
        Assert.Equal(MenuRotator.ViewStates.Upgrades, menu.CurrentView);
        Assert.Equal(360f - IxberioStatics.menuAngle, menu.rotatingObject.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void DragInTheVehicleShopTurnsTheFireEngineUnderTheFinger()
    {
        StartProcess();
        OpenMenu();

        Run("click LeftButton", "wait 1", "click VehicleShopButton", "wait 2");
        Transform engine = MenuRotator.instance.fireEngine.GetComponentInChildren<FireEngineInfo>().transform;
        Run("drag 640 360 740 360");

        Assert.NotEqual(0f, engine.eulerAngles.z);
        Assert.Equal(MenuRotator.ViewStates.UpgradesDeepPurchase, MenuRotator.instance.CurrentView);
    }

    /// <summary>
    /// The info button of a card in the list (the selected card above it has none to tap) selects
    /// its mission; Play loads it, and the loading screen is gone once the mission runs.
    /// </summary>
    [Fact]
    public void ACardOfTheMissionListSelectsItsMissionWhichPlayLoads()
    {
        StartProcess();
        Passed(Missions.Tutorial1, Missions.Tutorial2);
        OpenMenu();

        Run("click RightButton", "wait 1", "click Region0", "wait 1");
        Missions card = UnityEngine.Object.FindObjectsOfType<ButtonMessage>().First(b => b.name == "InfoButton").relatedMission;
        Run("click InfoButton", "wait 1");

        Assert.NotEqual(Missions.None, card);
        Assert.Equal(MissionObjective.GetMissionInfo(card).missionTitle, MenuRotator.instance.missionInfo.titleLabel.text);

        Run("click PlayMissionButton", "wait 3");
        Assert.Equal(card, LevelStartArguments.Instance.startMission);
        Assert.StartsWith("scene Mission", Program.Screen());
        Assert.DoesNotContain("LoadingScreen", Program.Screen());
    }

    [Fact]
    public void AnotherCrewMembersBiographyShows()
    {
        StartProcess();
        OpenMenu();

        Run("click LeftButton", "wait 1", "click BiographiesButton", "wait 1");
        BiographiesMenu biographies = UnityEngine.Object.FindObjectOfType<BiographiesMenu>();
        Assert.Equal("character_face01_large", biographies.mainPortrait.spriteName);

        ClickTile<VehicleGridSelecting>(t => t.index == 1);
        Assert.Equal("character_face02_large", biographies.mainPortrait.spriteName);
        Assert.Equal("flag_uk", biographies.cooLabel.spriteName);
    }

    /// <summary>
    /// A language tile relabels the menu and saves the choice, which the next start reads.
    /// </summary>
    [Fact]
    public void ALanguageTileSwitchesTheMenusTextAndTheChoiceIsKept()
    {
        StartProcess();
        OpenMenu();
        try
        {
            Run("click OptionsButton", "wait 1");
            ClickTile<LanguageSelectionItem>(l => l.languageId == "DE");

            Assert.Equal("Optionen", MenuRotator.instance.menuTitleLabel.text);
            Assert.Equal("DE", PlayerPrefs.GetString("selectedLanguage", string.Empty));
        }
        finally
        {
            Language.SwitchLanguage("EN");
        }
    }

    [Fact]
    public void TheMenuTutorialPulsesTheWayToTheStrengthUpgradeUntilItIsBought()
    {
        StartProcess();
        Passed(Missions.Tutorial1);
        OpenMenu();

        Assert.True(Pulses("LeftButton"));
        Assert.True(Pulses("UpgradesButton"));
        Assert.True(Pulses("DlcButton"));
        Run("click LeftButton", "wait 1", "click UpgradesButton", "wait 2");
        Assert.True(Pulses("FirefighterTabButton"));

        Run("click FirefighterTabButton", "wait 2");
        Assert.True(Pulses("BuyButton"));
        Run("click BuyButton", "wait 1", "click OkButton", "wait 1", "click DeepMenuBackButton", "wait 2");

        Assert.False(Pulses("UpgradesButton"));
        Assert.False(Pulses("LeftButton"));
    }

    /// <summary>
    /// Tutorial2 asks for more strength than an unupgraded crew has: Play jumps to the strength
    /// upgrade, and once the free tutorial upgrade is taken, Play starts it.
    /// </summary>
    [Fact]
    public void Tutorial2OpensWithTheTutorialsFreeStrengthUpgrade()
    {
        StartProcess();
        Passed(Missions.Tutorial1);
        OpenMenu();

        Run("click RightButton", "wait 1", "click PlayMissionButton", "wait 2");
        Assert.Equal(MenuRotator.ViewStates.UpgradesDeepUpgrade, MenuRotator.instance.CurrentView);

        Run("click BuyButton", "wait 1", "click OkButton", "wait 1", "click DeepMenuBackButton", "wait 2");
        Run("click PlayMissionButton", "wait 2");

        Assert.Equal(Missions.Tutorial2, LevelStartArguments.Instance.startMission);
        Assert.Equal(IxberioStatics.LevelOffset + 3 * (int)MissionObjective.Regions.Urban, Application.loadedLevel);
    }

    /// <summary>
    /// The first menu of a start faces the lobby and restores purchases; a menu loaded later (back
    /// from a mission) faces the mission map and restores nothing.
    /// </summary>
    [Fact]
    public void OnlyTheFirstMenuOfAStartFacesTheLobbyAndRestoresPurchases()
    {
        StartProcess();
        OpenMenu();
        Assert.Equal(MenuRotator.ViewStates.Main, MenuRotator.instance.CurrentView);
        Assert.False(LevelStartArguments.Instance.firstRun);

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            OpenMenu();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(MenuRotator.ViewStates.Mission, MenuRotator.instance.CurrentView);
        Assert.DoesNotContain("restore", log.ToString());
    }

    /// <summary>
    /// A random mission preselected by the map starts as a random mission, not as the card picked
    /// before it, whose fixed reward the end screen would pay.
    /// </summary>
    [Fact]
    public void APreselectedRandomMissionStartsAsRandom()
    {
        StartProcess();
        Passed(Missions.Tutorial1, Missions.Tutorial2, Missions.HouseAndVictim_1, Missions.ForrestFire_2, Missions.GasLeak_3,
            Missions.TrashFires_4, Missions.Challenge_car_crash, Missions.Challenge_furniture_fire, Missions.Challenge_Plane_Crash);
        OpenMenu();

        Run("click RightButton", "wait 1", "click Region0", "wait 1");
        Click(UnityEngine.Object.FindObjectsOfType<ButtonMessage>().First(b => b.relatedMission == Missions.Challenge_car_crash).gameObject);
        Run("click Region0", "wait 1", "click PlayMissionButton", "wait 2");

        Assert.True(LevelStartArguments.Instance.startLevelAsRandom);
        Assert.Equal(Missions.None, LevelStartArguments.Instance.startMission);
    }

    [Fact]
    public void QuickPlayAfterTheLastMissionStartsARandomMission()
    {
        StartProcess();
        PlayerPrefs.SetInt("lastPassedLevel", (int)Missions.Last - 1);
        OpenMenu();

        Run("click QuickPlayButton", "wait 2");

        Assert.True(LevelStartArguments.Instance.startLevelAsRandom);
        Assert.StartsWith("scene Mission", Program.Screen());
    }

    /// <summary>
    /// Quick play starts the first open mission once: one more play counted for the rating prompt.
    /// </summary>
    [Fact]
    public void QuickPlayStartsTheFirstOpenMissionOnce()
    {
        StartProcess();
        Passed(Missions.Tutorial1, Missions.Tutorial2);
        OpenMenu();

        Run("click QuickPlayButton", "wait 2");

        Assert.Equal(Missions.HouseAndVictim_1, LevelStartArguments.Instance.startMission);
        Assert.StartsWith("scene Mission", Program.Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("levelsPlayedForRate", 0));
    }

    /// <summary>
    /// The faces, the upgrade, shop and customizing menus, the options' pages, the mission map, the
    /// crew's biographies and the add-on's crew pick, and the rank dialog show text, never a sheet's
    /// key, in German and in English (the map icons' help rows aside).
    /// </summary>
    [Fact]
    public void TheMenusScreensShowNoRawKeys()
    {
        StartProcess();
        PlayerPrefs.SetInt("TotalFiresAmount", 250);
        // Only test code marks the add-on paid; its crew then shows as well.
        Dictionary<string, int> purchases = (Dictionary<string, int>)typeof(Unibiller)
            .GetField("purchaseCounts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        purchases["com.cyderix.upg1"] = 1;
        OpenMenu();

        // Each pass turns from the lobby through the faces and menus back to it; in the add-on's mode
        // the biographies show all nine crew members, and the map the crew pick.
        string[] menus = { "click PageTab(Clone) 2", "click PageTab(Clone) 3", "key Escape", "click RightButton", "click Region0",
            "click RightButton", "click UpgradesButton", "click FirefighterTabButton", "click DeepMenuBackButton", "click VehicleShopButton",
            "click DeepMenuBackButton", "click CustomizeButton", "click FirefighterTabButton", "click DeepMenuBackButton", "click DlcButton",
            "click BiographiesButton" };
        IEnumerable<string> crew = Enumerable.Range(1, 9).Select(i => "click VehicleTile(Clone) " + i)
            .Concat(new[] { "key Escape", "click LeftButton" }).Concat(Enumerable.Range(1, 8).Select(i => "click CrewItem(Clone) " + i));
        string[] rank = { "click VanillaButton", "click RankButton", "click RankCloseButton", "click LeftButton" };
        string screens = Program.Screen();
        try
        {
            foreach (string language in new[] { "DE", "EN" })
            {
                Run("click OptionsButton", "wait 1");
                ClickTile<LanguageSelectionItem>(l => l.languageId == language);
                foreach (string step in menus.Concat(crew).Concat(rank))
                {
                    Run(step, "wait 2");
                    screens += Program.Screen();
                }
            }
        }
        finally
        {
            purchases.Remove("com.cyderix.upg1");
            Language.SwitchLanguage("EN");
        }

        Assert.Contains("label RankTitle: Firefighter", screens);
        Assert.Contains("label NameLabel: ", screens);
        Assert.DoesNotMatch(new Regex(@"^(?!sprite ).*\b(?!HELP_(SF_)?ICON_)[A-Z][A-Z0-9]*_[A-Z0-9_]+\b", RegexOptions.Multiline), screens);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Fragment.RescueMobile;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.IAP;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Tracking;
using UnityEngine;
using Xunit;

/// <summary>
/// The power-up store, the paid add-on gate, tracking and the language choice.
/// </summary>
[Collection("engine")]
public class StoreTests
{
    /// <summary>
    /// The in-mission power-up bar as a mission scene holds it, with its store prefab.
    /// </summary>
    static SingleUsePowerUps BuildPowerUpBar()
    {
        SingleUsePowerUps powerUps = null;
        UnityHost.Build(() =>
        {
            GameObject categoryPrefab = UnityHost.CreatePrefab("InAppCategory");
            InAppCategory category = categoryPrefab.AddComponent<InAppCategory>();
            category.icon = Rigs.Child<UISprite>(categoryPrefab, "Icon");
            category.background = Rigs.Child<UISprite>(categoryPrefab, "Background");

            GameObject itemPrefab = UnityHost.CreatePrefab("InAppItem");
            InAppItem item = itemPrefab.AddComponent<InAppItem>();
            item.priceLabel = Rigs.Child<UILabel>(itemPrefab, "Price");
            item.amountLabel = Rigs.Child<UILabel>(itemPrefab, "Amount");
            item.topSellerObj = Rigs.Child(itemPrefab, "TopSeller");

            GameObject dialogPrefab = UnityHost.CreatePrefab("InAppDialog");
            InAppPurchaseDialog dialog = dialogPrefab.AddComponent<InAppPurchaseDialog>();
            dialog.myPanel = dialogPrefab.AddComponent<UIPanel>();
            dialog.iapParent = Rigs.Child(dialogPrefab, "Content");
            dialog.categoryGrid = Rigs.Child<UIGrid>(dialog.iapParent, "Categories");
            dialog.itemGrid = Rigs.Child<UIGrid>(dialog.iapParent, "Items");
            dialog.categoryPrefab = categoryPrefab;
            dialog.itemPrefab = itemPrefab;

            GameObject bar = new GameObject("PowerUps");
            powerUps = bar.AddComponent<SingleUsePowerUps>();
            powerUps.okButton = Rigs.Child<UIWidget>(bar, "Ok");
            powerUps.cancelButton = Rigs.Child<UIWidget>(bar, "Cancel");
            powerUps.copterIcon = Rigs.Child(bar, "Copter");
            powerUps.turretIcon = Rigs.Child(bar, "Turret");
            powerUps.extinguisherIcon = Rigs.Child(bar, "Extinguisher");
            powerUps.copterLabel = Rigs.Child<UILabel>(bar, "CopterAmount");
            powerUps.turretLabel = Rigs.Child<UILabel>(bar, "TurretAmount");
            powerUps.extinguisherLabel = Rigs.Child<UILabel>(bar, "ExtinguisherAmount");
            powerUps.inAppParentPrefab = dialogPrefab;
        });
        UnityHost.Step();
        return powerUps;
    }

    [Fact]
    public void EmptyPowerUpOpensTheStoreAndPausesUntilClosedWithNothingGranted()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        SingleUsePowerUps powerUps = BuildPowerUpBar();
        InAppPurchaseDialog dialog = powerUps.GetComponentInChildren<InAppPurchaseDialog>(true);
        Assert.False(dialog.gameObject.activeSelf);

        powerUps.ExtinguisherClicked();

        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(3, dialog.categoryGrid.GetComponentsInChildren<InAppCategory>().Length);
        InAppItem[] packs = dialog.itemGrid.GetComponentsInChildren<InAppItem>();
        Assert.Equal(3, packs.Length);

        // Billing answers unpaid: buying a pack fails and grants nothing.
        packs[0].Clicked();
        dialog.CloseClicked();

        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("IncreaseExtinguisher_amount", 0));
    }

    [Fact]
    public void UsedPowerUpLowersItsSavedCounter()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        PlayerPrefs.SetInt("IncreaseExtinguisher_amount", 2);
        SingleUsePowerUps powerUps = BuildPowerUpBar();

        powerUps.ExtinguisherClicked();

        Assert.Equal(1, PlayerPrefs.GetInt("IncreaseExtinguisher_amount", 0));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(powerUps.GetComponentInChildren<InAppPurchaseDialog>(true).gameObject.activeSelf);
    }

    /// <summary>
    /// A saved game left in the add-on's mode: the store answers a frame after the menu asks, and
    /// without a purchase the menu falls back to Vanilla, so Quick play loads a Vanilla mission.
    /// </summary>
    [Fact]
    public void SavedAddOnModeStartsInVanillaUntilTheAddOnIsPaid()
    {
        string prefs = Rigs.NewPrefsFile();
        Action addOnMode = () => PlayerPrefs.SetInt("SelectedGameMode", (int)MenuRotator.GameMode.Stormfront);
        NewBillingProcess();
        PlayerTests.Start(prefs, addOnMode);

        Assert.Equal(MenuRotator.GameMode.Vanilla, LevelStartArguments.Instance.GameMode);
        Program.Run("click QuickPlayButton");
        Program.Run("wait 2");
        Assert.True(Application.loadedLevel >= IxberioStatics.LevelOffset);
        Assert.Equal(MenuRotator.GameMode.Vanilla, LevelStartArguments.Instance.GameMode);
        Assert.True(LevelStartArguments.Instance.startMission < MissionObjective.Missions.Storm_mission1);

        // Only a test may mark the add-on paid; the saved mode then holds.
        Dictionary<string, int> purchases = (Dictionary<string, int>)typeof(Unibiller)
            .GetField("purchaseCounts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        purchases["com.cyderix.upg1"] = 1;
        try
        {
            NewBillingProcess();
            PlayerTests.Start(prefs, addOnMode);
            Assert.Equal(MenuRotator.GameMode.Stormfront, LevelStartArguments.Instance.GameMode);
        }
        finally
        {
            purchases.Remove("com.cyderix.upg1");
        }
    }

    /// <summary>
    /// A new process: the store has not answered yet.
    /// </summary>
    static void NewBillingProcess()
    {
        typeof(Unibiller).GetProperty("Initialised").SetValue(null, false);
    }

    /// <summary>
    /// Analytics switched off in the options stay off at the next start: no session is started and
    /// no event reaches the tracker.
    /// </summary>
    [Fact]
    public void TrackingSwitchedOffInTheOptionsSendsNothingAtTheNextStart()
    {
        string prefs = Rigs.NewPrefsFile();
        PlayerTests.Start(prefs, null);
        Program.Run("click OptionsButton");
        Program.Run("wait 1");
        Program.Run("click AnalyticsButton");
        Program.Run("quit");
        Assert.Equal(0, PlayerPrefs.GetInt("enableTracking", 1));

        // A new process has started no session yet.
        typeof(FlurryTracker).GetField("sessionStarted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        TextWriter original = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            PlayerTests.Start(prefs, null);
            Program.Run("click QuickPlayButton");
            Program.Run("wait 2");
        }
        finally
        {
            Console.SetOut(original);
        }
        Assert.DoesNotContain("TRACKING", log.ToString());
    }

    [Fact]
    public void SwitchingTheLanguageSavesItAndRelabels()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        UILabel title = null;
        LanguageChanger changer = null;
        UnityHost.Build(() =>
        {
            GameObject itemPrefab = UnityHost.CreatePrefab("LanguageItem");
            LanguageSelectionItem item = itemPrefab.AddComponent<LanguageSelectionItem>();
            item.label = Rigs.Child<UILabel>(itemPrefab, "Name");
            item.selectedSprite = Rigs.Child<UISprite>(itemPrefab, "Selected");

            GameObject options = new GameObject("Languages");
            changer = options.AddComponent<LanguageChanger>();
            changer.grid = Rigs.Child<UIGrid>(options, "Grid");
            changer.scrollView = Rigs.Child<UIScrollView>(options, "Scroll");
            changer.languageSelectPrefab = itemPrefab;

            title = new GameObject("Title").AddComponent<UILabel>();
            title.gameObject.AddComponent<LocalizedLabel>().Key = "MENU_TITLE_OPTIONS";
        });
        try
        {
            UnityHost.Step();
            Assert.Equal("Options", title.text);

            LanguageSelectionItem german = null;
            foreach (LanguageSelectionItem item in changer.grid.GetComponentsInChildren<LanguageSelectionItem>())
            {
                if (item.languageId == "DE")
                {
                    german = item;
                }
            }
            Assert.Equal("Deutsch", german.label.text);
            german.Clicked();

            Assert.Equal("DE", PlayerPrefs.GetString("selectedLanguage", string.Empty));
            Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
            Assert.Equal("Optionen", title.text);
        }
        finally
        {
            Language.SwitchLanguage("EN");
        }
    }
}

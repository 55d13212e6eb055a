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
/// The paid add-on gate and tracking.
/// </summary>
[Collection("engine")]
public class StoreTests
{
    /// <summary>
    /// A saved game left in the add-on's mode: the store answers at the end of the frame in which
    /// the menu asks, and without a purchase the menu falls back to Vanilla, so Quick play on the
    /// menu's first frame loads a Vanilla mission.
    /// </summary>
    [Fact]
    public void SavedAddOnModeStartsInVanillaUntilTheAddOnIsPaid()
    {
        string prefs = Rigs.NewPrefsFile();
        Action addOnMode = () => PlayerPrefs.SetInt("SelectedGameMode", (int)MenuRotator.GameMode.Stormfront);
        NewBillingProcess();
        Rigs.StartProcess(prefs);
        addOnMode();
        Scenes.Register();
        Application.LoadLevel(0);
        while (UnityEngine.Object.FindObjectOfType<MenuRotator>() == null)
        {
            UnityHost.Step();
        }
        UnityHost.Step();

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
}

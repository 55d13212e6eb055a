using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using UnityEngine;
using Xunit;

/// <summary>
/// The game from the start, driven only by the host's commands as a player types them: splash,
/// menu, a mission played and won, its coins spent on an upgrade, and both kept for the next start;
/// the n-th of same-named widgets, a drag over a slider, and input that ends without quit.
/// </summary>
[Collection("engine")]
public class PlayerTests
{
    [Fact]
    public void MissionWonFromTheStartPaysCoinsThatBuyAnUpgradeKeptForTheNextStart()
    {
        string prefs = Rigs.NewPrefsFile();
        Start(prefs, () =>
        {
            // The saved game of a player who has passed both tutorials and kept 80 coins.
            CurrencyUtility.AdjustSoftCurrencyAmount(80);
            PlayerPrefs.SetInt("lastPassedLevel", (int)MissionObjective.Missions.Tutorial2);
            PlayerPrefs.SetInt("Level_" + MissionObjective.Missions.Tutorial1 + "_passed", 1);
            PlayerPrefs.SetInt("Level_" + MissionObjective.Missions.Tutorial2 + "_passed", 1);
        });
        Assert.Equal("triangleMenu", Application.loadedLevelName);

        Program.Run("click RightButton");
        Program.Run("wait 1");
        Program.Run("click Region0");
        Program.Run("wait 1");
        MissionInfo[] cards = UnityEngine.Object.FindObjectsOfType<MissionInfo>().Where(c => c.name == "MissionButton").ToArray();
        Assert.False(cards.Single(c => c.infoBtnMessage.relatedMission == MissionObjective.Missions.HouseAndVictim_1).lockedLabel.gameObject.activeSelf);
        Assert.True(cards.Single(c => c.infoBtnMessage.relatedMission == MissionObjective.Missions.ForrestFire_2).lockedLabel.gameObject.activeSelf);
        Program.Run("click PlayMissionButton");
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Program.Run("wait 1");
        Assert.Equal(IxberioStatics.LevelOffset, Application.loadedLevel);
        Assert.Equal(MissionObjective.Missions.HouseAndVictim_1, LevelStartArguments.Instance.startMission);

        Program.Run("click StartMission");
        Program.Run("wait 3");
        Fire fire = UnityEngine.Object.FindObjectOfType<Fire>();
        VictimObject victim = UnityEngine.Object.FindObjectOfType<VictimObject>();
        Program.Run("tap " + Screen(GameObject.FindWithTag("FireEngine").transform.position));
        Program.Run("click Disembark");
        Firefighter[] crew = StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
        Assert.Equal(2, crew.Length);

        Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(fire.transform.position + new Vector3(-2.5f, 0, 0)));
        Program.Run("wait 4");
        Program.Run("click Extinguish");
        Program.Run("wait 3");
        Assert.False(fire.IsBurning);

        Program.Run("drag " + Screen(crew[1].Position) + " " + Screen(victim.transform.position + new Vector3(1.5f, 0, 0)));
        Program.Run("wait 5");
        Program.Run("click PickUpVictim");
        Program.Run("wait 3");
        Assert.True(victim.IsCarried);
        Program.Run("drag " + Screen(crew[1].Position) + " " + Screen(GameObject.Find("RescueArea").transform.position + new Vector3(2.5f, 0, 0)));
        Program.Run("wait 20");

        Assert.Contains("label TotalScoreValue: 30", Program.Screen());
        Assert.Equal(110, CurrencyUtility.GetSoftCurrencyValue());
        Assert.True(PlayerPrefs.GetInt("Level_HouseAndVictim_1_passTime", 0) > 0);

        Program.Run("key Escape");
        Program.Run("wait 1");
        Assert.Equal("triangleMenu", Application.loadedLevelName);
        // The menu comes back facing the mission map, one turn from the upgrades.
        Program.Run("click RightButton");
        Program.Run("wait 1");
        Program.Run("click UpgradesButton");
        Program.Run("wait 1");
        Program.Run("click BuyButton");
        Program.Run("wait 1");
        Program.Run("click OkButton");
        Program.Run("wait 1");
        Program.Run("click DeepMenuBackButton");
        Program.Run("wait 1");

        Start(prefs, null);
        Assert.Equal("triangleMenu", Application.loadedLevelName);
        Assert.Contains("label CurrencyLabel: " + (110 - IxberioStatics.scCostPerUpgrade), Program.Screen());
        Assert.Equal(110 - IxberioStatics.scCostPerUpgrade, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(IxberioStatics.increasePrecentage, CurrencyUtility.LoadVehicleUpgradeData(0).tankCapacityIncrease, 4);
        Assert.Equal(1, PlayerPrefs.GetInt("Level_HouseAndVictim_1_passed", 0));
    }

    [Fact]
    public void ClickWithANumberTakesTheNthActiveObjectOfThatName()
    {
        Start(Rigs.NewPrefsFile(), null);
        Program.Run("click OptionsButton");
        Program.Run("wait 1");
        Program.Run("click PageTab(Clone) 2");
        Program.Run("wait 1");

        OptionsMenuPage[] pages = UnityEngine.Object.FindObjectOfType<OptionsMenuPaging>().pages;
        Assert.Equal(new[] { false, true, false }, pages.Select(p => p.gameObject.activeSelf).ToArray());
    }

    /// <summary>
    /// NGUI's camera hands the drag to the slider under the finger: the music bar (400 pixels wide)
    /// moved a quarter to the left, the sound bar left alone, both kept for the next start; the
    /// music plays at that volume in the menu and in the next mission.
    /// </summary>
    [Fact]
    public void DragOverTheMusicSliderSetsTheVolumeKeptForTheNextStart()
    {
        string prefs = Rigs.NewPrefsFile();
        Start(prefs, null);
        Program.Run("click OptionsButton");
        Program.Run("wait 1");
        Program.Run("drag 740 460 640 460");
        Program.Run("wait 1");
        Assert.Equal(0.75f, GameObject.FindWithTag("MUSIC_SOURCE").GetComponent<AudioSource>().volume, 3);
        Program.Run("quit");

        Start(prefs, null);
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("musicValue", 1f), 3);
        Assert.Equal(1f, PlayerPrefs.GetFloat("sfxValue", 1f));
        Program.Run("click QuickPlayButton");
        Program.Run("wait 2");
        Assert.StartsWith("scene Mission", Program.Screen());
        Assert.Equal(0.75f, GameObject.FindWithTag("MUSIC_SOURCE").GetComponent<AudioSource>().volume, 3);
    }

    /// <summary>
    /// The player's own process, whose input ends without quit after two commands that lack what
    /// they need: it says what is wrong, goes on, and quits as quit does, so the upgrade it bought
    /// (written as the app quits) is there at the next start.
    /// </summary>
    [Fact]
    public void InputThatEndsWithoutQuitKeepsTheBoughtUpgrade()
    {
        string prefs = Rigs.NewPrefsFile();
        Rigs.StartProcess(prefs);
        CurrencyUtility.AdjustSoftCurrencyAmount(IxberioStatics.scCostPerUpgrade);
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.Environment["UNITY_PLAYERPREFS"] = prefs;
        string errors;
        using (Process player = Process.Start(start))
        {
            player.StandardInput.Write("wait 10\nclick RightButton\nwait 1\nclick RightButton\nwait 1\nclick UpgradesButton\nwait 1\n"
                + "click BuyButton\nwait 1\nclick OkButton\nwait 1\nwait\nkey Foo\n");
            player.StandardInput.Close();
            player.StandardOutput.ReadToEndAsync();
            errors = player.StandardError.ReadToEnd();
            player.WaitForExit();
            Assert.Equal(0, player.ExitCode);
        }

        Assert.Contains("missing or unreadable number: wait", errors);
        Assert.Contains("unknown key: key Foo", errors);
        Start(prefs, null);
        Assert.Equal(0, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(IxberioStatics.increasePrecentage, CurrencyUtility.LoadVehicleUpgradeData(0).tankCapacityIncrease, 4);
    }

    /// <summary>
    /// A start of the program (Program.Main) on the given saved data, up to the main menu.
    /// </summary>
    internal static void Start(string prefs, Action savedGame)
    {
        Rigs.StartProcess(prefs);
        if (savedGame != null)
        {
            savedGame();
        }
        Scenes.Register();
        Application.LoadLevel(0);
        Program.Run("wait 10");
    }

    /// <summary>
    /// Where a point of the level is on the screen, as the command's "x y".
    /// </summary>
    static string Screen(Vector3 world)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        return point.x.ToString(CultureInfo.InvariantCulture) + " " + point.y.ToString(CultureInfo.InvariantCulture);
    }
}

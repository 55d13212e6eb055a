using System;
using Fragment.RescueMobile;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved player data: coins, encrypted values, fire truck stats and the start arguments that a
/// mission takes from the menu.
/// </summary>
[Collection("engine")]
public class CoreDataTests
{
    [Fact]
    public void CoinsEarnedAndSpentAreReadBackInANewProcess()
    {
        string prefs = Rigs.NewPrefsFile();
        Rigs.StartProcess(prefs);
        int changes = 0;
        Action counter = () => changes++;
        CurrencyUtility.SoftCurrencyAmountChanged += counter;
        CurrencyUtility.AdjustSoftCurrencyAmount(250);
        CurrencyUtility.AdjustSoftCurrencyAmount(-IxberioStatics.costPerCustomization);
        CurrencyUtility.SoftCurrencyAmountChanged -= counter;

        Rigs.StartProcess(prefs);

        Assert.Equal(2, changes);
        Assert.Equal(250 - IxberioStatics.costPerCustomization, CurrencyUtility.GetSoftCurrencyValue());
    }

    /// <summary>
    /// The upgrade menu only charges when this says the balance covers the price.
    /// </summary>
    [Fact]
    public void NotEnoughCoinsWhenThePriceIsAboveTheBalance()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        CurrencyUtility.AdjustSoftCurrencyAmount(99);

        Assert.False(CurrencyUtility.CheckIfEnoughSoftCurrency(100));
        Assert.True(CurrencyUtility.CheckIfEnoughSoftCurrency(99));
    }

    [Fact]
    public void EncryptedValueReadsBackButIsNotStoredAsPlainText()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        string plain = 0.3f.ToString();

        CurrencyUtility.EncryptValueToPrefs("unitStr", plain);

        Assert.Equal(plain, CurrencyUtility.GetDecryptedStringFromPrefs("unitStr"));
        Assert.Equal(0.3f, CurrencyUtility.GetFloat("unitStr"));
        string raw = PlayerPrefs.GetString("unitStr", string.Empty);
        Assert.NotEqual(string.Empty, raw);
        Assert.DoesNotContain(plain, raw);
        Assert.Equal(0f, CurrencyUtility.GetFloat("unitBL", 0f));
    }

    [Fact]
    public void FireTruckStatsAreSavedAndLoadedByFireEngineInfo()
    {
        string prefs = Rigs.NewPrefsFile();
        Rigs.StartProcess(prefs);
        FireEngineInfo first = NewTruckInfo(2, 300, 1000);
        first.currentInfo.power = 450;
        first.currentInfo.tankSize = 1800;
        first.currentInfo.isUnlocked = true;
        first.StoreValues();
        CurrencyUtility.StoreVehicleUpgradeData(2, new IxberioStatics.FireTruckUpgradeData { tankCapacityIncrease = 0.2f });
        PlayerPrefs.Save();

        Rigs.StartProcess(prefs);
        FireEngineInfo second = NewTruckInfo(2, 300, 1000);

        Assert.Equal(450, second.power);
        Assert.Equal(1800, second.tankSize);
        Assert.True(second.isUnlocked);
        Assert.Equal(1800f, second.WaterAmount);
        Assert.Equal(0.2f, second.upgrades.tankCapacityIncrease);
    }

    /// <summary>
    /// A truck info as the scene holds it: inspector values set before Awake runs.
    /// </summary>
    static FireEngineInfo NewTruckInfo(int id, int power, int tankSize)
    {
        GameObject truck = new GameObject("FireTruck");
        truck.SetActive(false);
        FireEngineInfo info = truck.AddComponent<FireEngineInfo>();
        info.id = id;
        info.power = power;
        info.tankSize = tankSize;
        truck.SetActive(true);
        return info;
    }

    [Fact]
    public void StartArgumentsSurviveTheLoadOfTheMissionScene()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        UnityHost.RegisterScene(0, "TestMenu", () => new GameObject("menuPanel"));
        UnityHost.RegisterScene(1, "TestMission", () => new GameObject("missionMap"));
        Application.LoadLevel(0);
        UnityHost.Step();

        LevelStartArguments chosen = LevelStartArguments.Instance;
        chosen.GameMode = MenuRotator.GameMode.Stormfront;
        chosen.startMission = MissionObjective.Missions.Storm_mission1;
        chosen.sceneNumber = 1;
        Application.LoadLevel(1);
        UnityHost.Step();

        Assert.Null(GameObject.Find("menuPanel"));
        Assert.NotNull(GameObject.Find("missionMap"));
        Assert.Same(chosen, LevelStartArguments.Instance);
        Assert.Equal(MenuRotator.GameMode.Stormfront, LevelStartArguments.Instance.GameMode);
        Assert.Equal(MissionObjective.Missions.Storm_mission1, LevelStartArguments.Instance.startMission);
        Assert.Equal(1, LevelStartArguments.Instance.sceneNumber);
    }
}

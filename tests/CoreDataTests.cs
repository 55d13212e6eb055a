/*
 * Checks that values written through CurrencyUtility are stored in PlayerPrefs in a form that does
 * not contain the plain text yet read back unchanged, and that FireEngineInfo saves a truck's
 * stats and loads them again in a new process. Each test starts the engine on a fresh prefs file.
 * The second test saves PlayerPrefs, starts again on the same file and builds a new truck, whose
 * loaded values then replace the inspector values it was given.
 */
using Fragment.RescueMobile;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved player data: encrypted values and fire truck stats.
/// </summary>
[Collection("engine")]
public class CoreDataTests
{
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
        // A key that was never written gives back the default passed in, here 0.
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
        // The upgrade data is stored under the truck id 2 on its own, and the reloaded truck reads
        // it into upgrades.
        CurrencyUtility.StoreVehicleUpgradeData(2, new IxberioStatics.FireTruckUpgradeData { tankCapacityIncrease = 0.2f });
        // Save writes the file, so the restart below reads these values instead of an empty store.
        PlayerPrefs.Save();

        Rigs.StartProcess(prefs);
        FireEngineInfo second = NewTruckInfo(2, 300, 1000);

        Assert.Equal(450, second.power);
        Assert.Equal(1800, second.tankSize);
        Assert.True(second.isUnlocked);
        // WaterAmount follows the loaded tank size of 1800, not the 1000 set in the inspector.
        Assert.Equal(1800f, second.WaterAmount);
        Assert.Equal(0.2f, second.upgrades.tankCapacityIncrease);
    }

    /// <summary>
    /// A truck info as the scene holds it: inspector values set before Awake runs.
    /// </summary>
    static FireEngineInfo NewTruckInfo(int id, int power, int tankSize)
    {
        GameObject truck = new GameObject("FireTruck");
        // Unity delays Awake on a component added to an inactive object until the object is
        // activated, so id, power and tankSize are already set when Awake runs at SetActive(true).
        truck.SetActive(false);
        FireEngineInfo info = truck.AddComponent<FireEngineInfo>();
        info.id = id;
        info.power = power;
        info.tankSize = tankSize;
        truck.SetActive(true);
        return info;
    }
}

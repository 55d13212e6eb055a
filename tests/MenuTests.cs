using System;
using System.IO;
using System.Linq;
using Fragment.RescueMobile;
using Fragment.RescueMobile.GUI;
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
    static string StartProcess(string prefs = null)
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
}

using System;
using System.Globalization;
using System.IO;
using Fragment.RescueMobile.GUI;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved data that the menu reads: migrated from an older data version, or saved under another
/// number format.
/// </summary>
[Collection("engine")]
public class MigrationTests
{
    /// <summary>
    /// The save-data migration (data version 3 to 4) turns the stored first-run date into an
    /// OADate number under the key that the news and purchase screens read.
    /// </summary>
    [Fact]
    public void MenuMigrationStoresTheFirstRunDateWhereItsReadersLook()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        PlayerPrefs.SetInt("serializedDataVersion", 3);
        PlayerPrefs.SetString("firstRunDate", new DateTime(2025, 3, 1).ToString());

        Scenes.Register();
        Application.LoadLevel(1);

        double stored = double.Parse(PlayerPrefs.GetString("firstRunDate", string.Empty));
        Assert.Equal(new DateTime(2025, 3, 1), DateTime.FromOADate(stored));
        Assert.Equal(4, PlayerPrefs.GetInt("serializedDataVersion", 0));
    }

    /// <summary>
    /// A first-run date saved with a decimal point is read on a device whose numbers use a comma:
    /// the menu's news ticker still shows it.
    /// </summary>
    [Fact]
    public void NewsTickerReadsTheFirstRunDateUnderAnotherNumberFormat()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        Rigs.StartProcess(Rigs.NewPrefsFile());
        PlayerPrefs.SetString("firstRunDate", "45000.5");
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Scenes.Register();
            Application.LoadLevel(1);
            UnityHost.Run(3f);

            string date = DateTime.FromOADate(45000.5).ToString(NewsRotator.DateFormat());
            Assert.Contains(UnityEngine.Object.FindObjectOfType<NewsRotator>().GetComponentsInChildren<UILabel>(), l => l.text.Contains(date));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

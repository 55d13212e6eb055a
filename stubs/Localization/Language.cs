// Stand-in for the localization plugin's Language class: reads the sheets of the current language from Resources/Languages/<code>/<sheet>.txt (one "KEY<tab>text" a line).
using System;
using System.Collections.Generic;
using Fragment.RescueMobile.Localization;
using UnityEngine;

public static class Language
{
    private const string SheetFolder = "Languages/";

    private static LocalizationSettings settings;
    private static LanguageCode currentLanguage;
    private static readonly Dictionary<string, Dictionary<string, string>> loadedSheets = new Dictionary<string, Dictionary<string, string>>();

    public static string Get(string key, string sheetTitle)
    {
        string text;
        if (key != null && LoadSheet(sheetTitle).TryGetValue(key, out text))
        {
            return text;
        }
        // A key that the sheet lacks shows as the key itself.
        return key;
    }

    public static IEnumerable<string> GetKeys(string sheetTitle)
    {
        return LoadSheet(sheetTitle).Keys;
    }

    public static IEnumerable<string> GetLanguages()
    {
        List<string> languages = new List<string>();
        foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
        {
            if (HasSheets(code))
            {
                languages.Add(code.ToString());
            }
        }
        return languages;
    }

    public static LanguageCode CurrentLanguage()
    {
        EnsureSettings();
        return currentLanguage;
    }

    public static void SwitchLanguage(string languageId)
    {
        EnsureSettings();
        LanguageCode code = LocalizationSettings.GetLanguageEnum(languageId);
        if (!HasSheets(code))
        {
            Debug.LogError("Language::SwitchLanguage - no sheets for language " + languageId);
            return;
        }
        currentLanguage = code;
        loadedSheets.Clear();
    }

    // The first use picks the language: the player's saved choice, else the system language,
    // else the settings' default.
    private static void EnsureSettings()
    {
        if (settings != null)
        {
            return;
        }
        settings = new LocalizationSettings();
        currentLanguage = LocalizationSettings.GetLanguageEnum(settings.defaultLangCode);
        string saved = PlayerPrefs.GetString("selectedLanguage", string.Empty);
        string system = SystemLanguageCode(Application.systemLanguage);
        if (IsAvailable(saved))
        {
            currentLanguage = LocalizationSettings.GetLanguageEnum(saved);
        }
        else if (settings.useSystemLanguagePerDefault && IsAvailable(system))
        {
            currentLanguage = LocalizationSettings.GetLanguageEnum(system);
        }
    }

    private static bool IsAvailable(string languageId)
    {
        return Enum.IsDefined(typeof(LanguageCode), languageId) && HasSheets((LanguageCode)Enum.Parse(typeof(LanguageCode), languageId));
    }

    private static string SystemLanguageCode(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.English:
                return "EN";
            case SystemLanguage.German:
                return "DE";
            default:
                return string.Empty;
        }
    }

    private static bool HasSheets(LanguageCode code)
    {
        return Resources.Load(SheetFolder + code + "/" + LocalizationSheets.Sheet.Default.GetName()) is TextAsset;
    }

    private static Dictionary<string, string> LoadSheet(string sheetTitle)
    {
        EnsureSettings();
        Dictionary<string, string> sheet;
        if (loadedSheets.TryGetValue(sheetTitle, out sheet))
        {
            return sheet;
        }
        sheet = new Dictionary<string, string>();
        TextAsset asset = Resources.Load(SheetFolder + currentLanguage + "/" + sheetTitle) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Language::LoadSheet - no sheet " + sheetTitle + " for language " + currentLanguage);
        }
        else
        {
            foreach (string line in asset.text.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    sheet[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
        loadedSheets.Add(sheetTitle, sheet);
        return sheet;
    }
}

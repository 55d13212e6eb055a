/*
 * Holds localization sheet titles and language defaults, and maps a language code to the
 * LanguageCode enum.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class LocalizationSettings : UnityEngine.ScriptableObject 
{
	public string[] sheetTitles;
	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";

    public static LanguageCode GetLanguageEnum(string langCode)
    {
        // Uppercasing lets "en" match EN. An unmatched code logs an error and falls back to EN.
        langCode = langCode.ToUpper();
        foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
        {
            if (code.ToString() == langCode)
                return code;
        }
        UnityEngine.Debug.LogError("ERORR: There is no language: [" + langCode + "]");
        return LanguageCode.EN;
    }
}

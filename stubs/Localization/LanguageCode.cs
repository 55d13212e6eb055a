// Stand-in for the localization plugin's LanguageCode enum: one member per language that has sheets in Resources/Languages.
public enum LanguageCode
{
    EN,
    DE
}

/*
 * Maps each sheet enum value to its sheet name.
 */
namespace Fragment.RescueMobile.Localization
{
    public static class LocalizationSheets
    {
        private static readonly string[] SheetNames = new string[]
        {
            "Default",
            "Menus",
            "Missions",
            "Biographies",
            "Help",
        };

        public enum Sheet
        {
            Default,
            Menus,
            Missions,
            Biographies,
            Help
        }

        public static string GetName(this Sheet sheet)
        {
            // The enum value is used as the array index, so both lists must keep the same order;
            // for example, Missions is 2 and gives "Missions".
            return SheetNames[(int) sheet];
        }
    }
}

/*
 * Extension methods that fill a UILabel with a localized, string.Format-formatted text.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Localization
{
    public static class UILabelExtensions
    {
        public static void SetLocalizedText(this UILabel label, LocalizationSheets.Sheet sheet, string key,
                                            params object[] args)
        {
            // Placeholders such as {0} in the translation are filled from args.
            label.text = string.Format(Language.Get(key, LocalizationSheets.GetName(sheet)), args);
        }

        public static void SetLocalizedText(this UILabel label, string key,
                                            params object[] args)
        {
            // Without a LocalizedLabel on the same object, the text comes from the Default sheet;
            // with one, it comes from that label's sheet.
            LocalizationSheets.Sheet sheet = LocalizationSheets.Sheet.Default;
            var locLabel = label.GetComponent<LocalizedLabel>();
            if(locLabel != null)
            {
                sheet = locLabel.Sheet;
            }

            label.SetLocalizedText(sheet, key, args);
        }
    }
}

/*
 * Keeps a UILabel's text equal to the localized string for a key and sheet. It refreshes on Awake,
 * whenever Key or Sheet is assigned, and whenever LanguageChanger raises languageChanged.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Localization
{
    /// <summary>
    ///     Finds the label on the game object and refreshes it.
    /// </summary>
    [RequireComponent(typeof(UILabel))]
    public class LocalizedLabel : MonoBehaviour
    {
        [SerializeField]
        private string _key;

        [SerializeField]
        private LocalizationSheets.Sheet _sheet = LocalizationSheets.Sheet.Menus;

        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                UpdateLabelText();
            }
        }

        public LocalizationSheets.Sheet Sheet
        {
            get { return _sheet; }
            set
            {
                _sheet = value;
                UpdateLabelText();
            }
        }

        void Awake()
        {
            UpdateLabelText();
            // The handler goes onto a static event, so OnDestroy must remove it, or the event
            // would keep calling into destroyed labels.
            LanguageChanger.languageChanged += UpdateLabelText;
        }

        void OnDestroy()
        {
            LanguageChanger.languageChanged -= UpdateLabelText;
        }

        [ContextMenu("Run now")]
        public void UpdateLabelText()
        {
            var label = GetComponent<UILabel>();
            // The raw translation passes through MissionObjective.TranslateTextColors before it is
            // shown.
            label.text = MissionObjective.TranslateTextColors(Language.Get(_key, LocalizationSheets.GetName(_sheet)));
        }
    }
}

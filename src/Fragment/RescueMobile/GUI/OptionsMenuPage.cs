/*
 * Holds an options page's numeric id and its localization key for other code to read.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI {
    public class OptionsMenuPage : MonoBehaviour {
        public int id;
        public string localizationString;
    }
}

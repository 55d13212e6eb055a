/*
 * Forwards clicks to the assigned OpenPauseMenu, which opens the panel and sets time scale to 0.
 */
using Fragment.RescueMobile.Tracking;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class PauseButton : MonoBehaviour
    {
        public OpenPauseMenu pauseMenu;
        private void Awake()
        {
        }

        private void OnClick()
        {
            pauseMenu.OpenMenu();
        }
    }
}

/*
 * Opens and closes the pause panel. Reading IsMenuOpen returns the panel's active state, and
 * writing it also sets time scale to 0 when open or 1 when closed. The pause key toggles the panel
 * unless the mission log is open, in which case it closes the log instead.
 */
using Fragment.RescueMobile.Messages;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class OpenPauseMenu : MonoBehaviour
    {
        public Transform menuPanel;
        public MissionBackLog missionLog;
        public KeyCode pauseKeyCode = KeyCode.Escape;
        public void OpenMenu()
        {
            IsMenuOpen = true;
        }

        bool IsMenuOpen
        {
            get { return menuPanel.gameObject.activeSelf; }
            set 
            {
                menuPanel.gameObject.SetActive(value);
                Time.timeScale = value ? 0 : 1;
            }
        }

        protected void Awake()
        {
            // Time scale stays as it was across scene loads, so closing the panel here also
            // restores normal time when the scene starts.
            IsMenuOpen = false;
        }

        protected void Update()
        {
            if (Input.GetKeyDown(pauseKeyCode))
            {
                if (missionLog.logOpen)
                {
                    missionLog.HideLog();
                } else
                {
                    IsMenuOpen = !IsMenuOpen;
                }
            }
        }

        protected void OnApplicationFocus(bool focus)
        {
            if (focus && !missionLog.logOpen)
                IsMenuOpen = true;
        }

        protected void OnApplicationPause(bool isPaused)
        {
            // Both pausing and resuming open the menu, because the flag is not checked.
            if (!(missionLog.logOpen))
            {
                IsMenuOpen = true; // pause when application is unfocused.
            }
        }
    }
}

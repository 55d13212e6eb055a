/*
 * A notification sound that AudioManager.PlayGeneralSound selects by Command. It has a cooldown:
 * after playing, it refuses to play again for threshold seconds, which Update counts down.
 */
using UnityEngine;
using Fragment.Utility.Editor;

namespace Fragment.RescueMobile.Audio
{
    public class GeneralNotificationSound : AudioBase
    {
        #region Public Variables
        public float threshold = 0f;
        public Command command;
        public EditorButtons editorBtns;
        #endregion

        #region Private variables
        /// <summary>
        /// Seconds left in the cooldown; Awake sets it to 0 so the first request plays.
        /// </summary>
        private float thresholdRemaining = 1f;
        #endregion

        #region Enums
        public enum Command
        {
            DoorDestroyed,
            FlammableIgnited,
            Distress,
            PickedUpVictim,
            HelicopterArriving,
            TankEmpty,
            TankFull,
            LevelWin,
            LevelLose,
            VehicleDeployed
        }
        #endregion

        [ContextMenu("Play sound")]
        private void PlayEditorSound()
        {
            PlaySound();
        }

        private void Awake()
        {
            thresholdRemaining = 0f;
            if (GetComponent<AudioSource>() != null)
            {
                // A panLevel of 0 plays the source without 3D positioning, so the notification
                // sounds the same wherever the listener is.
                GetComponent<AudioSource>().panLevel = 0f;
            }
        }

        public float PlaySound()
        {
            float totalTime = 0f;
            // Example: with a threshold of 2, a second request within two seconds plays nothing
            // and returns 0, which AudioManager then uses as the fade duration.
            if (thresholdRemaining <= 0f)
            {
                totalTime = PlayBaseSound();
                thresholdRemaining = threshold;
            }
            return totalTime;
        }

        void Update()
        {
            if (thresholdRemaining > 0f)
            {
                thresholdRemaining -= Time.deltaTime;
            }
        }
    }
}

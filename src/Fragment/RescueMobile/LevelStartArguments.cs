using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Carries the player's choice from the menu through the loading screen into the mission: the
    /// mission, the game mode, the scene and a random level's difficulty window. One instance
    /// lives for the whole run; it is made on first use and kept across scene loads.
    /// </summary>
    public class LevelStartArguments : MonoBehaviour
    {
        private static LevelStartArguments _instance;

        public MissionObjective.Missions startMission;

        public bool startLevelAsRandom;

        /// <summary>
        /// True until the menu has shown itself once after a start (or after a reset).
        /// </summary>
        public bool firstRun = true;

        /// <summary>
        /// A random level's difficulty window, each within 0..1.
        /// </summary>
        public float randomMinLimit;

        public float randomMaxLimit;

        public string localizedLevelLocation;

        /// <summary>
        /// Build index of the mission scene being loaded.
        /// </summary>
        public int sceneNumber;

        public static LevelStartArguments Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<LevelStartArguments>();
                }
                if (_instance == null)
                {
                    // Awake registers the new component and keeps it across loads.
                    new GameObject("LevelStartArguments").AddComponent<LevelStartArguments>();
                }
                return _instance;
            }
        }

        public MenuRotator.GameMode GameMode { get; set; }

        /// <summary>
        /// The mission's name in tracking events; all random levels share one.
        /// </summary>
        public string FlurryEventKey
        {
            get { return startLevelAsRandom ? "Random" : startMission.ToString(); }
        }

        /// <summary>
        /// Easy, Medium or Hard for a random level, from the low end of its window. The bounds are
        /// where the window's curve (0.6 p (1 - p) + p², p the share of won random missions)
        /// crosses p = 1/3 and p = 2/3, the thresholds of the mission list's label.
        /// </summary>
        public string DifficultyCategory
        {
            get
            {
                if (randomMinLimit < MinLimitAt(0.33f))
                {
                    return "Easy";
                }
                if (randomMinLimit < MinLimitAt(0.66f))
                {
                    return "Medium";
                }
                return "Hard";
            }
        }

        private static float MinLimitAt(float progress)
        {
            return 0.6f * progress * (1f - progress) + progress * progress;
        }

        void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}

/*
 * Drives one AudioSource per object. It applies the saved music or sfx volume from PlayerPrefs,
 * choosing by whether the object is tagged MUSIC_SOURCE, and registers the source with
 * AudioManager in Start. Playback then starts either through a fade-in or after a random delay.
 * Update runs three separate volume ramps: a fade-in toward targetVolume, a fade-out to silence,
 * and a timed dip-and-recover that AudioManager starts when a notification plays. The fade-in and
 * the dip share targetVolume, so starting one overwrites the level the other returns to.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Audio
{
    /// <summary>
    /// Base sound object for all audio. all sounds must inherit from this class.
    /// Registers its audio source with the AudioManager and provides fade in and fade out handling.
    /// </summary>
    public class AudioBase : MonoBehaviour
    {
        #region Public variables
        public float startLevel = 1f;
        public bool playOnAwake = true;
        public float targetVolume = 1f;
        /// <summary>
        /// fadeIn selects fade-in playback and enables the Update ramp; fadeInCompleted stops that
        /// ramp and is also set from outside by AudioManager.SetMusicState.
        /// </summary>
        public bool fadeInCompleted, fadeIn;
        #endregion

        #region Private variables
        private AudioSource _mySource;

        /// <summary>
        /// Seconds left in the current dip-and-recover; the recovery ramp runs during its final
        /// fadeTime seconds.
        /// </summary>
        private float fadeInOutTimeRemaining = 10f;
        private float fadeTime = 1f;

        private bool fadeInOutActive = false;
        private bool doFadeOut = false;

        /// <summary>
        /// The level the dip falls to, and the volume per second at which it falls and recovers;
        /// DoTemporaryFadeOutAndIn sets both.
        /// </summary>
        private float fadeOutTarget = 1f;
        private float fadeOutStep = 1f;
        #endregion

        #region Properties
        protected AudioSource MySource
        {
            get
            {
                // Looked up lazily so callers can reach the source before Awake; if the object has
                // no AudioSource this stays null and the lookup repeats on every access.
                if (_mySource == null)
                {
                    _mySource = GetComponent<AudioSource>();
                }
                return _mySource;
            }
        }

        public string ClipName
        {
            get
            {
                if (_mySource != null)
                {
                    return _mySource.clip.name;
                }
                return string.Empty;
            }
        }
        #endregion

        #region Unity event functions
        void Awake()
        {
            if (MySource != null)
            {
                // Turning off playOnAwake on the source means playback only starts through Start
                // or the fade methods.
                MySource.playOnAwake = false;
            }
            // Example: startLevel 0.5 with a saved music value of 0.8 gives a volume of 0.4.
            float volumeLevel = gameObject.tag == "MUSIC_SOURCE" ? PlayerPrefs.GetFloat("musicValue", 1) : PlayerPrefs.GetFloat("sfxValue", 1);
            if (MySource != null)
            {
                MySource.volume = startLevel * volumeLevel;
            }
        }

        protected virtual void Start()
        {
            if (MySource == null)
            {
                Debug.LogError("AudioBase::Start - NO AUDIO SOURCE: " + gameObject.name);
                return;
            }

            if (gameObject.tag == "MUSIC_SOURCE")
            {
                // Registration overwrites the volume with AudioManager's stored level times
                // startLevel, replacing the value set in Awake.
                AudioManager.Instance.AddMusicSource(MySource);
            }
            else
            {
                AudioManager.Instance.AddSfxSource(MySource);
            }
            float volumeLevel = gameObject.tag == "MUSIC_SOURCE" ? PlayerPrefs.GetFloat("musicValue", 1) : PlayerPrefs.GetFloat("sfxValue", 1);
            // A fade-in starts playing at zero volume and leaves Update to raise it; otherwise
            // playback begins after a random delay of up to one second.
            if (fadeIn)
            {
                targetVolume = volumeLevel * startLevel;
                MySource.volume = 0;
                MySource.Play();
            }
            else if (playOnAwake)
            {
                MySource.PlayDelayed(Random.Range(0f, 1f));
            }
        }

        void Update()
        {
            if (MySource != null && fadeIn)
            {
                // The volume rises at 0.5 per second, so reaching a target of 1 from silence takes
                // about two seconds.
                if (targetVolume > MySource.volume && !fadeInCompleted)
                {
                    MySource.volume = MySource.volume + (Time.deltaTime * 0.5f);
                    if (MySource.volume >= targetVolume)
                    {
                        fadeInCompleted = true;
                    }
                }
            }
            // The volume falls at 0.5 per second and doFadeOut clears once the source is silent;
            // the source itself keeps playing.
            if (MySource != null && doFadeOut)
            {
                float currentVolume = MySource.volume;
                currentVolume = currentVolume - (Time.deltaTime * 0.5f);
                MySource.volume = currentVolume;
                if (currentVolume <= 0f)
                {
                    doFadeOut = false;
                }
            }
            if (fadeInOutActive)
            {
                fadeInOutTimeRemaining = fadeInOutTimeRemaining - Time.deltaTime;
                // While more than fadeTime seconds remain, the volume falls toward fadeOutTarget;
                // in the last fadeTime seconds it climbs back toward targetVolume. Example: volume
                // 0.8 with totalTime 3 falls at 0.8 per second and is silent after about one
                // second, then rises back to 0.8 over the final second.
                if (fadeInOutTimeRemaining - fadeTime < 0f)
                {
                    if (MySource.volume < targetVolume)
                    {
                        MySource.volume += Time.deltaTime * fadeOutStep * fadeTime;

                    }
                }
                else
                {
                    if (fadeOutTarget <= MySource.volume)
                    {
                        MySource.volume -= Time.deltaTime * fadeOutStep * fadeTime;
                    }
                }
            }
        }
        #endregion
        public virtual float PlayBaseSound()
        {
            MySource.Play();
            // The clip length in seconds is returned; AudioManager uses it as the duration of the
            // dip on other sources.
            return MySource.clip.length;
        }

        public void StopAudio()
        {
            MySource.Stop();
        }

        public void ResetFadeIn()
        {
            if (fadeIn)
            {
                // Restarts the fade-in from silence toward the currently saved level; when fadeIn
                // is off this does nothing.
                fadeInCompleted = false;
                if (MySource != null)
                {
                    MySource.volume = 0f;
                }
                float volumeLevel = gameObject.tag == "MUSIC_SOURCE" ? PlayerPrefs.GetFloat("musicValue", 1) : PlayerPrefs.GetFloat("sfxValue", 1);
                targetVolume = volumeLevel * startLevel;
            }
        }

        public void DoTemporaryFadeOutAndIn(float totalTime)
        {
            fadeInOutTimeRemaining = totalTime;

            fadeOutTarget = 0f;
            // The current volume becomes the level to recover to, and the step is set so the full
            // fall takes fadeTime seconds.
            targetVolume = _mySource.volume;
            fadeOutStep = _mySource.volume - fadeOutTarget;
            fadeInOutActive = true;
        }

        public void FadeOut()
        {
            // A source that is already silent skips the fade-out and only drops the fade-in flag,
            // so Update will not raise it again.
            if (MySource.volume > 0f)
            {
                doFadeOut = true;
            }
            else
            {
                fadeIn = false;
            }
        }

        public void FadeIn()
        {
            float volumeLevel = gameObject.tag == "MUSIC_SOURCE" ? PlayerPrefs.GetFloat("musicValue", 1) : PlayerPrefs.GetFloat("sfxValue", 1);
            targetVolume = startLevel * volumeLevel;
            MySource.volume = 0f;
            // Playback restarts only when the source is stopped, so a clip that is already playing
            // continues from its position while its volume ramps up from zero.
            if (!_mySource.isPlaying)
            {
                _mySource.Play();
            }
            fadeInCompleted = false;
            fadeIn = true;
        }
    }
}

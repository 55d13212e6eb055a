/*
 * Keeps one shared registry of music and sfx AudioSources and applies the saved player volume
 * levels to them. Instance is resolved lazily: it finds an object tagged audioManager or creates a
 * new one. Awake collects the sources already tagged in the scene, and AudioBase components add
 * themselves later through AddMusicSource and AddSfxSource. Each source's volume is its AudioBase
 * startLevel times the current music or sfx level, or 1 when it has no AudioBase. PlayGeneralSound
 * plays a notification by command and can make the other registered sources dip and recover over
 * the notification's clip length. OnDestroy tears everything down and clears the singleton so the
 * next access resolves a fresh instance.
 */
using Fragment.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.Audio
{
    /// <summary>
    /// Handles audio device state access. i.e setting the music volume state, sfx volume state, and triggering particular sounds
    /// quieting current sounds being played and raising ONLY the requested sound etc etc etc.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        #region Private variables
        // sounds
        private List<AudioSource> sfxClips = new List<AudioSource>();
        /// <summary>
        /// Entries can turn null when their objects are destroyed; SetMusicState and
        /// RemoveDestroyedClips prune them.
        /// </summary>
        private List<AudioSource> musicClips = new List<AudioSource>();
        /// <summary>
        /// Holds the sources dipped by the last PlayGeneralSound call; ResetFades clears it once
        /// the notification's duration has passed.
        /// </summary>
        private List<AudioSource> _tempFadeClips = new List<AudioSource>();
        #endregion

        #region Inspector variables
        /// <summary>
        /// PlayGeneralSound searches these by command, and the first match wins.
        /// </summary>
        public GeneralNotificationSound[] generalSounds;
        public GameObject audioListener;

        // audio states
        private float musicLevel = 1f;
        /// <summary>
        /// These cached levels are applied to sources registered later; Awake loads them from
        /// PlayerPrefs.
        /// </summary>
        private float sfxLevel = 1f;
        #endregion

        #region Singleton
        private static AudioManager _instance;

        /// <summary>
        /// A instance accessor property that works accross scenes - no additional setup required
        /// </summary>
        /// <returns>The global instance.</returns>
        public static AudioManager Instance
        {
            get
            {
                // Resolution order: the cached instance first, then a tagged object in the scene,
                // then a newly created object.
                _instance = _instance ?? FindInstance() ?? CreateInstance();
                return _instance;
            }
        }

        /// <summary>
        /// Creates a new game object with AudioManager attached to it
        /// </summary>
        private static AudioManager CreateInstance()
        {
            var inst = new GameObject("audioManager");
            return inst.AddComponent<AudioManager>();
        }

        /// <summary>
        /// Finds instance if any exists in the current state. MUST BE CALLED LAST
        /// </summary>
        /// <returns> The AudioManager instance, null if no instance exists. </returns>
        private static AudioManager FindInstance()
        {
            var inst = GameObject.FindGameObjectWithTag("audioManager");
            return inst == null ? null : inst.GetComponent <AudioManager>();
        }
        #endregion

        #region Unity event functions
        private void OnDestroy()
        {
            if (generalSounds != null)
            {
                for (int i = 0; i < generalSounds.Length; i++)
                {
                    if (generalSounds[i] != null)
                    {
                        // DestroyImmediate removes the components themselves, not their game
                        // objects.
                        DestroyImmediate(generalSounds[i]);
                    }
                }
            }
            for (int i = 0; i < sfxClips.Count; i++)
            {
                if (sfxClips[i] != null)
                {
                    sfxClips[i].Stop();
                    DestroyImmediate(sfxClips[i]);
                }
            }

            for (int i = 0; i < musicClips.Count; i++)
            {
                if (musicClips[i] != null)
                {
                    musicClips[i].Stop();
                    DestroyImmediate(musicClips[i]);
                }
            }

            for (int i = 0; i < _tempFadeClips.Count; i++)
            {
                if (_tempFadeClips[i] != null)
                {
                    _tempFadeClips[i].Stop();

                    DestroyImmediate(_tempFadeClips[i]);
                }
            }
            generalSounds = null;

            sfxClips.Clear();
            musicClips.Clear();
            _tempFadeClips.Clear();

            // Clearing the static reference makes the next Instance access find or create a
            // replacement rather than return a destroyed object.
            _instance = null;
            Resources.UnloadUnusedAssets();
        }

        private void Awake()
        {
            sfxLevel = PlayerPrefs.GetFloat("sfxValue", 1f);
            musicLevel = PlayerPrefs.GetFloat("musicValue", 1f);

            // sfx
            GameObject[] taggedSources = GameObject.FindGameObjectsWithTag("SFX_SOURCE");
            // Sources already in the scene are collected here; a source found twice is added only
            // once.
            if (taggedSources != null && taggedSources.Length > 0)
            {
                foreach (GameObject go in taggedSources)
                {
                    AudioSource source = go.GetComponent<AudioSource>();
                    if (source != null && !sfxClips.Contains(source))
                    {
                        sfxClips.Add(source);
                    }
                }
            }
            taggedSources = GameObject.FindGameObjectsWithTag("MUSIC_SOURCE");
            if (taggedSources != null && taggedSources.Length > 0)
            {
                foreach (GameObject go in taggedSources)
                {
                    AudioSource source = go.GetComponent<AudioSource>();
                    if (source != null && !musicClips.Contains(source))
                    {
                        musicClips.Add(source);
                    }
                }
            }
            // Passing isInitial as true sets the volumes without touching AudioBase fade targets
            // or completion flags.
            SetMusicState(musicLevel, true);
            SetSfxState(sfxLevel);
        }
        #endregion

        #region Main methods

        private void Start()
        {
            // The listener is placed once here; later camera moves do not reposition it.
            SetListenerToGround();
        }

        /// <summary>
        /// Sets the audio listener so it follows the raycast down to hit the ground
        /// Can't attach the listener directly to camera because of the force shot zoom behaviour
        /// </summary>
        private void SetListenerToGround()
        {
            if (Camera.main != null && audioListener != null)
            {
                // Casts from the centre of the main camera's view out to 150 units and moves the
                // listener to the first returned hit on the Floor layer; with no such hit the
                // listener stays put.
                Ray camRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1f));
                RaycastHit[] raycastHits = Physics.RaycastAll(camRay, 150f);
                if (raycastHits != null)
                {
                    for (int i = 0; i < raycastHits.Length; i++) 
                    {
                        if (raycastHits[i].transform.gameObject.layer == LayerTools.GetLayerNumber(Layer.Floor))
                        {
                            audioListener.transform.position = raycastHits[i].point;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a sfx source to list of sources.
        /// </summary>
        public void AddSfxSource(AudioSource src)
        {
            // A duplicate registration is ignored and keeps its existing volume. Example:
            // startLevel 0.5 with sfxLevel 0.6 gives 0.3, and a source without AudioBase gets full
            // volume 1.
            if (!sfxClips.Contains(src))
            {
                sfxClips.Add(src);
                if (src.gameObject.GetComponent<AudioBase>() != null)
                {
                    src.volume = src.gameObject.GetComponent<AudioBase>().startLevel * sfxLevel;
                }
                else
                {
                    src.volume = 1f;
                }
            }
        }

        /// <summary>
        /// Adds a bg music track to list of sources
        /// </summary>
        public void AddMusicSource(AudioSource src)
        {
            if (!musicClips.Contains(src))
            {
                musicClips.Add(src);
                if (src.gameObject.GetComponent<AudioBase>() != null)
                {
                    src.volume = src.gameObject.GetComponent<AudioBase>().startLevel * musicLevel;
                }
                else
                {
                    src.volume = 1f;
                }
            }
        }

        /// <summary>
        /// Sets the music state for the audio device.
        /// </summary>
        /// <param name="volume">The music volume level.</param>
        /// <param name="isInitial">if set to <c>true</c> the fade in targets are left untouched.</param>
        public void SetMusicState(float volume, bool isInitial)
        {
            musicLevel = volume;
            for (int i = 0; i < musicClips.Count; i++)
            {
                // Removing at i and stepping i back re-checks the element that shifted into this
                // slot, so consecutive destroyed entries are all dropped.
                if (musicClips[i] == null)
                {
                    musicClips.RemoveAt(i);
                    i--;
                    continue;
                }
                if (musicClips[i].gameObject.GetComponent<AudioBase>() != null)
                {
                    musicClips[i].volume = musicClips[i].gameObject.GetComponent<AudioBase>().startLevel * volume;
                    // Outside initial setup, the fade-in is marked complete at the new level so
                    // Update does not ramp the source away from the chosen volume.
                    if (!isInitial)
                    {
                        musicClips[i].gameObject.GetComponent<AudioBase>().targetVolume = musicClips[i].volume;
                        musicClips[i].gameObject.GetComponent<AudioBase>().fadeInCompleted = true;
                    }
                }
                else
                {
                    musicClips[i].volume = 1f;
                }
            }
        }

        /// <summary>
        /// Sets the sfx state for the audio device.
        /// </summary>
        /// <param name="volume">The sfx volume level.</param>
        public void SetSfxState(float volume)
        {
            sfxLevel = volume;
            for (int i = 0; i < sfxClips.Count; i++)
            {
                // Unlike SetMusicState, this skips destroyed entries but leaves them in the list.
                if (sfxClips[i] != null && sfxClips[i].gameObject.GetComponent<AudioBase>() != null)
                {
                    sfxClips[i].volume = sfxClips[i].gameObject.GetComponent<AudioBase>().startLevel * volume;
                }
                else if (sfxClips[i] != null)
                {
                    sfxClips[i].volume = 1f;
                }
            }
        }
        
        /// <summary>
        /// Plays a general sound and does other things such as fading all other sounds out for a period of time.
        /// </summary>
        public void PlayGeneralSound(GeneralNotificationSound.Command command, bool fadeOthers = false)
        {
            float totalTime = 0f;
            string cName = string.Empty;
            // If no sound matches, or the matching one is still in its cooldown, totalTime stays 0
            // and the dip below gets a duration of 0.
            foreach (GeneralNotificationSound gns in generalSounds)
            {
                if (gns.command == command)
                {
                    totalTime = gns.PlaySound();
                    cName = gns.ClipName;
                    break;
                }
            }

            if (fadeOthers)
            {
                // Pruning first keeps the loops below from reaching destroyed sources or sources
                // without a clip.
                RemoveDestroyedClips();
                if (_tempFadeClips.Count != 0)
                {
                    _tempFadeClips.Clear();
                }
                // Every registered source is collected except those playing a clip with the same
                // name as the notification, so the notification keeps its own volume.
                foreach (AudioSource src in sfxClips)
                {
                    if (src.clip != null && src.clip.name != cName)
                    {
                        _tempFadeClips.Add(src);
                    }
                }
                foreach (AudioSource src in musicClips)
                {
                    if (src.clip.name != cName)
                    {
                        _tempFadeClips.Add(src);
                    }
                }
                // Only sources with an AudioBase dip; plain AudioSources keep their volume.
                foreach (AudioSource src in _tempFadeClips)
                {
                    AudioBase bSrc = src.GetComponent<AudioBase>();
                    if (bSrc != null)
                    {
                        bSrc.DoTemporaryFadeOutAndIn(totalTime);
                    }
                }
                // After the notification's length, the list of dipped sources is cleared; each
                // AudioBase times its own volume recovery.
                Invoke("ResetFades", totalTime);
            }
        }

        

        private void RemoveDestroyedClips()
        {
            // Stale entries are gathered first and removed afterwards, because removing from a
            // list while a foreach enumerates it throws.
            List<AudioSource> removeSrc = new List<AudioSource>();
            foreach (AudioSource src in sfxClips)
            {
                if (src == null || src.clip == null)
                {
                    removeSrc.Add(src);
                }
            }
            foreach (AudioSource src in musicClips)
            {
                if (src == null || src.clip == null)
                {
                    removeSrc.Add(src);
                }
            }
            foreach (AudioSource src in removeSrc)
            {
                // Each entry is removed from both lists, since the code does not record which list
                // it came from.
                sfxClips.Remove(src);
                musicClips.Remove(src);
            }
        }

        void ResetFades()
        {
            if (_tempFadeClips.Count != 0)
            {
                _tempFadeClips.Clear();
            }
        }
        #endregion
    }
}

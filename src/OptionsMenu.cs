/*
 * Loads the saved music and effects volumes into two sliders and applies slider changes only after
 * the mouse button is released. The slider callbacks store new values in the temp fields. Each
 * frame in which mouse button 0 is not held, Update copies any changed value, saves it to
 * PlayerPrefs and passes it to AudioManager, so dragging a slider does not save or apply on every
 * step.
 */
using UnityEngine;
using Fragment.RescueMobile.Audio;

public class OptionsMenu : MonoBehaviour {
    public UISlider musicSlider;
    public UISlider sfxSlider;

    float musicValue = 1.0f;
    float sfxValue = 1.0f;

    float tempMusicValue = 1.0f;
    float tempSfxValue = 1.0f;

    void Start() {
        musicValue = PlayerPrefs.GetFloat("musicValue", 1.0f);
        sfxValue = PlayerPrefs.GetFloat("sfxValue", 1.0f);
        musicSlider.value = musicValue;
        sfxSlider.value = sfxValue;

        // The temp values start equal to the loaded ones, so Update makes no change until a slider
        // actually moves.
        tempMusicValue = musicValue;
        tempSfxValue = sfxValue;
    }

    void Update() {
        if(! Input.GetMouseButton(0)) {
            if(musicValue != tempMusicValue) {
                musicValue = tempMusicValue;
                PlayerPrefs.SetFloat("musicValue", musicValue);
                AudioManager.Instance.SetMusicState(musicValue, false);
            }
            if(sfxValue != tempSfxValue) {
                sfxValue = tempSfxValue;
                PlayerPrefs.SetFloat("sfxValue", sfxValue);
                AudioManager.Instance.SetSfxState(sfxValue);
            }
        }
    }
    public void MusicValueChanged() {
        // UIProgressBar.current is the slider that raised this callback, so this method has to be
        // wired to the music slider only.
        tempMusicValue = UIProgressBar.current.value;
    }
    public void SfxValueChanged() {
        tempSfxValue = UIProgressBar.current.value;
    }
}

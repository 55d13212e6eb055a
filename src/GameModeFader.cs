/*
 * Switches the main menu between the Vanilla and Stormfront looks. SetGameMode sets the buttons,
 * rain and thunder audio, particles, skybox rotation speed and flare light. It also starts a
 * skybox fade when moving directly between the two modes. Update then steps the material's _Blend
 * value each frame until it passes 0 or 1.
 */
using UnityEngine;
using Fragment.RescueMobile.Audio;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameModeFader : MonoBehaviour {

	public SkyBoxCameraRotate skyboxRotator;
	public Material skyBoxMaterial;
	public GameObject vanillaBtn;
	public GameObject upgBtn;
	public AudioBase rainAmbience;
	public AudioBase[] thunderSounds;
	public GameObject lightningParticleParent;
	public GameObject rainParent;
	public GameObject sfxParent;
	public Light flareLight;
	public UIPanel modeChangePanel;

	public enum SkyBoxFadeMode
	{
		None,
		ToStormfront,
		ToVanilla
	}
	
	SkyBoxFadeMode _skyboxFadeMode = SkyBoxFadeMode.None;

	/// <summary>
	/// Blend change per second, so a full fade from 0 to 1 takes 10 seconds.
	/// </summary>
	private float _skyboxFadeMultiplier = 0.1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Handle Sky Box fade
		if(_skyboxFadeMode != SkyBoxFadeMode.None){
			float blend = 0;
			switch(_skyboxFadeMode){
				case SkyBoxFadeMode.ToStormfront:
					blend = skyBoxMaterial.GetFloat("_Blend");
					blend += _skyboxFadeMultiplier * Time.deltaTime;
					if(blend >= 1){
						_skyboxFadeMode = SkyBoxFadeMode.None;
					} else {
						skyBoxMaterial.SetFloat("_Blend", blend);
					}
				break;
				case SkyBoxFadeMode.ToVanilla:
					blend = skyBoxMaterial.GetFloat("_Blend");
					blend -= _skyboxFadeMultiplier * Time.deltaTime;
					if(blend <= 0){
						_skyboxFadeMode = SkyBoxFadeMode.None;
					} else {
						skyBoxMaterial.SetFloat("_Blend", blend);
					}
				break;
			}
			
		}
	
	}

	internal void SetGameMode(MenuRotator.GameMode previousMode, MenuRotator.GameMode _currentGameMode)
	{
		if(_currentGameMode == MenuRotator.GameMode.Stormfront){
			// Cancels a pending shutdown of sfxParent left over from an earlier switch away from
			// Stormfront.
			CancelInvoke("DisableUpg1Parent");
			sfxParent.SetActive(true);
			rainAmbience.FadeIn();
			
			Invoke("PlayRandomLightningEffect", Random.Range(10f, 30f));
		} else {
			rainAmbience.FadeOut();
			CancelInvoke("PlayRandomLightningEffect");

			// sfxParent stays active for 3 seconds while the rain fades out, then
			// DisableUpg1Parent turns it off.
			Invoke("DisableUpg1Parent", 3);
		}
		
		float dstIntensity = _currentGameMode == MenuRotator.GameMode.Stormfront ? 0 : 1;
		vanillaBtn.SetActive(_currentGameMode != MenuRotator.GameMode.Vanilla);
		upgBtn.SetActive(_currentGameMode != MenuRotator.GameMode.Stormfront);
		skyboxRotator.SetRotateMultiplier(_currentGameMode == MenuRotator.GameMode.Vanilla ? 0.5f : 0.75f);
		
		// A fade starts only on a direct switch between Vanilla and Stormfront. Any other call
		// leaves _skyboxFadeMode unchanged, which is None unless an earlier fade is still running.
		if(previousMode == MenuRotator.GameMode.Vanilla && 
		   _currentGameMode == MenuRotator.GameMode.Stormfront){
			_skyboxFadeMode = SkyBoxFadeMode.ToStormfront;
		}
		
		if(previousMode == MenuRotator.GameMode.Stormfront && 
		   _currentGameMode == MenuRotator.GameMode.Vanilla){
			_skyboxFadeMode = SkyBoxFadeMode.ToVanilla;
		}
		
		if(_skyboxFadeMode == SkyBoxFadeMode.None){
			// Without a fade, _Blend is set at once to 0 for Vanilla and to 1 for any other mode,
			// and the mode panel is hidden.
			skyBoxMaterial.SetFloat("_Blend", _currentGameMode == MenuRotator.GameMode.Vanilla ? 0 : 1);
			
			if(modeChangePanel != null){
				modeChangePanel.gameObject.SetActive(false);
				modeChangePanel.enabled = false;
				modeChangePanel.alpha = 0;
			}
		}
		else if(modeChangePanel != null){
			modeChangePanel.gameObject.SetActive(true);
			modeChangePanel.enabled = true;
			modeChangePanel.alpha = 0;
			
			// The panel fades in over 0.25 seconds, then back out over 0.25 seconds.
			Sequence fadeInOut = new Sequence();
			fadeInOut.Append(HOTween.To(modeChangePanel, 0.25f, "alpha", 1f));
			fadeInOut.Append(HOTween.To(modeChangePanel, 0.25f, "alpha", 0f));
			fadeInOut.Play();
		}
		
		switch(_skyboxFadeMode)
		{
		// No skybox fading, set immediately
		case SkyBoxFadeMode.None:
			if(_currentGameMode == MenuRotator.GameMode.Stormfront){
				flareLight.intensity = 0;
			} else {
				flareLight.intensity = 1;
            }
            break;
		default:
			// During a fade the flare light tweens over 1.5 seconds to the same target as the
			// immediate case.
			HOTween.To(flareLight, 1.5f, "intensity", dstIntensity);
			break;
		}

		lightningParticleParent.SetActive(_currentGameMode == MenuRotator.GameMode.Stormfront);
		rainParent.SetActive(_currentGameMode == MenuRotator.GameMode.Stormfront);
	}
	
	void DisableUpg1Parent(){
		sfxParent.SetActive(false);
	}
	
	void PlayRandomLightningEffect(){
		if(thunderSounds != null && thunderSounds.Length > 0){
			thunderSounds[Random.Range(0, thunderSounds.Length)].PlayBaseSound();
			// Each thunder schedules the next one 10 to 30 seconds later; with no thunder sounds
			// the chain ends.
			Invoke("PlayRandomLightningEffect", Random.Range(10f, 30f));
		}
	}
}

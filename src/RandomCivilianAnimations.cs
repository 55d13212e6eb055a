/*
 * Plays a randomly chosen clip after a random delay of up to 2 seconds, then picks a new random
 * clip whenever the current one's length has elapsed.
 */
using UnityEngine;

public class RandomCivilianAnimations : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		_animator = GetComponent<Animation>();
		Invoke("PlayRandomClip", UnityEngine.Random.Range(0,2.0f));

	}

	void PlayRandomClip()
	{
		
		int model =  UnityEngine.Random.Range(0,animationClips.Length);
		// The countdown is set to the clip length, so Update picks the next clip as this one ends;
		// the same clip can be picked again.
		timeRemaining = animationClips[model].length;
		_animator.CrossFade(animationClips[model].name);

	}

	float timeRemaining = 10f;
	// Update is called once per frame
	void Update () {
		timeRemaining-= Time.deltaTime;
		if (timeRemaining < 0f)
		{
			PlayRandomClip();
		}
	}

	public AnimationClip[] animationClips;
	Animation _animator;
}

/*
 * On every enable, snaps both sprites to their start markers and bounces them to their end markers
 * over half a second, with the logo starting a quarter second later.
 */
using UnityEngine;
using Holoville.HOTween;

public class AnimateSplashScreen : MonoBehaviour {

    public GameObject fighterEndPosition;
    public GameObject fighterStartPosition;

    public GameObject logoEndPosition;
    public GameObject logoStartPosition;

    public GameObject fighterSprite;
    public GameObject logoSprite;

    void OnEnable()
    {
        fighterSprite.transform.position = fighterStartPosition.transform.position;
        logoSprite.transform.position = logoStartPosition.transform.position;

        // The fighter tween targets localPosition and the logo tween targets world position, so
        // each end marker is read in the matching space.
        HOTween.To(fighterSprite.transform, 0.5f, new TweenParms().Prop("localPosition", fighterEndPosition.transform.localPosition).Ease(EaseType.EaseOutBounce));
        HOTween.To(logoSprite.transform, 0.5f, new TweenParms().Prop("position", logoEndPosition.transform.position).Ease(EaseType.EaseOutBounce).Delay(0.25f));
    }

}

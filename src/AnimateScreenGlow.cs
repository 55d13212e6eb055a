using UnityEngine;
using Holoville.HOTween;

//SCRIPT DESIGNED FOR A SCREEN EDGE GLOW
//IT IS TO BE ATTACHED TO THE GAMEOBJECT THAT CONTAINS THE MATERIAL (DRAG THE MATERIAL AFTER ATTACHING THE SCRIPT)
public class AnimateScreenGlow : MonoBehaviour {
	
	//THE MATERIAL THAT NEEDS ANIMATING
	public Material materialToAnim;
	
	//THE AMOUNT OF TIME TO ANIMATE FROM MIN TO MAX COLOR
	public float timeToAnim = 1;
	
	//THE MAX COLOR VALUE WE WANT TO ANIMATE TO IN THE MATERIAL
	public float colorMax = 1f;

	// Use this for initialization
	void Start () {
		AnimateToZero();
	}
	
	//FADES THE GLOW OUT, THEN ANIMATES BACK TO THE MAX VALUE
	void AnimateToZero(){
		// Only alpha changes, so the RGB of the material is kept.
		Color tColor = materialToAnim.color;
		tColor.a = 0;

		// Each tween's OnComplete starts the other one, so the glow pulses for as long as the
		// tweens live.
		HOTween.To(materialToAnim, timeToAnim, 
		           new TweenParms().Prop("color", tColor, false).OnComplete(AnimateToMax)
		           .Ease(EaseType.Linear));		
	}
	
	//ANIMATES THE GLOW TO THE MAX VALUE, THEN BACK TO ZERO AGAIN
	void AnimateToMax(){
		Color tColor = materialToAnim.color;
		tColor.a = colorMax;

		HOTween.To(materialToAnim, timeToAnim, 
		           new TweenParms().Prop("color", tColor, false).OnComplete(AnimateToZero)
		           .Ease(EaseType.Linear));	
		
	}
}

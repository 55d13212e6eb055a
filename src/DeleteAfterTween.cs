using UnityEngine;

//SCRIPT DESIGNED FOR OBJECTS THAT NEED TO DISAPPEAR USING A HOTWEEN METHOD

//THE SCRIPT MUST BE ATTACHED TO THE OBJECT THAT WILL DISAPPEAR VIA TWEEN

public class DeleteAfterTween : MonoBehaviour {
	/// <summary>
	/// Meant as a tween OnComplete target. It destroys the whole object.
	/// </summary>
	public void TweenCompleted()
    {
        Destroy(gameObject);
    }
}

/*
 * Sets the sprite to keep its aspect from height on a landscape panel and from width otherwise; a
 * square panel counts as portrait.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SwitchUISptireScaleMode : MonoBehaviour {
	public UISprite targetSprite;

	// Use this for initialization
	void Start () {
		UIPanel panel = GetComponent<UIPanel>();
		if(panel != null && targetSprite != null)
		{
			if(panel.width > panel.height)
			{
				targetSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			}
			else
			{
				targetSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			}
		}
	}
}

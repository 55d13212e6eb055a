/*
 * Upgrade row holding its slider, sprites and labels. Click reports itemId through
 * RightSideButtonClicked, a public delegate field that a single assignment replaces entirely.
 */
using UnityEngine;
using System;

public class UpgradeValueScript : MonoBehaviour {
	public Action<int> RightSideButtonClicked;
	public UISlider slider;
	public UISprite sprite;
	public UILabel thumbLabel;
	public UISprite selectedSprite;
	public int itemId;
	public void Click()
	{
		if(RightSideButtonClicked != null)
			RightSideButtonClicked(itemId);
	}
}

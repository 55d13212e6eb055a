/*
 * Shows a random loading tip from the Help sheet, using a larger range in Stormfront mode.
 */
using UnityEngine;
using Fragment.RescueMobile;
using System;
using Fragment.RescueMobile.Localization;

public class LoadingScreenQuickTipRandomizer : MonoBehaviour 
{
	public UILabel label;
	
	void Start () 
	{
		int numTips = 21;
		
		if(LevelStartArguments.Instance != null && LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront)
			numTips = 34;
		
		// Integer Range excludes its upper bound, so tips run from 1 to 20, or 1 to 33 in
		// Stormfront. A roll of 12 becomes 13.
		int tip = UnityEngine.Random.Range(1, numTips);

		if(tip == 12)
			tip++;
		
		label.SetLocalizedText(LocalizationSheets.Sheet.Help, "TIP_" + tip);
	}
}

/*
 * A crew slot whose selection and injury state live in PlayerPrefs keys built from index.
 * Initialize shows the stored selection; CheckInjuryStatus then re-checks every 10 seconds while
 * the member is injured, clears its selection and updates the injury bar, and raises
 * InjuryStatusChanged whenever a check finds the member not injured. Clicks are forwarded as
 * crewSelected(index), and SelectForAction and UnSelectForAction keep sprites and the stored flag
 * in step.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIWidget))]
public class SelectableCrewItem : MonoBehaviour {

	public Action<int> crewSelected;
	public Action InjuryStatusChanged;

	public int index;
	public UISprite icon;

	public GameObject unSelectedSprite;
	public GameObject selectedForActionSprite;
	public UISlider injurySlider;
	public GameObject injuredSprite;

	internal void Initialize()
	{
		// index must be set before this runs, since it forms the PlayerPrefs keys.
		selectedForActionSprite.SetActive(PlayerPrefs.GetInt("storm_" + index.ToString() + "_selected", 0) == 1);
		CheckInjuryStatus();

		// Runs after the injury check, so a selection cleared for an injured member shows as
		// unselected.
		unSelectedSprite.SetActive(!selectedForActionSprite.activeSelf);
	}

	void CheckInjuryStatus()
	{
		if (IsInjured())
		{
			Invoke("CheckInjuryStatus", 10);	// check injury state every 10 seconds

			// If selected, unselect this crew
			if (PlayerPrefs.GetInt("storm_" + index.ToString() + "_selected", 0) == 1)
			{
				selectedForActionSprite.SetActive(false);
				PlayerPrefs.SetInt("storm_" + index.ToString() + "_selected", 0);
			}
		}
		else
		{
			CancelInvoke("CheckInjuryStatus");
			if (InjuryStatusChanged != null)
			{
				InjuryStatusChanged();
			}
		}

		injuredSprite.SetActive(IsInjured());
		string injuryDateStr = PlayerPrefs.GetString("storm_" + index.ToString() + "_injury", string.Empty);
		if (injuryDateStr != string.Empty)
		{
			DateTime date = DateTime.Parse(injuryDateStr);
			TimeSpan span = DateTime.Now.Subtract(date);
			// The bar drains from 1 at injury time toward 0 at MaxInjuryMins. Example: with 60
			// maximum minutes and 15 elapsed, value is 1 - 15/60 = 0.75.
			injurySlider.value = 1.0f - (float)span.TotalMinutes / MattisStatics.MaxInjuryMins;
		}
		else
		{
			injurySlider.value = 0f;
		}
	}

	public void Clicked()
	{
		if (crewSelected != null)
		{
			crewSelected(index);
		}
	}

	internal void Selected (bool p)
	{

	}

	public bool IsInjured()
	{
		string injuryDateStr = PlayerPrefs.GetString("storm_" + index.ToString() + "_injury", string.Empty);
		if (injuryDateStr != string.Empty)
		{
			DateTime date = DateTime.Parse(injuryDateStr);
			TimeSpan span = DateTime.Now.Subtract(date);
			// Injured while fewer than MaxInjuryMins minutes have passed since the stored time; no
			// stored time means not injured.
			return span.TotalMinutes < MattisStatics.MaxInjuryMins;
		}

		return false;
	}

	public string GetInjuredUntillString()
	{
		string injuryDateStr = PlayerPrefs.GetString("storm_" + index.ToString() + "_injury", string.Empty);
		if (injuryDateStr != string.Empty)
		{
			DateTime date = DateTime.Parse(injuryDateStr);
			TimeSpan span = DateTime.Now.Subtract(date);
			// Remaining seconds, rounded up, are added to now to give the clock time when recovery
			// ends.
			int minsLeft = Mathf.CeilToInt(MattisStatics.MaxInjuryMins * 60f - (float) span.TotalSeconds);
			return DateTime.Now.AddSeconds(minsLeft).ToShortTimeString();
		}
		return string.Empty;
	}

	public bool IsSelectedForAction()
	{

		// The sprite's active state is the selection state here, not the stored preference.
		return selectedForActionSprite.activeSelf;
	}

	public void UnSelectForAction()
	{
		selectedForActionSprite.SetActive(false);
		PlayerPrefs.SetInt("storm_" + index.ToString() + "_selected", 0);
		unSelectedSprite.gameObject.SetActive(true);
	}

	public void SelectForAction()
	{
		selectedForActionSprite.SetActive(true);
		unSelectedSprite.gameObject.SetActive(false);
		
		PlayerPrefs.SetInt("storm_" + index.ToString() + "_selected", 1);
	}
}

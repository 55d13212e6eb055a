/*
 * Fills a table with help entries, an icon and description for each truck upgrade and each
 * firefighter upgrade, and records that the tutorial was shown when it is closed.
 */
using UnityEngine;
using Fragment.RescueMobile.GUI;
using Fragment.Utility.TransformExtensions;

public class RecommendationTutorialView : MonoBehaviour {

	public UITable table;
	public GameObject iconHelpObject;

	// Use this for initialization
	void Start () {
		table.transform.ClearAllChildren();
		// Indices 0 to 3 are cast to truck upgrade values, so the first four enum members are
		// listed.
		for (int index = 0; index < 4; index++)
		{
			GameObject obj = NGUITools.AddChild(table.gameObject, iconHelpObject);
			IconHelpObject help = obj.GetComponent<IconHelpObject>();
			help.icon.spriteName = InfoMenuBase.GetTruckUpgradeIcon((UpgradeInfo.FireTruckUpgrades)index);
			help.label.text = InfoMenuBase.GetFiretruckUpgradeDescrption((UpgradeInfo.FireTruckUpgrades)index);
		}

		// Likewise the first three firefighter upgrade values follow the truck entries.
		for (int index = 0; index < 3; index++)
		{
			GameObject obj = NGUITools.AddChild(table.gameObject, iconHelpObject);
			IconHelpObject help = obj.GetComponent<IconHelpObject>();
			help.icon.spriteName = UpgradeInfo.GetFirefighterUpgradeIcon((UpgradeInfo.FirefighterUpgrades)index);
			help.label.text = InfoMenuBase.GetFirefighterUpgradeDescription((UpgradeInfo.FirefighterUpgrades)index);
		}

		// Reposition lays out the newly added rows in one pass.
		table.Reposition();
	}

	public void CloseClicked()
	{
		gameObject.SetActive(false);
		// Persists the shown flag under RecommendationTutorialShown.
		PlayerPrefs.SetInt("RecommendationTutorialShown", 1);
	}
}

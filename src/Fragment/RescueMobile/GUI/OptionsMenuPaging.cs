/*
 * Builds a tabbed options menu. On each enable it spawns one grid button per page from
 * pageChangePrefab, wires each button's click to sel_vehicleWasClicked and selects page id 0.
 * Selecting a page highlights the matching button, shows only the page whose id equals the clicked
 * value, and copies that page's localized title into both title labels. Start fills the credits
 * text and subscribes SetCredits to language changes, which OnDestroy removes. The tracking toggle
 * flips a stored preference and mirrors it in the tracker and a sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using Fragment.Utility.TransformExtensions;
using Fragment.RescueMobile.Tracking;
using Fragment.RescueMobile.Localization;

namespace Fragment.RescueMobile.GUI
{
	public class OptionsMenuPaging : MonoBehaviour {
		public UIGrid grid;
		public OptionsMenuPage[] pages;
		public GameObject pageChangePrefab;
		public UILabel creditsLabel;
		public UIScrollView creditsScroll;
		public UISprite allowDataGatherSprite;
		public UILabel titleLabel;
		public UILabel titleLabelBg;
		public GameObject debugButtons;

		/// <summary>
		/// Buttons created by the last OnEnable, kept so their click handlers can be detached
		/// before the grid is rebuilt.
		/// </summary>
		private List<VehicleGridSelecting> gridItems = new List<VehicleGridSelecting>();
		// Use this for initialization
		void Start () {
			SetCredits();

			// The checkmark sprite is shown only while tracking is on, matching what
			// EnableTrackingClicked sets later.
			allowDataGatherSprite.enabled = FlurryTracker.TrackingEnabled;

			// Debug buttons stay hidden in release builds and appear only in development builds.
			debugButtons.SetActive(false);
			if (Debug.isDebugBuild)
			{
				debugButtons.SetActive(true);
			}

			// SetCredits runs again on every language change so the credits follow the new
			// language.
			LanguageChanger.languageChanged += SetCredits;
		}

		void SetCredits()
		{
			// Joins two credit entries from the Help sheet, separated by blank lines, after
			// converting each one's color markup.
			creditsLabel.text = MissionObjective.TranslateTextColors(Language.Get("CREDITS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Help))) + "\n\n\n\n\n" + MissionObjective.TranslateTextColors(Language.Get("CREDITS_RONDO", LocalizationSheets.GetName(LocalizationSheets.Sheet.Help)));
		}

		void OnDestroy()
		{
			LanguageChanger.languageChanged -= SetCredits;
		}

		void OnEnable()
		{
			// Handlers are detached from the previous buttons first, so re-enabling the menu does
			// not leave old buttons calling into this component.
			foreach (var gridItem in gridItems)
			{
				gridItem.vehicleWasClicked -= sel_vehicleWasClicked;
			}
			gridItems.Clear();

			grid.transform.ClearAllChildren();

			int index = 0;
			foreach (var item in pages)
			{
				GameObject obj = NGUITools.AddChild(grid.gameObject, pageChangePrefab);
				VehicleGridSelecting gridItem = obj.GetComponent<VehicleGridSelecting>();
				// The button carries the page id, not its position, and the click handler compares
				// that id with page ids.
				gridItem.index = item.id;
				gridItem.vehicleWasClicked += new System.Action<int>(sel_vehicleWasClicked);
				gridItem.icon.spriteName = string.Empty;

				// Icons are picked by position in pages: the first three get fixed sprites, and
				// any later page keeps the empty sprite name set above.
				switch (index) {
				case 0:
					gridItem.icon.spriteName = "settings_settings";
					break;
				case 1:
					gridItem.icon.spriteName = "settings_credits";
					break;
				case 2:
					gridItem.icon.spriteName = "settings_helptips";
					break;
				default:
					break;

				}

				gridItems.Add(gridItem);
				index++;
			}
			grid.repositionNow = true;
			// Opens the page whose id is 0; if no page has id 0, every page ends up hidden.
			sel_vehicleWasClicked(0);
		}

		/// <summary>
		/// obj is a page id. Example: clicking the button for id 2 marks that button active, all
		/// others idle, shows only the page with id 2 and sets its title. The credits scroll
		/// returns to its start on every switch.
		/// </summary>
		void sel_vehicleWasClicked (int obj)
		{
			foreach (var item in gridItems)
			{
				item.selectedSprite.spriteName = ((obj == item.index) ? "upgrade_active" : "upgrade_idle");
			}

			foreach (var page in pages)
			{
				page.gameObject.SetActive(page.id == obj);
				if (page.gameObject.activeSelf)
				{
					titleLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, page.localizationString);
					titleLabelBg.SetLocalizedText(LocalizationSheets.Sheet.Menus, page.localizationString);
				}
			}
			creditsScroll.ResetPosition();
		}

		public void EnableTrackingClicked()
		{
			// A missing preference counts as 1, so tracking is on until the player turns it off;
			// each click flips the value between 1 and 0 and stores it.
			int curTrackigSetting = PlayerPrefs.GetInt("enableTracking", 1);
			if (curTrackigSetting == 1)
			{
				curTrackigSetting = 0;
			}
			else
			{
				curTrackigSetting = 1;
			}
			PlayerPrefs.SetInt("enableTracking", curTrackigSetting);
			FlurryTracker.TrackingEnabled = curTrackigSetting == 1;
			allowDataGatherSprite.enabled = FlurryTracker.TrackingEnabled;
		}

		public void RestoreTransactions()
		{
			Debug.LogError("OptionsMenuPaging::RestoreTransactions");
			FlurryTracker.LogEvent("DLC_OPTIONSMENU_RESTORE_CLICKED", false);
			Unibiller.restoreTransactions();
		}

	}
}

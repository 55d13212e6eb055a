/*
 * Fills the help screen with a contact list and an icon legend, and rebuilds both whenever the
 * language or the game mode changes. FillHelpTables clears both tables first, so each rebuild
 * replaces the rows instead of adding more. The two static events are subscribed in Start and
 * released in OnDestroy, so a destroyed menu is not called back. OnEnable re-lays out both tables
 * and resets their scroll views each time the screen is shown.
 */
using UnityEngine;
using Fragment.Utility.TransformExtensions;
using Fragment.RescueMobile.Localization;

namespace Fragment.RescueMobile.GUI
{
	public class HelpMenu : MonoBehaviour 
	{
		public GameObject contactButtonPrefab;
		public UITable contactsTable;
		public UIScrollView contactsScrollView;
		public UITable iconHelpTable;
		public UIScrollView iconsHelpScrollView;
		public GameObject iconHelpPrefab;
		public UIAtlas upgradesAtlas;
		
		private void Start()
		{
			FillHelpTables();
			
			// The handlers attach to static events, which would keep calling this menu after it is
			// gone unless OnDestroy removes them.
			Localization.LanguageChanger.languageChanged += FillHelpTables;
			MenuRotator.GameModeChanged += GameModeChanged;
		}
		
		private void OnDestroy()
		{
			Localization.LanguageChanger.languageChanged -= FillHelpTables;
			MenuRotator.GameModeChanged -= GameModeChanged;
		}
		
		private void GameModeChanged()
		{
			FillHelpTables();
		}
		
		private void FillHelpTables()
		{
			// Destroying the old rows also drops their contactClicked subscriptions along with
			// them.
			contactsTable.transform.ClearAllChildren();
			iconHelpTable.transform.ClearAllChildren();
			
			// Runs once with i = 1, so the keys read are CONTACT_TITLE_2 and CONTACT_EMAIL_2.
			for(int i = 1; i < 2; i++)
			{
				GameObject contact = NGUITools.AddChild(contactsTable.gameObject, contactButtonPrefab);
				ContactButton button = contact.GetComponent<ContactButton>();
				
				button.contactTitle.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "CONTACT_TITLE_" + (i + 1));
				button.contactEmail.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "CONTACT_EMAIL_" + (i + 1));
				
				button.contactClicked += EmailClicked;
			}
			
			// The privacy policy row reuses the contact prefab but gets no contactClicked handler.
			// Its buttons and colliders are turned off below, so it shows only as text.
			GameObject contactLegal = NGUITools.AddChild(contactsTable.gameObject, contactButtonPrefab);
			ContactButton legalButton = contactLegal.GetComponent<ContactButton>();
			
			legalButton.contactTitle.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "PRIVACY_POLICY_TITLE");
			legalButton.contactEmail.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "PRIVACY_POLICY");
			
			if(legalButton.contactTitle.GetComponent<UIButton>() != null)
				legalButton.contactTitle.GetComponent<UIButton>().enabled = false;
			
			if(legalButton.contactTitle.GetComponent<BoxCollider>() != null)
				legalButton.contactTitle.GetComponent<BoxCollider>().enabled = false;
			
			if(legalButton.contactEmail.GetComponent<UIButton>() != null)
				legalButton.contactEmail.GetComponent<UIButton>().enabled = false;
			
			if(legalButton.contactEmail.GetComponent<BoxCollider>() != null)
				legalButton.contactEmail.GetComponent<BoxCollider>().enabled = false;
			
			// Stormfront adds its eight icons ahead of the shared legend, so they appear first in
			// the table.
			if(MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront)
			{
				for(int i = 0; i < 8; i++)
				{
					GameObject icon = NGUITools.AddChild(iconHelpTable.gameObject, iconHelpPrefab);
					IconHelpObject iconHelp = icon.GetComponent<IconHelpObject>();
					
					iconHelp.icon.spriteName = "HELP_SF_ICON_" + (i + 1);
					iconHelp.label.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "HELP_SF_ICON_" + (i + 1));
				}	
			}
			
			for(int i = 0; i < 21; i++)
			{
				GameObject icon = NGUITools.AddChild(iconHelpTable.gameObject, iconHelpPrefab);
				IconHelpObject iconHelp = icon.GetComponent<IconHelpObject>();
				
				// Sprite names are plain numbers, "1" to "21", each paired with the key
				// HELP_ICON_1 to HELP_ICON_21.
				iconHelp.icon.spriteName = (i + 1).ToString(); // should be the names for the map icon cutouts
				iconHelp.label.SetLocalizedText(Localization.LocalizationSheets.Sheet.Help, "HELP_ICON_" + (i + 1));
			}
			
			for(int i = 0; i < 4; i++)
			{
				GameObject icon = NGUITools.AddChild(iconHelpTable.gameObject, iconHelpPrefab);
				IconHelpObject iconHelp = icon.GetComponent<IconHelpObject>();
				
				// Upgrade icons come from a separate atlas, so it is swapped in before the sprite
				// name is set.
				iconHelp.icon.atlas = upgradesAtlas;
				iconHelp.icon.spriteName = InfoMenuBase.GetTruckUpgradeIcon((UpgradeInfo.FireTruckUpgrades)i);
				// This text is read once from the current language rather than bound to a key, so
				// it stays correct only because a language change reruns this method.
				iconHelp.label.text = InfoMenuBase.GetFiretruckUpgradeDescrption((UpgradeInfo.FireTruckUpgrades)i);
			}
			
			for(int i = 0; i < 3; i++)
			{
				GameObject icon = NGUITools.AddChild(iconHelpTable.gameObject, iconHelpPrefab);
				IconHelpObject iconHelp = icon.GetComponent<IconHelpObject>();
				
				iconHelp.icon.atlas = upgradesAtlas;
				iconHelp.icon.spriteName = UpgradeInfo.GetFirefighterUpgradeIcon((UpgradeInfo.FirefighterUpgrades)i);
				iconHelp.label.text = InfoMenuBase.GetFirefighterUpgradeDescription((UpgradeInfo.FirefighterUpgrades)i);
			}
			
			// Rows added above need a new layout pass, or they stay stacked at their spawn
			// position.
			iconHelpTable.Reposition();
			contactsTable.Reposition();
		}
		
		private void OnEnable()
		{
			Tracking.FlurryTracker.LogEvent("Help_Used", false);
			contactsTable.Reposition();
			iconHelpTable.Reposition();
			contactsScrollView.ResetPosition();
			iconsHelpScrollView.ResetPosition();
			// Lays out the icon table a second time 0.75 seconds later, by which point the rows
			// added in FillHelpTables have run their Start anchoring.
			Invoke("ResetTables", 0.75f);
		}
		
		private void ResetTables()
		{
			iconHelpTable.Reposition();
		}
		
		private void ResetScrollViews()
		{
			contactsScrollView.ResetPosition();
			iconsHelpScrollView.ResetPosition();
		}
		
		public void EmailClicked(string text)
		{
			// Prefixes the string the contact button passes with "mailto:" and hands that URI to
			// the platform, which opens the mail handler.
			Application.OpenURL("mailto:" + text);
		}
	}
}

/*
 * Builds a selectable list of languages, saves the choice to PlayerPrefs and switches Language to
 * it. It then raises the static languageChanged event only when the choice differs from the
 * language already recorded, so listeners rebuild their text only on a real change.
 */
using UnityEngine;
using System.Collections.Generic;
using Fragment.RescueMobile;

namespace Fragment.RescueMobile.Localization
{
	public class LanguageChanger : MonoBehaviour 
	{
		public static System.Action languageChanged;
		public UIGrid grid;
		public GameObject languageSelectPrefab;
		public UIScrollView scrollView;
		
		List<LanguageSelectionItem> languageItems = new List<LanguageSelectionItem>();
		string selectedLanguage = string.Empty;
		
		private void Start()
		{
			selectedLanguage = PlayerPrefs.GetString("selectedLanguage", string.Empty);
			int selectedIndex = 0;
			int index = 0;
			
			// With nothing saved, the first language becomes selectedLanguage and selectedIndex
			// stays 0, so the LanguageSelected(0) call after the loop raises no event. Otherwise
			// selectedIndex follows the currently active language. At least one language is
			// needed, since that call indexes languageItems.
			foreach(string language in Language.GetLanguages())
			{
				if(selectedLanguage == string.Empty)
					selectedLanguage = language;
				else if(Language.CurrentLanguage().ToString() == language) 
					selectedIndex = index; 

				GameObject obj = NGUITools.AddChild(grid.gameObject, languageSelectPrefab);
				LanguageSelectionItem item = obj.GetComponent<LanguageSelectionItem>();
				
				item.index = languageItems.Count;
				languageItems.Add(item);
				item.languageId = language;
				
				string languageName = Language.Get("LANGUAGE_NAME_" + language, "Menus");
				item.label.text = languageName;
				item.itemSelected += LanguageSelected;

				index++;
			}
			
			scrollView.ResetPosition();
			grid.Reposition();
			
			LanguageSelected(selectedIndex);
		}
		
		private void OnEnable()
		{
			// Cancelling first keeps rapid enable toggles from stacking several pending relayouts.
			CancelInvoke("ResetPositions");
			Invoke("ResetPositions", 0.5f);
		}
		
		private void ResetPositions()
		{
			scrollView.ResetPosition();
			grid.Reposition();
		}
		
		private void OnDestroy()
		{
			foreach(LanguageSelectionItem item in languageItems)
			{
				item.itemSelected -= LanguageSelected;
			}
		}
		
		public void LanguageSelected(int index)
		{
			PlayerPrefs.SetString("selectedLanguage", languageItems[index].languageId);

			Language.SwitchLanguage(languageItems[index].languageId);
			
			// The event fires before selectedLanguage is updated. The comparison is therefore
			// against the previous choice, so picking the language already selected again notifies
			// nobody.
			if(selectedLanguage != languageItems[index].languageId && languageChanged != null)
				languageChanged();
			
			selectedLanguage = languageItems[index].languageId;
			
			foreach(LanguageSelectionItem item in languageItems)
			{
				item.selectedSprite.gameObject.SetActive(item.index == index);
			}
		}
	}
}

/*
 * Forwards a click as itemSelected(index), telling the owning list which row was picked.
 */
using UnityEngine;

public class LanguageSelectionItem : MonoBehaviour 
{
	public System.Action<int> itemSelected;
	
	public int index;
	public UISprite selectedSprite;
	public UILabel label;
	public string languageId;
		
	public void Clicked()
	{
		if(itemSelected != null)
			itemSelected(index);
	}
}

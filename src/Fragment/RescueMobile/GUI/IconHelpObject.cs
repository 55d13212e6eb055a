/*
 * Stretches a help row between its grandparent UIPanel's left and right anchors, unless the row
 * belongs to the map menu.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class IconHelpObject : MonoBehaviour 
	{
		public UISprite icon;
		public UILabel label;
		public bool isMapMenu = false;

		private void Start ()
		{
			if(!isMapMenu)
			{
				icon.leftAnchor = transform.parent.parent.GetComponent<UIPanel>().leftAnchor;
				label.rightAnchor = transform.parent.parent.GetComponent<UIPanel>().rightAnchor;
			}
		}
	}

}

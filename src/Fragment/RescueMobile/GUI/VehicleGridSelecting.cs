/*
 * One vehicle cell in a selection grid. VehicleClicked raises vehicleWasClicked with this cell's
 * index, which VehicleInfo assigns while filling its grid.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class VehicleGridSelecting : MonoBehaviour
	{
		public UISprite selectedSprite;
		public UISprite icon;
		public UISprite exclamationMark;
		
		public int index;

		public event System.Action<int> vehicleWasClicked;

		public void VehicleClicked()
		{
			if(vehicleWasClicked != null)
				vehicleWasClicked(index);
		}
	}
}

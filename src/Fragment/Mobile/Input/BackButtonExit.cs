/*
 * Quits the application whenever the mobile back button raises its Pressed event.
 */
using UnityEngine;

namespace Fragment.Mobile.Input
{
	public class BackButtonExit : MonoBehaviour
	{
		void Awake()
		{
			BackButton.Pressed += HandleBackButtonPressed;
		}

		void HandleBackButtonPressed()
		{
			Debug.Log("Exiting");
			Application.Quit();
		}
	}
}

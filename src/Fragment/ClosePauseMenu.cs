/*
 * On click, hides the object two levels above this one and restores normal time scale.
 */
using UnityEngine;

namespace Fragment
{
	public class ClosePauseMenu : MonoBehaviour
	{
		void OnClick()
		{
			gameObject.transform.parent.parent.gameObject.SetActive(false);
			Time.timeScale = 1;
		}
	}
}

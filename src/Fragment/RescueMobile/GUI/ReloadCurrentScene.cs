/*
 * On click, unloads unused assets, then reloads the currently loaded level.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class ReloadCurrentScene : MonoBehaviour 
	{
		void OnClick()
		{
			Resources.UnloadUnusedAssets();
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}

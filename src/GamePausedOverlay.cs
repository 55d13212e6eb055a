/*
 * Hides itself once the game starts, and whenever the application regains focus destroys any
 * object tagged LoadingScreen.
 */
using UnityEngine;

public class GamePausedOverlay : MonoBehaviour 
{
	public void GameStarted()
	{
		gameObject.SetActive(false);
	}

	void OnApplicationFocus(bool focus)
	{	
		if ( focus )
		{
            GameObject launchBackground = GameObject.FindGameObjectWithTag("LoadingScreen");
            if (launchBackground != null)
            {
            	DestroyImmediate(launchBackground);
            }
		}
	}
}

/*
 * Shows the first panel for two seconds, then cross-fades to the second panel and starts loading
 * scene 1 in the background once the fade is done.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
    public UIPanel rondoPanel;
    public UIPanel fragPanel;

    private float timeRemaining = 2;
    private bool levelLoaded = false;

	// Use this for initialization
	void Awake () {
	    rondoPanel.alpha = 1;
	    fragPanel.alpha = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    timeRemaining -= Time.deltaTime;
        if (timeRemaining <= 0)
        {
            // Alpha changes by one per second, so the fade takes about one second and loading
            // starts near the three-second mark.
            rondoPanel.alpha -= Time.deltaTime;
            fragPanel.alpha += Time.deltaTime;

            if (fragPanel.alpha >= 1f && !levelLoaded)
            {
                // Update keeps running while loading, so the flag stops the load from being
                // started twice.
                levelLoaded = true;
                Application.LoadLevelAsync(1);
            }
        }
	}
}

/*
 * Pauses the game when the window leaves full screen. WsaFullscreen uses the single Instance set
 * in Awake to toggle every registered UI root, set the time scale to 0 or 1, and switch a
 * localized pause message on or off in the GUI text.
 */
using UnityEngine;

public class WsaSnap : MonoBehaviour
{
	public UnityEngine.GameObject[] uiRoots;
    public static bool WsaSnapFullScreen = true;

    public static WsaSnap Instance;

    void Awake()
    {
        Instance = this;
        Instance.guiText.text = string.Empty;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static void WsaFullscreen(bool fullScreen, int width, int originalWidth)
	{
		WsaSnapFullScreen = fullScreen;
		// The static flag is updated first, but every other step needs a live Instance that has
		// uiRoots.
		if(Instance != null && Instance.uiRoots != null)
		{
			for(int i = 0; i < Instance.uiRoots.Length; i++)
			{
				Instance.uiRoots[i].SetActive(fullScreen);
			}

			// Example: fullScreen false gives a time scale of 0, freezing time-scaled updates
			// until full screen returns.
			Time.timeScale = fullScreen == true ? 1f : 0f;
		if(fullScreen)
		{
			Instance.guiText.text = string.Empty;
		}
		else
		{
			Instance.guiText.text = Language.Get("PAUSE_RT", Fragment.RescueMobile.Localization.LocalizationSheets.GetName(Fragment.RescueMobile.Localization.LocalizationSheets.Sheet.Menus));
		}
		if(fullScreen && MenuRotator.instance!=null)
		{
			MenuRotator.instance.SetViewVisibilities();
		}
		}
	}
}

/*
 * On click, logs a mission-leave analytics event and loads sceneToLoad, optionally through the
 * loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Fragment.RescueMobile.Tracking;

namespace Fragment.RescueMobile.GUI
{
	public class LeaveMissionButton : MonoBehaviour 
	{
		public string sceneToLoad;
        public bool useLoadingScreen = true;
		void OnClick()
		{
		    LevelStartArguments compositeArguments = LevelStartArguments.Instance;
            if (compositeArguments.startLevelAsRandom)
            {
                Dictionary <string, string>parameters = new Dictionary<string, string>();
                parameters.Add("Difficulty", LevelStartArguments.Instance.DifficultyCategory);
                FlurryTracker.LogEvent("Mission_Leave_" + LevelStartArguments.Instance.FlurryEventKey, parameters);
            } else
            {
                FlurryTracker.LogEvent("Mission_Leave_" + LevelStartArguments.Instance.FlurryEventKey);
            }

		    LoadScene.Load(sceneToLoad, useLoadingScreen);
		}
	}
}

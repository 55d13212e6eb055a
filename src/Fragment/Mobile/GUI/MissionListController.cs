/*
 * Buttons record which scene build index to load, and a separate confirm action starts loading
 * that index asynchronously.
 */
using UnityEngine;


namespace Fragment.Mobile.GUI
{
    public class MissionListController : MonoBehaviour
    {

        /// <summary>
        /// Defaults to 0, so calling LoadSelectedLevel before any Load method loads build index 0.
        /// </summary>
        int _levelToLoadIndex;

        public void LoadIndustrial()
        {
            this._levelToLoadIndex = 1;
        }

        public void LoadArmybase()
        {
            this._levelToLoadIndex = 2;
        }

        public void LoadUrban1()
        {
            Debug.Log("Loading level at index 3 (urban 1 /US freeplay)");
            this._levelToLoadIndex = 3;
        }

        public void LoadUrban2() {
            Debug.Log("Loading level at index 4 (urban 2 / US urban)");
            this._levelToLoadIndex = 4;
        }

        public void LoadSelectedLevel()
        {
            Debug.Log("Loading level" + this._levelToLoadIndex);

            Application.LoadLevelAsync(this._levelToLoadIndex);

        }
    }
}

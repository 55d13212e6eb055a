using UnityEngine;
using Fragment.RescueMobile;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Loads a scene either directly or through the loading screen scene. The target is kept in
    /// static fields across the scene change.
    /// </summary>
    public class LoadScene : MonoBehaviour
    {
        /// <summary>
        /// -1 means no scene index has been requested, and DelayedSceneLoad then uses defaultLevel.
        /// </summary>
        static int _sceneToLoad = -1;

        //The level loaded when no scene has been specified.
        public int defaultLevel = 1;

        //Should we send a message with the progress of the load operation
        public bool sendProgressMessage;


        //The actual async load object
        AsyncOperation _loadOperation;

        static string _sceneNameToLoad;

        //The name of the message that carries the progress
        public string messageName = "DisplayProgress";

        //The numbers of receiver that will recive the progress message.
        public GameObject[] receivers;

        private const string LoadingScreenSceneName = "LoadingScreen";

        /// <summary>
        ///     Loads the scene and displays the loading screen.
        /// </summary>
        /// <param name="sceneName">Name of the scene.</param>
        public static void Load( string sceneName )
        {
            Load( sceneName, true );
        }

        public static void Load( string sceneName, bool useLoadingScreen )
        {
            if(!useLoadingScreen)
            {
                Resources.UnloadUnusedAssets();
                Application.LoadLevelAsync(sceneName);
            }
            else
            {
                Resources.UnloadUnusedAssets();
                _sceneNameToLoad = sceneName;
                // The loading screen's own LoadScene instance reads _sceneNameToLoad in
                // DelayedSceneLoad.
                Application.LoadLevel(LoadingScreenSceneName);
            }
        }

        public static void Load( int scene)
        {
            Load(scene, true);
        }

        public static void Load( int scene, bool useLoadingScreen)
        {
            if( !useLoadingScreen )
            {
                Resources.UnloadUnusedAssets();
                Application.LoadLevelAsync( scene );
            }
            else
            {
                Resources.UnloadUnusedAssets();
                // The stored name is cleared because a name takes priority over an index in
                // DelayedSceneLoad.
                _sceneNameToLoad = null;
                _sceneToLoad = scene;
                Application.LoadLevel( LoadingScreenSceneName );
            }
        }

        void Awake()
        {
            // Kills every tween left from the previous scene before objects are destroyed.
            HOTween.Kill();
        }

        void Start()
        {
            Resources.UnloadUnusedAssets();

    		// Restores normal speed in case the previous scene was paused.
    		Time.timeScale = 1;

            // The short delay lets the loading screen draw before the heavy load starts.
            Invoke( "DelayedSceneLoad", 0.5f );
        }

        void DelayedSceneLoad()
        {
            // If we're loading a normal level, we use the string version.
            if(!string.IsNullOrEmpty(_sceneNameToLoad))
            {
                _loadOperation = Application.LoadLevelAsync(_sceneNameToLoad);
            }
            // If nothing is specified, use the default level.
            else if (_sceneToLoad < 0)
            {
                _loadOperation = Application.LoadLevelAsync(defaultLevel);
            }
            else
            {
                // An index is loaded additively, so the loading screen scene stays until something
                // else removes it.
                _loadOperation = Application.LoadLevelAdditiveAsync(_sceneToLoad);
                LevelStartArguments.Instance.sceneNumber = _sceneToLoad;
            }

            if(!sendProgressMessage)
            {
                // Without progress messages there is nothing left for Update to do.
                enabled = false;
            }
        }

        void Update()
        {
            if ( !sendProgressMessage || _loadOperation == null )
            {
                return;
            }

            foreach(GameObject receiver in receivers)
            {
                // Progress runs from 0 to 1. DontRequireReceiver avoids errors on objects with no
                // handler.
                receiver.SendMessage(messageName, _loadOperation.progress, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

// Stand-in for Unity's Application: scene loading through the scenes UnityHost registered, paths, platform and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static int loadedLevelIndex = -1;
        internal static string loadedLevelNameValue = "";

        public static int loadedLevel
        {
            get { return loadedLevelIndex; }
        }

        public static string loadedLevelName
        {
            get { return loadedLevelNameValue; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// This stub always returns English, whatever the machine's language, whereas Unity reports
        /// the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-player");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This stub only logs the address, whereas Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            if (PlayerPrefs.Loaded)
            {
                PlayerPrefs.Save();
            }
            UnityHost.SendToAll("OnApplicationQuit");
            UnityHost.QuitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            UnityHost.RequestLoad(index, null, false, null);
        }

        public static void LoadLevel(string name)
        {
            UnityHost.RequestLoad(-1, name, false, null);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation operation = new AsyncOperation();
            UnityHost.RequestLoad(index, null, false, operation);
            return operation;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            UnityHost.RequestLoad(-1, name, false, operation);
            return operation;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(int index)
        {
            AsyncOperation operation = new AsyncOperation();
            UnityHost.RequestLoad(index, null, true, operation);
            return operation;
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Spanish = 34,
        Unknown = 42
    }
}

using System;
using UnityEngine;

namespace Fragment.Mobile.Input
{
    /// <summary>
    /// Subscribing creates a hidden listener object, kept across scene loads (and made again if it
    /// was destroyed), which raises Pressed on the frame the back key goes down.
    /// </summary>
    public static class BackButton
    {
        private static Action _pressed;
        private static BackButtonListener _listener;

        public static event Action Pressed
        {
            add
            {
                _pressed += value;
                EnsureListener();
            }
            remove
            {
                _pressed -= value;
            }
        }

        private static void EnsureListener()
        {
            if (_listener == null)
            {
                var go = new GameObject("BackButton");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _listener = go.AddComponent<BackButtonListener>();
            }
        }

        private static void Raise()
        {
            if (_pressed != null)
            {
                _pressed();
            }
        }

        private class BackButtonListener : MonoBehaviour
        {
            void Update()
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
                {
                    Raise();
                }
            }
        }
    }
}

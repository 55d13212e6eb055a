/*
 * Keeps one cursor object per prefab in a static map and shows it only while its finger is in a
 * phase other than None. Create reuses a live cursor for the prefab or makes one under the object
 * tagged "MainUIRoot". Update hides the cursor once its finger is gone or idle.
 */
using System.Collections.Generic;
using Assets.Plugins.FingerGestures.Scripts.FingerGestures;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class TouchCursor : MonoBehaviour
    {
        private Finger _touch;

        private UnityEngine.GameObject _prefab;

        private static readonly Dictionary<GameObject, TouchCursor> _instantiatedCursors = new Dictionary<GameObject, TouchCursor>();

        public bool PositionLocked {get; set; }

        public static TouchCursor Create(GameObject prefab, Finger touch)
        {
            TouchCursor instance;
            bool cursorExists = _instantiatedCursors.TryGetValue(prefab, out instance);
            // Destroyed Unity objects compare equal to null, so an entry whose cursor was
            // destroyed is dropped and a new cursor is made. The static map itself outlives scene
            // loads.
            if (cursorExists && instance != null)
            {
                instance.Touch = touch;
                instance._prefab = prefab;
                return instance;
            }
            if (cursorExists && instance == null)
                _instantiatedCursors.Remove(prefab);
            GameObject go = NGUITools.AddChild(GameObject.FindGameObjectWithTag("MainUIRoot"), prefab);
            if (go == null)
                return null;
            go.name = "Cursor";
            instance = go.GetOrAddComponent<TouchCursor>();
            instance.Touch = touch;
            _instantiatedCursors.Add(prefab, instance);
            return instance;
        }

        private Finger Touch
        {
            get { return _touch; }
            set
            {
                _touch = value;
                if (gameObject == null)
                    Debug.LogError("TouchCurtsor gameObject null", this);
                // Hides the cursor for a null finger or one in phase None. Update stops running
                // once the object is inactive, so only a later Create can show it again.
                gameObject.SetActive(value != null && value.Phase != FingerPhase.None);
            }
        }

        protected virtual void Start()
        {
            UIRoot.GetPixelSizeAdjustment(gameObject);
            transform.localPosition = new Vector3(2000, 2000);
        }

        protected virtual void Update()
        {
            if (Touch == null)
            {
                gameObject.SetActive(false);
                return;
            }
            switch(Touch.Phase)
            {
                case FingerPhase.None:
                    gameObject.SetActive(false);
                    break;
            }
        }

        protected virtual void OnDestroy()
        {
            // _prefab is assigned only when Create reuses an existing cursor, so a cursor
            // destroyed before any reuse leaves its entry for the stale check in Create.
            if (_prefab != null)
            {
                if (_instantiatedCursors.ContainsKey(_prefab))
                    Destroy(_instantiatedCursors[_prefab].gameObject);
                _instantiatedCursors.Remove(_prefab);
            }
        }
    }
}

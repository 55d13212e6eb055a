// Stand-in for Unity's Input (touches, mouse, keys) with Touch, TouchPhase and KeyCode; UnityHost sets the state each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Touch[] currentTouches = new Touch[0];
        internal static Vector3 mousePositionValue = Vector3.zero;
        internal static bool mouseHeld;
        internal static bool mouseHeldLastFrame;
        internal static bool mouseDown;
        internal static bool mouseUp;
        internal static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        public static Vector3 mousePosition
        {
            get { return mousePositionValue; }
        }

        /// <summary>
        /// Only the left button (0) is tracked here, so buttons 1 and 2 always read false in
        /// GetMouseButton, GetMouseButtonDown and GetMouseButtonUp, unlike Unity, which reports the
        /// right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        // Called by UnityHost at the start of each frame: a pressed key is down (and held) for one frame, up the frame after.
        internal static void BeginFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            mouseDown = mouseHeld && !mouseHeldLastFrame;
            mouseUp = !mouseHeld && mouseHeldLastFrame;
            mouseHeldLastFrame = mouseHeld;
        }

        internal static void Reset()
        {
            currentTouches = new Touch[0];
            mousePositionValue = Vector3.zero;
            mouseHeld = false;
            mouseHeldLastFrame = false;
            mouseDown = false;
            mouseUp = false;
            keysPressed.Clear();
            keysDown.Clear();
            keysUp.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Only a few of Unity's key codes exist in this stub; the ones present carry Unity's own
    /// numbers.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319
    }
}

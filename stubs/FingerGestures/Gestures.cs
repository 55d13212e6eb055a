// Stand-in for the FingerGestures plugin's gesture data: the state and fields that the game reads.
using Assets.Plugins.FingerGestures.Scripts.Base;
using Assets.Plugins.FingerGestures.Scripts.Components;
using UnityEngine;

namespace Assets.Plugins.FingerGestures.Scripts.Base
{
    /// <summary>
    /// Plain settable gesture data with no logic; each value is whatever the recognizers assign.
    /// </summary>
    public enum GestureRecognitionState
    {
        Started,
        InProgress,
        Ended,
        Failed
    }

    public abstract class BaseGesture
    {
        public GestureRecognitionState State { get; set; }

        public Vector2 Position { get; set; }

        public Vector2 StartPosition { get; set; }

        public GameObject Selection { get; set; }

        public GameObject StartSelection { get; set; }

        public ScreenRaycastData Raycast { get; set; }
    }

    public class PinchGesture : BaseGesture
    {
    }

    public class SwipeGesture : BaseGesture
    {
    }

    public class TwistGesture : BaseGesture
    {
    }
}

public class DragGesture : BaseGesture
{
    public Vector2 DeltaMove { get; set; }

    public Vector2 TotalMove { get; set; }
}

public class TapGesture : BaseGesture
{
}

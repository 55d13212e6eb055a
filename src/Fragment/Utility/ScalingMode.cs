/*
 * Five scaling modes; Stretch is 0 and so the default value.
 */
namespace Fragment.Utility
{
    public enum ScalingMode
    {
        Stretch,
        FitHeight,
        FitWidth,
        TouchInside,
        TouchOutside,
    }
}

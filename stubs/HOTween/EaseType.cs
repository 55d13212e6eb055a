// Stand-in for HOTween's EaseType enum: the ease curves that the game picks.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseInOutQuad,
        EaseOutCubic,
        EaseInOutQuart,
        EaseInOutSine,
        EaseOutBack,
        EaseOutBounce
    }
}

// Stand-in for HOTween's TweenDelegate: the callback type that tweens call when they end.
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

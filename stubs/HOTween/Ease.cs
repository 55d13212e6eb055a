// Stand-in for HOTween's ease equations: the standard curves that map elapsed time to progress.
using System;

namespace Holoville.HOTween.Core
{
    internal static class Ease
    {
        /// <summary>
        /// Maps a time fraction in 0..1 to a progress fraction (EaseOutBack overshoots 1).
        /// </summary>
        public static float Apply(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.EaseOutQuad:
                    return -t * (t - 2f);
                case EaseType.EaseInOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case EaseType.EaseOutCubic:
                {
                    float u = t - 1f;
                    return u * u * u + 1f;
                }
                case EaseType.EaseInOutQuart:
                {
                    if (t < 0.5f)
                    {
                        return 8f * t * t * t * t;
                    }
                    float u = t - 1f;
                    return 1f - 8f * u * u * u * u;
                }
                case EaseType.EaseInOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case EaseType.EaseOutBack:
                {
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                }
                case EaseType.EaseOutBounce:
                    return Bounce(t);
                default:
                    return t;
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}

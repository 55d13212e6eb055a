// Stand-in for HOTween's HOTween class: creates tweens and plays them every frame through a hidden driver object.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        internal const EaseType DefaultEase = EaseType.EaseOutQuad;

        private static readonly List<ABSTweenComponent> Tweens = new List<ABSTweenComponent>();
        private static HOTweenDriver _driver;

        public static void Init()
        {
            EnsureDriver();
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            AddTween(tweener);
            return tweener;
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        public static Tweener To(object target, float duration, string propName, object endValue, bool isRelative, EaseType easeType, float delay)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue, isRelative).Ease(easeType).Delay(delay));
        }

        /// <summary>
        /// Kills every tween and sequence; returns how many there were.
        /// </summary>
        public static int Kill()
        {
            int count = 0;
            foreach (ABSTweenComponent tween in Tweens)
            {
                if (!tween.destroyed)
                {
                    tween.Kill();
                    count++;
                }
            }
            Tweens.Clear();
            return count;
        }

        /// <summary>
        /// Kills the tweens of this very target (tweens of its transform are another target).
        /// </summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (ABSTweenComponent tween in Tweens)
            {
                if (tween.HasTarget(target))
                {
                    tween.KillTweensOf(target);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True while a tween of the target plays (waiting for its delay counts; paused doesn't).
        /// </summary>
        public static bool IsTweening(object target)
        {
            foreach (ABSTweenComponent tween in Tweens)
            {
                if (tween.IsPlaying && tween.Owner == null && tween.HasTarget(target))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True while a tween or sequence with this id plays.
        /// </summary>
        public static bool IsTweening(string id)
        {
            foreach (ABSTweenComponent tween in Tweens)
            {
                if (tween.IsPlaying && tween.Owner == null && tween.id == id)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void AddTween(ABSTweenComponent tween)
        {
            EnsureDriver();
            if (!Tweens.Contains(tween))
            {
                Tweens.Add(tween);
            }
        }

        /// <summary>
        /// One frame: every playing tween moves on by dt. Killed, finished and appended tweens leave the list.
        /// </summary>
        internal static void Advance(float dt)
        {
            ABSTweenComponent[] snapshot = Tweens.ToArray();
            foreach (ABSTweenComponent tween in snapshot)
            {
                if (tween.Owner == null)
                {
                    tween.Advance(dt);
                }
            }
            Tweens.RemoveAll(t => t.destroyed || t.Owner != null);
        }

        /// <summary>
        /// The driver lives on a kept object; it is made again when it has been destroyed.
        /// </summary>
        private static void EnsureDriver()
        {
            if (_driver == null)
            {
                var go = new GameObject("HOTween");
                _driver = go.AddComponent<HOTweenDriver>();
                Object.DontDestroyOnLoad(go);
            }
        }
    }

    /// <summary>
    /// The hidden component whose Update plays the tweens.
    /// </summary>
    internal sealed class HOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            HOTween.Advance(Time.deltaTime);
        }
    }
}

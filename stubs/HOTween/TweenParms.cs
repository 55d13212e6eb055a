// Stand-in for HOTween's TweenParms: the chained settings of a tween (properties, ease, delay, speed, callback, paused).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal struct PropSpec
        {
            public string Name;
            public object Value;
            public bool Relative;
        }

        internal readonly List<PropSpec> Props = new List<PropSpec>();
        internal EaseType EaseValue = HOTween.DefaultEase;
        internal float DelayValue;
        internal bool SpeedBasedValue;
        internal bool PausedValue;
        internal TweenDelegate.TweenCallback OnCompleteValue;

        /// <summary>
        /// Tweens the named field or property to the value (a PlugVector3Path moves a Vector3 along a path).
        /// </summary>
        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            PropSpec spec;
            spec.Name = propName;
            spec.Value = endValue;
            spec.Relative = isRelative;
            Props.Add(spec);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            EaseValue = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            DelayValue = delay;
            return this;
        }

        /// <summary>
        /// With speed-based set, the tween's duration argument is a speed in units per second.
        /// </summary>
        public TweenParms SpeedBased(bool speedBased = true)
        {
            SpeedBasedValue = speedBased;
            return this;
        }

        /// <summary>
        /// The tween is created paused; Play starts it.
        /// </summary>
        public TweenParms Pause()
        {
            PausedValue = true;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            OnCompleteValue = function;
            return this;
        }
    }
}

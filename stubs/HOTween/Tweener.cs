// Stand-in for HOTween's Tweener: one tween of a target's fields and properties over time.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        internal readonly object Target;
        private readonly List<PropertyTween> _props = new List<PropertyTween>();
        private readonly EaseType _ease;
        private readonly float _delay;
        private readonly bool _speedBased;
        private readonly TweenDelegate.TweenCallback _onComplete;
        private float _duration;
        private float _elapsed;
        private bool _started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            Target = target;
            _duration = duration;
            _ease = parms.EaseValue;
            _delay = parms.DelayValue;
            _speedBased = parms.SpeedBasedValue;
            _onComplete = parms.OnCompleteValue;
            Paused = parms.PausedValue;
            foreach (TweenParms.PropSpec spec in parms.Props)
            {
                var prop = new PropertyTween(spec.Name, spec.Value, spec.Relative);
                if (prop.Bind(target))
                {
                    _props.Add(prop);
                }
            }
        }

        /// <summary>
        /// Delay plus duration as given (a speed-based tween's duration is known only once it starts).
        /// </summary>
        internal float FullDuration
        {
            get { return _delay + _duration; }
        }

        internal float Delay
        {
            get { return _delay; }
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object unityObject = Target as UnityEngine.Object;
                return unityObject is not null && unityObject == null;
            }
        }

        internal override void Advance(float dt)
        {
            if (destroyed || Paused)
            {
                return;
            }
            if (TargetDestroyed)
            {
                destroyed = true;
                return;
            }
            _elapsed += dt;
            if (_elapsed < _delay)
            {
                return;
            }
            if (GoTo(_elapsed - _delay))
            {
                destroyed = true;
                Complete();
            }
        }

        /// <summary>
        /// Sets the target to its state t seconds after the start (past the delay). True when that
        /// is the end.
        /// </summary>
        internal bool GoTo(float t)
        {
            if (!_started)
            {
                Startup();
            }
            bool atEnd = t >= _duration;
            float p = atEnd ? 1f : Ease.Apply(_ease, Math.Max(0f, t) / _duration);
            foreach (PropertyTween prop in _props)
            {
                prop.Apply(Target, p, atEnd);
            }
            return atEnd;
        }

        internal void Complete()
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        }

        /// <summary>
        /// Reads the start values; a speed-based tween turns its speed into a duration here.
        /// </summary>
        private void Startup()
        {
            _started = true;
            float distance = 0f;
            foreach (PropertyTween prop in _props)
            {
                prop.Startup(Target);
                distance = Math.Max(distance, prop.Distance());
            }
            if (_speedBased)
            {
                _duration = _duration > 0f ? distance / _duration : 0f;
            }
        }

        internal override bool HasTarget(object target)
        {
            return !destroyed && ReferenceEquals(Target, target);
        }

        internal override void KillTweensOf(object target)
        {
            if (ReferenceEquals(Target, target))
            {
                destroyed = true;
            }
        }
    }
}

// Stand-in for HOTween's Sequence: tweens played one after another, the whole repeated `loops` times.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Sequence : ABSTweenComponent
    {
        private readonly List<Tweener> _items = new List<Tweener>();
        private readonly List<float> _starts = new List<float>();
        private float _length;
        private float _elapsed;
        private int _loop;
        private int _next;

        /// <summary>
        /// How many times the sequence plays; each loop starts again from the first tween's start.
        /// </summary>
        public int loops = 1;

        /// <summary>
        /// A new sequence waits for Play.
        /// </summary>
        public Sequence()
        {
            Paused = true;
        }

        /// <summary>
        /// Adds the tween at the end; the sequence now plays it. Returns the sequence's length.
        /// </summary>
        public float Append(Tweener tween)
        {
            tween.Owner = this;
            tween.Paused = false;
            _items.Add(tween);
            _starts.Add(_length);
            _length += tween.FullDuration;
            return _length;
        }

        internal override void Advance(float dt)
        {
            if (destroyed || Paused)
            {
                return;
            }
            _elapsed += dt;
            int count = loops < 1 ? 1 : loops;
            while (true)
            {
                float loopTime = _elapsed - _loop * _length;
                while (_next < _items.Count && loopTime >= _starts[_next] + _items[_next].FullDuration)
                {
                    Tweener done = _items[_next];
                    _next++;
                    if (Alive(done))
                    {
                        done.GoTo(done.FullDuration);
                        done.Complete();
                    }
                }
                if (_next < _items.Count)
                {
                    Tweener current = _items[_next];
                    float t = loopTime - _starts[_next] - current.Delay;
                    if (t >= 0f && Alive(current))
                    {
                        current.GoTo(t);
                    }
                    return;
                }
                _loop++;
                if (_loop >= count || _length <= 0f)
                {
                    destroyed = true;
                    return;
                }
                // Restart: every tween goes back to its start, the first one last.
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (Alive(_items[i]))
                    {
                        _items[i].GoTo(0f);
                    }
                }
                _next = 0;
            }
        }

        private static bool Alive(Tweener tween)
        {
            if (!tween.destroyed && tween.TargetDestroyed)
            {
                tween.Kill();
            }
            return !tween.destroyed;
        }

        internal override bool HasTarget(object target)
        {
            if (destroyed)
            {
                return false;
            }
            foreach (Tweener tween in _items)
            {
                if (tween.HasTarget(target))
                {
                    return true;
                }
            }
            return false;
        }

        internal override void KillTweensOf(object target)
        {
            foreach (Tweener tween in _items)
            {
                tween.KillTweensOf(target);
            }
        }
    }
}

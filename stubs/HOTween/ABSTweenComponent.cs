// Stand-in for HOTween's ABSTweenComponent: what tweens and sequences share (play state, id, kill).
namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        private string _id = "";

        internal bool Paused;

        /// <summary>
        /// The sequence that plays this tween, or null when HOTween plays it directly.
        /// </summary>
        internal ABSTweenComponent Owner;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// True once the tween is killed (by hand or after it completed).
        /// </summary>
        public bool destroyed { get; internal set; }

        public void Play()
        {
            if (destroyed)
            {
                return;
            }
            Paused = false;
            if (Owner == null)
            {
                HOTween.AddTween(this);
            }
        }

        public void Pause()
        {
            Paused = true;
        }

        public void Kill()
        {
            destroyed = true;
        }

        /// <summary>
        /// Advances the tween by dt seconds; called by HOTween's driver each frame.
        /// </summary>
        internal abstract void Advance(float dt);

        /// <summary>
        /// True while the tween (or, for a sequence, one of its tweens) moves the target.
        /// </summary>
        internal abstract bool HasTarget(object target);

        internal abstract void KillTweensOf(object target);

        internal bool IsPlaying
        {
            get { return !destroyed && !Paused; }
        }
    }
}

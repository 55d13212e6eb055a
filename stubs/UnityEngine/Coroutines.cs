// Stand-in for Unity's yield instructions (WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate), Coroutine and AsyncOperation; UnityHost resumes them.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal Coroutine waiter;

        // What the coroutine waits for: a frame number, a time, the fixed step, the end of frame, or another object that must be done.
        internal int resumeFrame;
        internal double resumeTime = -1.0;
        internal bool waitFixed;
        internal bool waitEndOfFrame;
        internal Coroutine waitCoroutine;
        internal object waitDoneObject;

        internal Coroutine()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public float progress
        {
            get { return done ? 1f : 0f; }
        }
    }
}

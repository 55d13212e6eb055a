// Stand-in for Unity's MonoBehaviour: the base of game scripts; coroutines and Invoke (run by UnityHost's frame loop).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life-cycle state kept for the host's frame loop.
        internal bool awakeCalled;
        internal bool onEnableCalled;
        internal bool startCalled;
        internal bool startQueued;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return UnityHost.StartRoutine(this, routine, null);
        }

        public void Invoke(string methodName, float time)
        {
            UnityHost.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            UnityHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            UnityHost.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            UnityHost.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return UnityHost.IsInvoking(this, methodName);
        }
    }
}

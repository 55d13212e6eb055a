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

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = UnityHost.CallMethod(this, methodName, value, out bool found);
            IEnumerator routine = result as IEnumerator;
            if (!found || routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            return UnityHost.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            UnityHost.StopRoutines(this, routine, null, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            UnityHost.StopRoutines(this, null, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            UnityHost.StopRoutines(this, null, null, methodName);
        }

        public void StopAllCoroutines()
        {
            UnityHost.StopAllRoutines(this);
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

        public bool IsInvoking()
        {
            return UnityHost.HasInvoke(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return UnityHost.HasInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

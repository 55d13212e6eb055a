// Stand-in for the Unity player loop: coroutines and Invoke/InvokeRepeating, resumed by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        private enum CoroutinePhase
        {
            Fixed,
            Frame,
            EndOfFrame
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float rate;
            public bool cancelled;
        }

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine gives null here, whereas Unity's StartCoroutine throws a
            // NullReferenceException for it.
            if (routine == null)
            {
                return null;
            }
            if (owner.isDestroyed || !owner.gameObject.activeInHierarchy || owner.gameObject.IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutine.methodName = methodName;
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            if (coroutine.finished)
            {
                return;
            }
            bool moved;
            try
            {
                moved = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, coroutine.owner);
                moved = false;
            }
            if (coroutine.finished)
            {
                return;
            }
            if (!moved)
            {
                Finish(coroutine);
                return;
            }
            SetWait(coroutine, coroutine.routine.Current);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutines.Remove(coroutine);
            Coroutine waiter = coroutine.waiter;
            if (waiter != null && !waiter.finished && waiter.waitCoroutine == coroutine)
            {
                waiter.waitCoroutine = null;
                Advance(waiter);
            }
        }

        private static void SetWait(Coroutine coroutine, object current)
        {
            coroutine.resumeFrame = Time.frames + 1;
            coroutine.resumeTime = -1.0;
            coroutine.waitFixed = false;
            coroutine.waitEndOfFrame = false;
            coroutine.waitCoroutine = null;
            coroutine.waitDoneObject = null;
            if (current == null)
            {
                return;
            }
            WaitForSeconds seconds = current as WaitForSeconds;
            IEnumerator nested = current as IEnumerator;
            Coroutine inner = current as Coroutine;
            if (seconds != null)
            {
                coroutine.resumeTime = Time.scaledTime + seconds.seconds;
            }
            else if (current is WaitForFixedUpdate)
            {
                coroutine.waitFixed = true;
            }
            else if (current is WaitForEndOfFrame)
            {
                coroutine.waitEndOfFrame = true;
            }
            else if (nested != null)
            {
                inner = StartRoutine(coroutine.owner, nested, null);
            }
            else if (IsDoneProperty(current) != null)
            {
                coroutine.waitDoneObject = current;
            }
            if (inner != null && !inner.finished)
            {
                inner.waiter = coroutine;
                coroutine.waitCoroutine = inner;
            }
        }

        private static PropertyInfo IsDoneProperty(object value)
        {
            PropertyInfo property = value.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
            return property != null && property.PropertyType == typeof(bool) ? property : null;
        }

        private static void ResumeCoroutines(CoroutinePhase phase)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished || coroutine.waitCoroutine != null)
                {
                    continue;
                }
                bool resume;
                if (phase == CoroutinePhase.Fixed)
                {
                    resume = coroutine.waitFixed;
                }
                else if (phase == CoroutinePhase.EndOfFrame)
                {
                    resume = coroutine.waitEndOfFrame;
                }
                else if (coroutine.waitFixed || coroutine.waitEndOfFrame || coroutine.resumeFrame > Time.frames)
                {
                    resume = false;
                }
                else if (coroutine.waitDoneObject != null)
                {
                    resume = (bool)IsDoneProperty(coroutine.waitDoneObject).GetValue(coroutine.waitDoneObject);
                }
                else if (coroutine.resumeTime >= 0.0)
                {
                    resume = Time.scaledTime >= coroutine.resumeTime - 1e-6;
                }
                else
                {
                    resume = true;
                }
                if (resume)
                {
                    Advance(coroutine);
                }
            }
        }

        internal static void StopAllRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if ((object)coroutine.owner == (object)owner)
                {
                    coroutine.finished = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            InvokeEntry entry = new InvokeEntry();
            entry.owner = owner;
            entry.name = methodName;
            entry.time = Time.scaledTime + time;
            entry.rate = repeatRate;
            invokes.Add(entry);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if ((object)entry.owner == (object)owner && (methodName == null || entry.name == methodName))
                {
                    entry.cancelled = true;
                    invokes.Remove(entry);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invokes.Exists(entry => (object)entry.owner == (object)owner && entry.name == methodName);
        }

        private static void RunInvokes()
        {
            List<InvokeEntry> due = new List<InvokeEntry>();
            foreach (InvokeEntry entry in invokes)
            {
                if (entry.time <= Time.scaledTime + 1e-6)
                {
                    due.Add(entry);
                }
            }
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (InvokeEntry entry in due)
            {
                if (entry.cancelled)
                {
                    continue;
                }
                if (entry.owner.isDestroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.rate > 0f)
                {
                    entry.time += entry.rate;
                }
                else
                {
                    invokes.Remove(entry);
                }
                bool found;
                // When no parameterless method of that name exists, Call falls back to a
                // one-parameter method and passes null or the type's default; Unity's Invoke does
                // not call a method that takes parameters and logs the error instead.
                Call(entry.owner, entry.name, null, false, out found);
                if (!found)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.name + " couldn't be called.", entry.owner);
                }
            }
        }
    }
}

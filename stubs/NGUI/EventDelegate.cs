// Stand-in for NGUI's EventDelegate: a callback kept in a list (as the inspector's event slots hold them) and run by Execute.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] Callback mCallback;
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>
    /// A method named on a behaviour, as the inspector stores it; it is found by reflection when run.
    /// </summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    bool Matches(Callback call)
    {
        if (mCallback != null)
        {
            return mCallback.Equals(call);
        }
        return call != null && (object)call.Target == (object)mTarget && call.Method.Name == mMethodName;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            Object target = mCallback.Target as Object;
            if (mCallback.Target is Object && target == null)
            {
                return;
            }
            mCallback();
            return;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return;
        }
        MethodInfo method = null;
        for (System.Type type = mTarget.GetType(); type != null && method == null; type = type.BaseType)
        {
            // Only a method that takes no parameters is looked up here, so a named method that
            // takes arguments never runs; NGUI's own EventDelegate can also call such methods with
            // parameters stored on the delegate.
            method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
        }
        if (method != null)
        {
            method.Invoke(mTarget, null);
        }
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // A callback may change the list while it runs, so walk a copy.
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; ++i)
        {
            if (copy[i] != null)
            {
                copy[i].Execute();
            }
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return null;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                return list[i];
            }
        }
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}

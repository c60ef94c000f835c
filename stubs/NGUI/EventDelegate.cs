// Stand-in for NGUI 3.0 (Tasharen): EventDelegate callback lists and the BetterList<T> container.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    Callback mCallback;

    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    // Calls the lambda, or the named parameterless method of the target (any access level) by reflection.
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
            return false;

        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, Type.EmptyTypes, null);
            if (mi != null)
            {
                mi.Invoke(mTarget, null);
                return true;
            }
        }
        UnityEngine.Debug.LogWarning("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
        return false;
    }

    // Runs every delegate of the list; the list may change while it runs (a callback may clear it).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;

        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                    break;
                if (list[i] != del)
                    continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }
}

// A list whose backing array and count are exposed, as NGUI fills geometry with it.
public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
            Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
        buffer[size++] = item;
    }

    public void Clear()
    {
        size = 0;
    }

    public T[] ToArray()
    {
        T[] result = new T[size];
        if (size > 0)
            Array.Copy(buffer, result, size);
        return result;
    }
}

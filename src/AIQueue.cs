/*
 * Lists queued AI actions, each with an action type, an owner and a parameter. It calls its
 * subscribers after every change made through its own Add, AddRange, Remove and RemoveAt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AIQueueParameter
{
    public AIQueueAction TypeAction;
    [HideInInspector]
    public string Owner = string.Empty;
    public string Parametr = string.Empty;
}
[Serializable]
public class AIQueue : List<AIQueueParameter>
{
    /// <summary>
    /// Subscribers run on removals as well as additions. These methods hide List's rather than
    /// override them, so calls through a List&lt;AIQueueParameter&gt; reference, or Insert and
    /// Clear, notify no one.
    /// </summary>
    List<Action> _addedElement = new List<Action>();
    public event Action AddedElement
    {
        add {_addedElement.Add(value);    }
        remove { _addedElement.Remove(value); }
    }
    public new void Add(AIQueueParameter act)
    {
        base.Add(act);
        foreach (var item in _addedElement)
        {
            item.Invoke();
        }
    }
    public new void AddRange(IEnumerable<AIQueueParameter> act)
    {
        base.AddRange(act);

        foreach (var item in _addedElement)
        {
            item.Invoke();
        }
    }
    public new void Remove(AIQueueParameter act)
    {
        base.Remove(act);
        foreach (var item in _addedElement)
        {
            item.Invoke();
        }
    }
    public new void RemoveAt(int act)
    {
        base.RemoveAt(act);
        foreach (var item in _addedElement)
        {
            item.Invoke();
        }
    }
}

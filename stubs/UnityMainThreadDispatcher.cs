// Stand-in for the third-party UnityMainThreadDispatcher script: queued actions run in its next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private readonly Queue<Action> _queue = new Queue<Action>();

    /// <summary>
    /// Makes a dispatcher if none exists; the usual script throws.
    /// </summary>
    public static UnityMainThreadDispatcher Instance()
    {
        var dispatcher = FindObjectOfType<UnityMainThreadDispatcher>();
        return dispatcher != null ? dispatcher : new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
    }

    public void Enqueue(Action action)
    {
        lock (_queue)
        {
            _queue.Enqueue(action);
        }
    }

    private void Update()
    {
        lock (_queue)
        {
            while (_queue.Count > 0)
            {
                _queue.Dequeue()();
            }
        }
    }
}

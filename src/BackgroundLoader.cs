using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class BackgroundLoader : MonoBehaviour
{
    private static BackgroundLoader instance;

    /// <summary>
    /// Both tables are keyed by the worker thread's name; an entry in tasks (shared with the worker
    /// threads) is removed only after the work returns or throws, and that removal is how completion
    /// is signalled.
    /// </summary>
    private ConcurrentDictionary<string, Action> tasks = new ConcurrentDictionary<string, Action>();
    private long lastStamp;
    private Dictionary<string, Action<string>> tasks_cb = new Dictionary<string, Action<string>>();

    public static BackgroundLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("BackgroundLoader").AddComponent<BackgroundLoader>();
            }

            return instance;
        }
    }

    public bool StartLoad(System.Action work, System.Action<string> cb)
    {
        // The key is a timestamp, moved past the last one so two starts within the same clock tick
        // still get keys of their own.
        lastStamp = Math.Max(DateTime.UtcNow.ToFileTimeUtc(), lastStamp + 1);
        string key = lastStamp.ToString();
        if (tasks.ContainsKey(key))
        {
            return false;
        }
        Debug.Log("BackgroundLoader start work:" + key);
        tasks.TryAdd(key, work);
        tasks_cb.Add(key, cb);
        StartCoroutine(Load(key));
        return true;
    }

    private void RunInBackground()
    {
        string key = Thread.CurrentThread.Name;
        if (tasks.ContainsKey(key))
        {
            try { tasks[key](); }
            catch (Exception e) { Debug.LogException(e); }
            tasks.TryRemove(key, out _);
        }
    }

    private IEnumerator Load(string key)
    {
        Thread t = new Thread(RunInBackground);
        t.Name = key;
        t.Start();
        // Polls once per frame so that the callback runs on the main thread; work that throws is
        // logged and still ends here.
        while (tasks.ContainsKey(key))
        {
            yield return null;
        }
        tasks_cb[key](key);
        tasks_cb.Remove(key);
        Debug.Log("BackgroundLoader finish work:" + key);
    }
}

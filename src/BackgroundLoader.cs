using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class BackgroundLoader : MonoBehaviour
{
    private static BackgroundLoader instance;

    /// <summary>
    /// Both tables are keyed by the worker thread's name; an entry in tasks is removed only after
    /// the work returns, and that removal is how completion is signalled.
    /// </summary>
    private Dictionary<string, Action> tasks = new Dictionary<string, Action>();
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
        // The key is a timestamp, so two starts within the same clock tick give the same key; the
        // second one returns false and its work never runs.
        string key = DateTime.UtcNow.ToFileTimeUtc().ToString();
        if (tasks.ContainsKey(key))
        {
            return false;
        }
        Debug.Log("BackgroundLoader start work:" + key);
        tasks.Add(key, work);
        tasks_cb.Add(key, cb);
        StartCoroutine(Load(key));
        return true;
    }

    private void RunInBackground()
    {
        string key = Thread.CurrentThread.Name;
        if (tasks.ContainsKey(key))
        {
            tasks[key]();
            tasks.Remove(key);
        }
    }

    private IEnumerator Load(string key)
    {
        Thread t = new Thread(RunInBackground);
        t.Name = key;
        t.Start();
        // Polls once per frame so that the callback runs on the main thread. If work throws, its
        // entry is never removed and the callback never fires.
        while (tasks.ContainsKey(key))
        {
            yield return null;
        }
        tasks_cb[key](key);
        tasks_cb.Remove(key);
        Debug.Log("BackgroundLoader finish work:" + key);
    }
}

/*
 * Runs a first-time setup only when persistentDataPath has no version.txt. Otherwise the callback
 * runs at once, before Init returns. The lazily created singleton keeps no state.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 本地文件初始化：第一次运行时解压包内的init.7z
/// </summary>
public class FileLocalMgr
{
    private static FileLocalMgr s_Instance;

    public static FileLocalMgr Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new FileLocalMgr();
            return s_Instance;
        }
    }

    public void Init(Action callback)
    {
        if (File.Exists(Application.persistentDataPath + "/version.txt"))
        {
            callback();
            return;
        }
        FirstLoader.Instance.Startload(callback);
    }
}

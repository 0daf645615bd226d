/*
 * Unpacks init.7z from streaming assets into persistentDataPath at startup, then calls the given
 * handler. Startload reads the archive; GetZipFileFinish keeps it and starts Load. Load unpacks on
 * a worker thread while the coroutine polls a flag each frame, then calls the handler and destroys
 * its object.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;
using SevenZip;

public class FirstLoader : MonoBehaviour
{
    private static FirstLoader instance;
    private Action inited_handler;
    private WWW loaded_file;
    private bool load_finished;

    public static FirstLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("FirstLoader").AddComponent<FirstLoader>();
            }
            return instance;
        }
    }
   

    public void Startload(Action handler)
    {
        inited_handler = handler;
        IOManager.Instance.ReadFileFromStreamingAssetsPath("init.7z", GetZipFileFinish);
    }

    void RunInBackground()
    {
        //解压文件；包损坏解压失败也要结束等待，不然启动一直卡住
        try
        {
            SevenZipHelper.UnzipMemory(new MemoryStream(loaded_file.bytes), Application.persistentDataPath);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        load_finished = true;
    }

    private void GetZipFileFinish(WWW param)
    {
        loaded_file = param;
        StartCoroutine(Load()); //协程
     
    }

    IEnumerator Load()
    {
        //在后台线程解压
        new Thread(RunInBackground).Start();

        // The worker thread sets this flag; the coroutine checks it once per frame.
        while (!load_finished)
        {
            yield return null;
        }

        inited_handler();

        // Clearing instance lets a later Instance access create a fresh loader.
        Destroy(FirstLoader.instance.gameObject, 0);
        FirstLoader.instance = null;
    }
}

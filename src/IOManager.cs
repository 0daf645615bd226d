/*
 * Lazily created singleton component for file work. It reads StreamingAssets through WWW in a
 * coroutine; reads, checks and deletes files on disk; and saves byte data as a new mp3 file under
 * persistentDataPath.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 文件读写
/// </summary>
public class IOManager : MonoBehaviour
{
    private static IOManager instance;

    public static IOManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("IOManager").AddComponent<IOManager>();
            }
            return instance;
        }
    }

    // StreamingAssets可能在安装包内，只能通过WWW读取
    public void ReadFileFromStreamingAssetsPath(string fileName, Action<WWW> callback)
    {
        StartCoroutine(ReadStreamingAssets(Application.streamingAssetsPath + "/" + fileName, callback));
    }

    IEnumerator ReadStreamingAssets(string path, Action<WWW> callback)
    {
        WWW www = new WWW(path);
        yield return www;
        callback(www);
    }

    public byte[] ReadFile(string file)
    {
        // Unlike DeleteFile, this throws when the file does not exist.
        return File.ReadAllBytes(file);
    }

    public void DeleteFile(string file)
    {
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }

    public bool IsFileExist(string file)
    {
        return File.Exists(file);
    }

    // 收到的语音存为新的mp3文件，返回路径
    public string WriteMP3File(byte[] data)
    {
        // The GUID "N" format gives 32 hex digits without hyphens, so each call writes a separate
        // file.
        string path = Application.persistentDataPath + "/" + Guid.NewGuid().ToString("N") + ".mp3";
        File.WriteAllBytes(path, data);
        return path;
    }
}

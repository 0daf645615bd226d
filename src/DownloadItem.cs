/*
 * Abstract base component holding a source URL and a save folder. Init resets the item's state and
 * creates the folder. Subclasses override StartDownload and the progress getters, and set
 * m_saveFilePath once the file is saved. The base getters report zero.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 下载项基类：保存时文件放在 m_savePath/md5(url)
/// </summary>
public abstract class DownloadItem : MonoBehaviour
{
    protected string m_srcUrl;
    protected string m_savePath;
    protected string m_saveFilePath = string.Empty;
    protected bool m_isStartDownload = false;

    protected DownloadItem()
    {
    }

    protected DownloadItem(string url, string path)
    {
        Init(url, path);
    }

    public void Init(string url, string path)
    {
        m_srcUrl = url;
        m_savePath = path;
        // Cleared so that a reused item does not report the previous download's file.
        m_saveFilePath = string.Empty;
        m_isStartDownload = false;
        // 保存目录不存在时先建好
        if (!string.IsNullOrEmpty(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public virtual void StartDownload(Action callback)
    {
        FileTool.CreateDirectory(m_saveFilePath);
    }

    public virtual float GetProcess() { return 0; }
    public virtual long GetCurrentLength() { return 0; }
    public virtual long GetLength() { return 0; }
    public virtual void Destroy() { }
}

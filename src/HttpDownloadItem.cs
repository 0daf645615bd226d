using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 下载一个文件到指定目录，完成后回调
/// </summary>
public class HttpDownloadItem : DownloadItem
{
    UnityWebRequest m_webRequest;

    public string saveFilePath
    {
        get { return m_saveFilePath; }
    }

    public override void StartDownload(Action callback)
    {
        base.StartDownload(callback);
        StartCoroutine(Download(callback));
    }

    IEnumerator Download(Action callback)
    {
        m_webRequest = UnityWebRequest.Get(m_srcUrl);
        m_isStartDownload = true;
        yield return m_webRequest.Send();
        m_isStartDownload = false;
        if (m_webRequest.isNetworkError || m_webRequest.isHttpError)
        {
            // 失败时不回调
            Debug.Log("HttpDownloadItem error:" + m_webRequest.error + "  Url:" + m_srcUrl);
            yield break;
        }
        m_saveFilePath = string.Format("{0}/{1}", m_savePath, AssetBundleUtility.GetMd5ByUrl(m_srcUrl));
        FileTool.CreatFile(m_saveFilePath, m_webRequest.downloadHandler.data);
        if (callback != null)
        {
            callback();
        }
    }

    public override float GetProcess()
    {
        return m_webRequest != null ? m_webRequest.downloadProgress : 0;
    }

    public override long GetCurrentLength()
    {
        return m_webRequest != null ? (long)m_webRequest.downloadedBytes : 0;
    }

    public override long GetLength()
    {
        return 0;
    }

    public override void Destroy()
    {
        if (m_webRequest != null)
        {
            m_webRequest.Dispose();
            m_webRequest = null;
        }
    }
}

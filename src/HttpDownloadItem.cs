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
        callback();
    }
}

/*
 * Downloads m_srcUrl with a GET request in a coroutine, saves the body under the save folder, then
 * calls the callback. m_isStartDownload is true only while the request is in flight.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 下载一个文件到指定目录，完成后回调
/// </summary>
public class HttpDownloadItem : DownloadItem
{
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
        UnityWebRequest webRequest = UnityWebRequest.Get(m_srcUrl);
        m_isStartDownload = true;
        yield return webRequest.Send();
        m_isStartDownload = false;
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            // 失败时不回调
            Debug.Log("HttpDownloadItem error:" + webRequest.error + "  Url:" + m_srcUrl);
            yield break;
        }
        // The file name is the 32-character hex MD5 of the URL, so the same URL always maps to the
        // same path.
        m_saveFilePath = string.Format("{0}/{1}", m_savePath, AssetBundleUtility.GetMd5ByUrl(m_srcUrl));
        FileTool.CreatFile(m_saveFilePath, webRequest.downloadHandler.data);
        callback();
    }
}

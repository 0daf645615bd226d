/*
 * Downloads one URL with UnityWebRequest inside a coroutine and can save the bytes under
 * m_savePath, named by the URL's MD5. It reports the outcome to DownLoadItemManager.DownloadFinish
 * with a flag: 0 success, 1 HTTP error, 2 network error. StartDownload begins the work and
 * StopDownload cancels it. The progress getters read the live request and return 0 once it is
 * released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class WebRequestDownloadItem : DownloadItem
{
    UnityWebRequest m_webRequest;
    public WebRequestDownloadItem(string url, string path) : base(url, path)
    {
        Init(url, path);
    }
    
    public void StartDownload(Action<string, int, bool, byte[]> callback = null)
    {
        // When m_saveFilePath is set, the base StartDownload runs first with no callback, and the
        // coroutine below starts in either case.
        if (m_saveFilePath != string.Empty)
        {
            base.StartDownload(null);
        }
        // The string form of StartCoroutine passes callback as the single argument.
        StartCoroutine("Download", callback);
    }
    public void StopDownload()
    {
        // Stopping the coroutine first keeps Download from resuming against a request that Destroy
        // has disposed.
        StopAllCoroutines();
        // Destroy() aborts and releases the request.
        Destroy();
        m_isStartDownload = false;
    }
    public string GetUrl()
    {
        return m_srcUrl;
    }
    IEnumerator Download(Action<string, int, bool, byte[]> callback = null)
    {
        m_webRequest = UnityWebRequest.Get(m_srcUrl);
        m_isStartDownload = true;

        // UnityWebRequest.timeout is in seconds.
        m_webRequest.timeout = DownLoadItemManager.TimeOut;
        yield return m_webRequest.Send();
        m_isStartDownload = false;
        int finish_flag = 0;
        if (m_webRequest.isNetworkError || m_webRequest.isHttpError)
        {
            // A network error takes precedence when both flags are set.
            if (m_webRequest.isNetworkError)
                finish_flag = 2;
            else
                finish_flag = 1;
            Debug.Log("Download flag:" + finish_flag + "  timeOut Sec:" + m_webRequest.timeout + "  Url:" + m_srcUrl + "  Error:" + m_webRequest.error);
            DownLoadItemManager.Instance.DownloadFinish(m_srcUrl, m_savePath, finish_flag, null, callback);
        }
        else
        {
            byte[] data = m_webRequest.downloadHandler.data;
            if (!string.IsNullOrEmpty(m_savePath))
            {
                string urlMd5 = AssetBundleUtility.GetMd5ByUrl(m_srcUrl);
                // e.g. m_savePath "cache" gives "cache/<md5 of url>", so the same URL always maps
                // to the same file.
                m_saveFilePath = string.Format("{0}/{1}", m_savePath, urlMd5);
                FileTool.CreatFile(m_saveFilePath, data);
            }            
            // Success reports flag 0 with the bytes, whether or not they were saved.
            DownLoadItemManager.Instance.DownloadFinish(m_srcUrl, m_savePath, finish_flag, data, callback);
        }
    }
    public override float GetProcess()
    {
        if (m_webRequest != null)
        {
            return m_webRequest.downloadProgress;
        }
        else
        {
            return 0;
        }        
    }
    public override long GetCurrentLength()
    {
        if (m_webRequest != null)
        {
            return (long)m_webRequest.downloadedBytes;
        }
        else
        {
            return 0;
        }        
    }
    public override long GetLength()
    {
        // Always 0; GetProcess gives the progress fraction instead.
        return 0;
    }
    public override void Destroy()
    {
        if (m_webRequest != null)
        {
            // Nulling the field makes GetProcess and GetCurrentLength return 0 afterwards.
            m_webRequest.Dispose();
            m_webRequest = null;
        }
    }
}

/*
 * Runs a queue of web downloads with at most six active at once, and keeps finished data in memory
 * and in files saved under the app's persistent data folder. DownloadItem first answers from the
 * memory cache or the saved file, then either starts a WebRequestDownloadItem component on the
 * shared GameObject or appends the request to the wait list. DownloadFinish removes the finished
 * entry, caches successful bytes, invokes the caller's callback and then starts the first waiting
 * request whose URL is not already active. StopAllDownLoad cancels only entries marked as update
 * downloads and refills the freed slots from the wait list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

internal class DownLoadItemManager
{
    //单利
    private static DownLoadItemManager s_Instance = null;

    /// <summary>
    /// 已经下载完毕的资源。
    /// </summary>
    private Dictionary<string, byte[]> m_download_dic = new Dictionary<string, byte[]>();
    /// <summary>
    /// Per active URL, whether it was requested as an update download; StopAllDownLoad reads it to
    /// decide which active downloads to cancel, and every place that removes from m_downloading_dic
    /// also removes here.
    /// </summary>
    private Dictionary<string, bool> m_updateflag_dic = new Dictionary<string, bool>();

    /// <summary>
    /// Created when the type is first used; every download component is added to this one object,
    /// so destroying a component ends one download without touching the others.
    /// </summary>
    private static GameObject go = new GameObject("download_item");
    //正在下载的资源。
    private Dictionary<string, DownloadItem> m_downloading_dic = new Dictionary<string, DownloadItem>();
    //正在等待下载的资源
    private List<stWaitData> m_wait_list = new List<stWaitData>();
    //同时下载的上线
    private int MAX_DOWN_LIMIT = 6;

    /// <summary>
    /// Marks the shared host object to survive scene loads, so active download components are not
    /// destroyed by a scene change.
    /// </summary>
    public DownLoadItemManager(){ GameObject.DontDestroyOnLoad(go); }

    static int timeout = 20;

    public static int TimeOut
    {get{return timeout;}set{timeout = value;}}

	/// <summary>
	/// 实例化
	/// <para type="DownLoadItemManager#Instance">实例化</para>
	/// </summary>
    public static DownLoadItemManager Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new DownLoadItemManager();
            return s_Instance;
        }       
    }

    /// <summary>
    /// 停止所有的下载
    /// </summary>
    public bool StopAllDownLoad()
    {
        // Returns false and does nothing unless the update flag on Init is set.
        if (Init.is_updating)
        {
            string url = string.Empty;
            // URLs are gathered first and removed after the loop, because removing from a
            // Dictionary while enumerating its Values throws.
            List<string> stopped_urls = new List<string>();
            //处理下载流
            foreach (WebRequestDownloadItem item in m_downloading_dic.Values)
            {
                url = item.GetUrl();
                if (m_updateflag_dic.ContainsKey(url) && m_updateflag_dic[url])
                {
                    item.StopDownload();
                    stopped_urls.Add(url);
                }
            }
            if(stopped_urls.Count > 0)
            {
                for(int i = 0; i < stopped_urls.Count; ++i)
                {
                    GameObject.Destroy(m_downloading_dic[stopped_urls[i]]);
                    m_downloading_dic.Remove(stopped_urls[i]);
                    m_updateflag_dic.Remove(stopped_urls[i]);
                }               
            }
            //处理等待下载的流
            int removed_waits = 0;
            if(m_wait_list.Count > 0)
            {
                removed_waits = 0;
                // Walks backwards so removals do not shift the entries still to be checked.
                for(int i = m_wait_list.Count - 1; i >= 0; --i)
                {
                    if(m_wait_list[i].update_flag)
                    {
                        m_wait_list.Remove(m_wait_list[i]);
                        removed_waits++;
                    }
                }
            }
            //空出的位置给等待列表中不在下载中的
            int next;
            // Each call below has is_check false and a URL that is not active, so while a slot is
            // free it starts a download and the count grows. For example, 6 active with 4 stopped
            // leaves 2; with 3 eligible entries waiting, all 3 start and the count reaches 5.
            while (m_downloading_dic.Count < MAX_DOWN_LIMIT && (next = m_wait_list.FindIndex(w => !isDown(w.url))) >= 0)
            {
                stWaitData item = m_wait_list[next];
                m_wait_list.RemoveAt(next);
                // is_save is passed as true so that the queued path is used as stored; it was
                // already emptied at queue time if the first request did not ask to save.
                DownloadItem(item.url, item.callBack, item.path, true, false, item.update_flag);
            }
            Debug.Log("清理了" + stopped_urls.Count + "个下载任务  " + removed_waits + "个等待下载任务");
            return true;
        }
        return false;
    }

    /// <summary>
    /// 下载完成。
    /// <param name="url">Item地址。</param>
    /// <param name="path">下载完后保存的路径，为空则不保存。</param>
    /// <param name="finish_flag">下载完成的标志 0成功，-1失败。</param>
    /// <param name="bytes">完成后的二进制数据。</param>
    /// <param name="callback">完成后的回调事件。</param>
    /// </summary>
    public void DownloadFinish(string url, string path, int finish_flag, byte[] bytes = null, Action<string, int, bool, byte[]> callback = null)
    {
        // Also reached for cache hits that were never active, so the removals below find no entry
        // and have no effect.
        if (m_downloading_dic.ContainsKey(url))
        {
            GameObject.Destroy(m_downloading_dic[url]);
        }
        m_downloading_dic.Remove(url);
        m_updateflag_dic.Remove(url);

        //正常下载并且需要存储到内存的资源
        if (finish_flag == 0 && m_download_dic.ContainsKey(url) == false)
        {
            m_download_dic.Add(url, bytes);
        }

        if (callback != null)
        {
            // The third callback argument is always false on this path.
            callback(url, finish_flag, false, bytes);
        }
        //释放一个正在下载的空间给等待列表中第一个不在下载中的，没有空出的位置则不取

        int index = m_wait_list.FindIndex(w => !isDown(w.url));
        // At most one waiting request is started per finished download, and only if a slot is
        // free.
        if (index >= 0 && m_downloading_dic.Count < MAX_DOWN_LIMIT)
        {
            stWaitData item = m_wait_list[index];
            WebRequestDownloadItem webitem = go.AddComponent<WebRequestDownloadItem>();
            webitem.Init(item.url, item.path);
            m_downloading_dic.Add(item.url, webitem);
            m_updateflag_dic.Add(item.url, item.update_flag);
            webitem.StartDownload(item.callBack);
            m_wait_list.Remove(item);
        }
    }
    /// <summary>
    /// 是否在下载中。
    /// </summary>
    public bool isDown(string url)
    {
        // True only for active downloads; a URL that is still queued returns false, so asking for
        // it again adds a second wait entry.
        return m_downloading_dic.ContainsKey(url);
    }

    public struct stWaitData
    {
        public string url;
        public string path;
        public Action<string, int, bool, byte[]> callBack;
        public bool update_flag;
    }

    /// <summary>
    /// <param name="url">Item地址。</param>
    /// <param name="callBack">完成回调,包括http与ftp</param>
    /// <param name="path">下载存储地址。</param>    
    /// <param name="update_flag">是否是更新的下载项。</param>
    /// <param name="is_save">是否下载后需要存储。</param>
    /// <param name="is_check">是否检查已下载。</param>
    /// </summary>
    public void DownloadItem(string url, Action<string, int, bool, byte[]> callBack = null, string path = "", bool is_save = false, bool is_check = true, bool update_flag = false)
    {
        if (isDown(url))
        {
            return;
        }
        
        // Update downloads and calls with is_check false skip both caches and always go to the
        // network.
        if(!update_flag && is_check)
        {
            //已下载过的URL
            if (m_download_dic.ContainsKey(url))
            {
                DownloadFinish(url, path, 0, m_download_dic[url], callBack);
                return;
            }

            //判断是否已经从web上保存在本地。
            string md5;
            md5 = AssetBundleUtility.GetMd5ByUrl(url);
            // The caller's path is replaced here with the download folder; the file name looked up
            // is the URL's MD5 from AssetBundleUtility.
            path = Application.persistentDataPath + "/File/" + AssetBundleUtility.GetCurrentPlatformName() + "download/";
            if (File.Exists(path + md5))
            {
                //从文件中加载资源。
                FileStream fs = new FileStream(path + md5, FileMode.Open, FileAccess.Read);
                fs.Seek(0, SeekOrigin.Begin);
                byte[] bytes = new byte[fs.Length];
                // Reads the whole file in a single Read call into a buffer sized to its length.
                fs.Read(bytes, 0, (int)fs.Length);
                fs.Close();
                fs.Dispose();
                fs = null;

                DownloadFinish(url, path, 0, bytes, callBack);
                return;
            }
        }

        // An empty path makes the download item skip saving, as the DownloadFinish parameter notes
        // describe.
        if (is_save == false)
        {
            //如果不需要保存。
            path = string.Empty;
        }

        // When all six slots are busy the request waits in m_wait_list until DownloadFinish or
        // StopAllDownLoad frees one.
        if (m_downloading_dic.Count < MAX_DOWN_LIMIT)
        {
            WebRequestDownloadItem item = go.AddComponent<WebRequestDownloadItem>();
            item.Init(url, path);
            m_downloading_dic.Add(url, item);
            m_updateflag_dic.Add(url, update_flag);
            item.StartDownload(callBack);
        }
        else
        {
            //排队
            stWaitData data = new stWaitData();
            data.url = url;
            data.path = path;
            data.update_flag = update_flag;
            data.callBack = callBack;
            m_wait_list.Add(data);
        }
    }
}

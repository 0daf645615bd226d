/*
 * Runs a hot update of game files from a server base url and reports each stage to Lua as events.
 * CheckUpdate fetches info.txt, whose "name$value" lines set the status and timeout, may start a
 * full-bundle download, and compare the server version with version.txt. When the server version
 * is newer, module_dependency.txt and then the packed file list are fetched in turn. The list is
 * filtered by module, compared by md5 with the local list to find files to download, and stale
 * files are deleted; Lua then calls StartUpdate. Up to six downloads run at once, each verified by
 * md5, until Finish saves the new list and version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class FileUpdateMgr : IDisposable
{
    /// <summary>
    /// One row of the server file list: owning module, relative path, and size in bytes, which
    /// GetUpdateDic sums into totalSize.
    /// </summary>
    private class UpdateFileInfo
    {
        public string module;
        public string path;
        public int length;
        public UpdateFileInfo(string paramModule, string paramPath, int paramLength)
        {
            module = paramModule;
            path = paramPath;
            length = paramLength;
        }
    }

    /// <summary>
    /// Result handed to a DownloadUrlFile callback; only text or only texture is set, depending on
    /// the requested type.
    /// </summary>
    public struct Down_www   //  http 下载的数据
    {
        public string text;
        public Texture2D texture;
    }

    /// <summary>
    /// Starts with every accepted server entry keyed by path; CompareFile removes unchanged ones,
    /// so what remains is the set of files to download.
    /// </summary>
    private Dictionary<string, UpdateFileInfo> newDic = new Dictionary<string, UpdateFileInfo>();
    /// <summary>
    /// Every path in the new list; a file in the old list but not here is deleted by CompareFile.
    /// </summary>
    private HashSet<string> currentFiles = new HashSet<string>();
    /// <summary>
    /// Path to md5 from the server list, compared with oldFiles to decide whether a file changed.
    /// </summary>
    private Dictionary<string, string> newFiles = new Dictionary<string, string>();
    /// <summary>
    /// Path to the fifth column of the list; it is checked against the md5 of the downloaded bytes
    /// and also used as the query string of the download url.
    /// </summary>
    private Dictionary<string, string> newFiles_u3d_md5 = new Dictionary<string, string>();
    /// <summary>
    /// Path to md5 from the locally saved list.
    /// </summary>
    private Dictionary<string, string> oldFiles = new Dictionary<string, string>();
    private string url;
    private string module;

    private int totalCount;
    private int totalSize;

    private uint server_version; //  服务器版本号
    private static FileUpdateMgr instance;
    private bool disposed;
    private uint app_status;
    private uint app_version;

    /// <summary>
    /// Keyed by the full download url including its query; empty means no file download is in
    /// flight.
    /// </summary>
    private Dictionary<string, string> downloadingFiles = new Dictionary<string, string>(); //正在下载中的文件
    /// <summary>
    /// Attempts made per download url; two attempts are allowed before the update is abandoned.
    /// </summary>
    private Dictionary<string, uint> downloadingRetryCount = new Dictionary<string, uint>();


    /// <summary>
    /// Pending DownloadUrlFile callbacks, keyed by the exact url requested; downloadurl_type holds
    /// "text" or "image" for the same key.
    /// </summary>
    private Dictionary<string, Action<Down_www, string>> downloadurl_dic = new Dictionary<string, Action<Down_www, string>>();
    private Dictionary<string, string> downloadurl_type = new Dictionary<string, string>();

    private uint finished_count;

    /// <summary>
    /// Guards Finish so it runs once per update even if several downloads end together.
    /// </summary>
    private bool finished;

    //当前是否有错误需要从头来下载文件，只有等上一次的下载都结束，才能重新下载，否则会出现下载混乱
    private bool finished_with_error;

    /// <summary>
    /// Queue of relative paths not yet started; DownloadFile takes from the front.
    /// </summary>
    private List<string> updateList = new List<string>();
    /// <summary>
    /// Shared by the info, dependency and file-list stages. Each attempt increments it and each
    /// success resets it to 0, so every stage gets two attempts: 0 becomes 1, a failure retries at
    /// 2, and the next failure reports an error.
    /// </summary>
    private uint retry_count;
    private bool reboot; //更新里有main模块的文件，更新完要重启游戏
    /// <summary>
    /// Raw lines of all accepted entries, changed or not; Finish writes them out as the new local
    /// list.
    /// </summary>
    List<string> fileList = new List<string>();

    public bool needUpdate
    {
        get
        {
            return updateList != null && updateList.Count > 0;
        }   
    }

    /// <summary>
    /// Created on first access and kept for the life of the program.
    /// </summary>
    public static FileUpdateMgr Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new FileUpdateMgr();
            }
            return instance;
        }
    }

    public uint GetAppStatus()
    {
        return this.app_status;
    }
    public uint GetAppVersion()
    {
        return this.app_version;
    }

    /// <summary>
    /// Appends the current UTC file time as a query parameter so each request uses a distinct url.
    /// </summary>
    string GetUrlWithVer(string url)
    {
        return url +"?v="+ System.DateTime.UtcNow.ToFileTimeUtc();
    }


    /// <summary>
    /// 检查服务器版本号，结果通知给Lua
    /// </summary>
    public void CheckIfNeedUpdate()
    {
        // Only reports server and local versions to Lua via FinishCheckVersionFile; nothing is
        // downloaded or retried.
        string serverInfo = GetUrlWithVer(url + "/info.txt");
        DownLoadItemManager.Instance.DownloadItem(serverInfo, FinishCheckVersionFile);
    }
    public void TryLoadModuleDependencyBeforeFileInfo()
    {
        retry_count++;
        string moduleDependencyFile = GetUrlWithVer(url + "/module_dependency.txt");
        DownLoadItemManager.Instance.DownloadItem(moduleDependencyFile, FinishDownloadModuleDependencyFileBeforeFileInfo);
    }
    //
    public void DownloadUrlFileResult(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // On failure the callback is dropped without being invoked.
        if (finish_flag != 0)
        {
            Debug.Log(("DownloadUrlFileResult error url:" + url + "  finish_flag:" + finish_flag));
            downloadurl_dic.Remove(url);
            downloadurl_type.Remove(url);
        }
        else
        {
            // Results for urls not registered by DownloadUrlFile are ignored.
            if (downloadurl_dic.ContainsKey(url))
            {
                Down_www the_www;
                the_www = new Down_www();
                if (downloadurl_type[url] == "text")
                {
                    the_www.text = System.Text.Encoding.Default.GetString(bytes);
                }
                else
                {
                    // The texture is created empty; LoadImage resizes it to the decoded image.
                    the_www.texture = new Texture2D(0, 0, TextureFormat.ARGB4444, false);
                    the_www.texture.LoadImage(bytes);
                }
            
                downloadurl_dic[url](the_www, url);

                downloadurl_dic.Remove(url);
                downloadurl_type.Remove(url);
            }

        }
    }

    //
    public void DownloadUrlFile(string fileUrl, Action<Down_www, string> action)
    {
        //  下载的 文件url  前面的数字表示 下载时需要的特殊处理
        // 1 = 等待调用服务器完成   2 = 返回的是图片
        string[] strs=fileUrl.Split('#');
        // The part before '#' is a number. Its last digit selects wait (1 or 3) and image mode (2
        // or 3); a value of 10 or more adds a timestamp. For example "12#u" downloads u as an
        // image with a timestamp, and "3#u" waits and loads an image without one. The prefix must
        // parse as an integer.
        bool wait = false;
        string down_type="text";
        bool add_time = false;
        if (strs.Length > 1)
        {
            string last_char = strs[0].Substring(strs[0].Length - 1,1);
            if (last_char == "1" || last_char == "3")
            {
                wait = true;
            }
            if (last_char == "2" || last_char == "3")
            {
                down_type = "image";
            }
            
            if (Convert.ToInt32(strs[0]) >= 10)
            {
                add_time = true;
            }
            // Only the text between the first and second '#' is used as the url.
            fileUrl = strs[1];
        }

        if (add_time)
        {
            fileUrl = GetUrlWithVer(fileUrl);
        }
        Debug.Log("try DownloadUrlFile:" + fileUrl);
        // A url already pending is not requested again, and the new callback is never called. With
        // a timestamp the key differs on each call, so repeats are not caught.
        if (downloadurl_dic.ContainsKey(fileUrl))
        {
            return;
        }
       
        downloadurl_dic.Add(fileUrl, action);
        downloadurl_type.Add(fileUrl, down_type);
        DownLoadItemManager.Instance.DownloadItem(fileUrl, this.DownloadUrlFileResult, string.Empty, wait);
    }

    private void TryLoadInfo()
    {
        retry_count++;
        string serverInfo = GetUrlWithVer(url + "/info.txt");
        Debug.Log("try load info:" + serverInfo);
        DownLoadItemManager.Instance.DownloadItem(serverInfo, FinishDownloadInfoFile);
    }

    private void TryLoadFile()
    {
        retry_count++;
        // Spaces are stripped from the address before the timestamp is added.
        string serverFileAddr = url + "/" + AssetBundleUtility.fileName;
        serverFileAddr = serverFileAddr.Replace(" ", string.Empty);
        serverFileAddr = GetUrlWithVer(serverFileAddr);
        Debug.Log("load file.txt:" + serverFileAddr);
        DownLoadItemManager.Instance.DownloadItem(serverFileAddr, FinishDownloadFileInfo);
    }

    /// <summary>
    /// 完成读取info文件
    /// 这个文件存储了2个信息：
    /// 第一个是前端的版本信息
    /// 第二个是版本状态信息
    /// </summary>
    private void FinishDownloadInfoFile(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // Flag 1 is reported as a failure (11); any other non-zero flag is reported as a timeout
        // (12) once both attempts are used.
        if (finish_flag != 0)
        {
            Debug.Log("load info error");
            if (retry_count < 2)//  重试下
            {
                TryLoadInfo();
            }
            else
            {
                if (finish_flag == 1)
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 11);//读取info连续失败
                }
                else
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 12);//读取info连续超时
                }
            }
            return;
        }

        retry_count = 0;
        string result = System.Text.Encoding.Default.GetString(bytes);
        // Splitting on both '\r' and '\n' leaves empty entries between them, which the loop skips.
        string[] lines = result.Split("\r\n".ToCharArray());
        for (int i = 0; i < lines.Length; ++i)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }
            // Each line must contain '$'; without it props[1] throws IndexOutOfRangeException.
            string[] props = lines[i].Split('$'); //这里存了许多的配置，包括版本信息、状态信息、超时时间  方便用一行代码就读完了
            string name = props[0].Trim();
            string value = props[1].Trim();

            // Every property goes to Lua before the known names are handled below.
            LuaManager.SendEventToLua("EVENT_UPDATE_INFO_PROP", name, value);

            if (name == "status")
            {
                app_status = uint.Parse(value);
                Debug.Log("app_status:" + app_status);
            }
            else if (name == "bundle")
            {
                //  整包版本号 | url
                string[] bundle_infos = value.Split('|');
                // Value format is "bundle version|download url"; a value without '|' is ignored.
                if (bundle_infos.Length >= 2)//  有新的包
                {
                    string outFilePathInfo = Application.persistentDataPath + "/version_origin.txt";
                    // version_origin.txt must exist and hold an unsigned integer, or this throws.
                    string loc_version_str = File.ReadAllText(outFilePathInfo).Trim();
                    uint loc_version = uint.Parse(loc_version_str); //当前本地包的版本号，读取本地版本号txt文件
                    uint new_version = uint.Parse(bundle_infos[0]);//  服务器那边的  bundle版本号
                    if (new_version > loc_version)
                    {
                        LuaManager.SendEventToLua("EVENT_NEW_BUNDLE_FOUND", value);
                        //  下载 整包
                        GameObject go = new GameObject("download_bundle");
                        HttpDownloadItem download = go.AddComponent<HttpDownloadItem>();
                        download.Init(bundle_infos[1], Application.persistentDataPath);
                        download.StartDownload(() => {
                            LuaManager.SendEventToLua("EVENT_NEW_BUNDLE_DOWNLOADED", value);
                            //  重启安装 整包
                            PlatformWork.MultiPlatform.Instance.InstallBundle(download.saveFilePath);
                            GameObject.Destroy(go);
                        });
                        // Returning here skips every later line, so a "version" or "timeout" line
                        // after this one is never handled and no file update starts.
                        return;
                    }

                }
            
            
            }
            else if (name == "version")
            {
                uint new_ver = uint.Parse(value);
            
                uint old_ver = ReadLocalVersion();
                Debug.Log("local version:" + old_ver + ", server version:" + new_ver);
                // A newer server version starts the dependency, file-list and download chain;
                // server_version is kept for WriteLocalVersion.
                if (new_ver > old_ver)
                {
                    app_version = new_ver;
                    server_version = new_ver;
                    //开始更新的时候，加载模块的配置文件
                    TryLoadModuleDependencyBeforeFileInfo();
                }
                else
                {
                    // When the version is not newer, the update ends immediately with count 0 and
                    // version.txt is left unchanged.
                    app_version = old_ver;

                    LuaManager.Instance.LoadConfig();
                    Init.is_updating = false;
                    LuaManager.SendEventToLua("EVENT_UPDATE_END", 0, module);
                }
            }
            else if (name == "timeout")
            {
                int timeout = int.Parse(value);
                Debug.Log("info timeout sec:" + timeout);
                // Value is in seconds and applies to requests made after this line.
                DownLoadItemManager.TimeOut = timeout;
            }
        }
    }

    /// <summary>
    /// A null or empty url keeps the previous one; module is replaced every time, even by null.
    /// </summary>
    public void CheckUpdate(string paramUrl = null, string parammodule = null)
    {
        if (paramUrl != null && paramUrl != string.Empty)
        {
            url = paramUrl;
        }

        module = parammodule;
        retry_count = 0;
        TryLoadInfo();
    }

    public void CheckUpdate_OnlyForTest()
    {
        string assetUrl = Application.streamingAssetsPath + "/" + AssetBundleUtility.fileFolderName;
        CheckUpdate(assetUrl);
    }

    /// <summary>
    /// version.txt must exist and contain an unsigned integer, or this throws.
    /// </summary>
    private uint ReadLocalVersion()
    {
        string outFilePathInfo = Application.persistentDataPath + "/version.txt";
        string localVersionStr = File.ReadAllText(outFilePathInfo).Trim();
        uint localVersion = uint.Parse(localVersionStr);
        return localVersion;
    }

    private void WriteLocalVersion()
    {
        string outFilePathInfo = Application.persistentDataPath + "/version.txt";
        // server_version is set in FinishDownloadInfoFile before the file list is fetched, so this
        // records the version just applied.
        File.WriteAllText(outFilePathInfo, server_version.ToString());
    }

    /// <summary>
    /// 完成读取服务器端版本
    /// </summary>
    private void FinishCheckVersionFile(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // Failures are dropped with no retry and no event.
        if (finish_flag != 0)
        {
            return;
        }

        string result = System.Text.Encoding.Default.GetString(bytes);
        string[] lines = result.Split("\r\n".ToCharArray());
        for (int i = 0; i < lines.Length; ++i)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }
            string[] props = lines[i].Split('$');
            string name = props[0].Trim();
            string value = props[1].Trim();

            LuaManager.SendEventToLua("EVENT_CHECK_INFO_PROP", name, value);

            // Stops at the first "version" line; app_version takes the server value whether or not
            // it is newer.
            if (name == "version")
            {
                uint new_ver = uint.Parse(value);
                app_version = new_ver;

                uint old_ver = ReadLocalVersion();

                Debug.Log("check update version:" + app_version + ",local version:" + old_ver);

                LuaManager.SendEventToLua("EVENT_CHECK_UPDATE", app_version, old_ver);
                break;
            }
        }
    }

    private void FinishDownloadModuleDependencyFileBeforeFileInfo(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // Same two-attempt scheme as the info stage, reporting 41 for failure and 42 for timeout.
        if (finish_flag != 0)//失败或者超时
        {
            Debug.Log("load module dependency error");
            if (retry_count < 2)
            {
                TryLoadModuleDependencyBeforeFileInfo();
            }
            else
            {
                //连续2次错误
                if (finish_flag == 1)
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 41);//失败
                }
                else
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 42);//超时
                }
            }
        }
        else
        {
            string result = System.Text.Encoding.Default.GetString(bytes);
            // Module dependencies are loaded and refreshed before the file list is requested,
            // ahead of the module check in FinishDownloadFileInfo.
            AssetBundleMgr.LoadModuleDependencyInfoByText(result);
            AssetBundleMgr.RefreshModuleDependency();
            retry_count = 0;
            //开始拉file.txt
            TryLoadFile();
        }
    }


    /// <summary>
    /// Compares the "old_" list with the current list in streaming assets and only logs the result.
    /// It clears newFiles and oldFiles, so calling it during an update discards that state.
    /// </summary>
    public void CompareOldFile()
    {
        newFiles.Clear();
        oldFiles.Clear();

        string fileold = UnityEngine.Application.streamingAssetsPath + "/" +
                      AssetBundleUtility.fileFolderName + "/../../" +
                      "old_" + AssetBundleUtility.fileName;
        if (!File.Exists(fileold))
        {
            return;
        }

        FileStream foldFile = new FileStream(fileold, FileMode.Open);
        StreamReader foldReader = new StreamReader(foldFile);
        while (!foldReader.EndOfStream)
        {
            string line = foldReader.ReadLine();
            string[] args = line.Split('|');
            // Column 2 is the path and column 1 the md5; a repeated path makes Add throw.
            oldFiles.Add(args[2].Trim(), args[1].Trim());
        }
        foldReader.Close();
        foldFile.Close();

        string fileNew = UnityEngine.Application.streamingAssetsPath + "/" +
                      AssetBundleUtility.fileFolderName + "/" + AssetBundleUtility.fileName;
        FileStream fnewFile = new FileStream(fileNew, FileMode.Open);
        StreamReader fnewReader = new StreamReader(fnewFile);
        while (!fnewReader.EndOfStream)
        {
            string line = fnewReader.ReadLine();
            string[] args = line.Split('|');
            newFiles.Add(args[2].Trim(), args[1].Trim());
        }
        fnewReader.Close();
        fnewFile.Close();

        // Counts only paths found in both lists with different md5; paths new to the list are not
        // counted.
        int total = 0;
        foreach (KeyValuePair<string, string> kv in newFiles)
        {
            if (oldFiles.ContainsKey(kv.Key))
            {
                if (oldFiles[kv.Key] != kv.Value)
                {
                    //old dict 中存在文件，并且md5 不一样时， 下载新文件更新
                    total++;
                    Debug.Log("file is different:" + kv.Key);
                }
            }
        }
        Debug.Log("total count:" + total);
    }
    //检查文件信息，使文件信息，保存到本地，做md5 校验
    private void FinishDownloadFileInfo(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // Reports 31 for failure and 32 for timeout after two attempts.
        if (finish_flag != 0)
        {
            Debug.Log("load file info error");
            if (retry_count < 2)
            {
                TryLoadFile();
                return;
            }
            else
            {
                if (finish_flag == 1)
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 31);//失败
                }
                else
                {
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 32);//超时
                }
                return;
            }
        }

        Init.is_updating = true;

        //保存下版本文件
        string folderPath = AssetBundleUtility.GetFileFolder();
        string outFileInfo = folderPath + "/" + AssetBundleUtility.fileName;
        // The received list is written to a .tmp file and unpacked in place. It is later read back
        // from tempFile as the new list, while outFileInfo still holds the list saved by the last
        // completed update.
        string tempFile = outFileInfo + ".tmp";
        if (File.Exists(tempFile))
        {
            File.Delete(tempFile);
        }
        File.WriteAllBytes(tempFile, bytes);
        //解压
        SevenZip.SevenZipHelper.UnzipToSameNameFile(tempFile);

        //比较新文件
        newFiles.Clear();
        newFiles_u3d_md5.Clear();
        oldFiles.Clear();
        downloadingFiles.Clear();

        // Reads the previously saved list; if that file is missing, FileStream throws.
        FileStream fileoldfile = new FileStream(outFileInfo, FileMode.Open);
        StreamReader foldreader = new StreamReader(fileoldfile);
        while (!foldreader.EndOfStream)
        {
            string line = foldreader.ReadLine();
            string[] props = line.Split('|');
            oldFiles.Add(props[2].Trim(), props[1].Trim());
        }
        foldreader.Close();
        fileoldfile.Close();

        //检查每个Lua文件信息
        newDic.Clear();
        currentFiles.Clear();
        fileList.Clear();

        string[] infos = File.ReadAllLines(tempFile);
        for (int i = 0; i < infos.Length; ++i)
        {
            if (string.IsNullOrEmpty(infos[i]))
            {
                continue;
            }

            string[] props = infos[i].Split('|'); // 模块名 | md5 | 文件名 | 文件大小 | u3d的md5

            //验证模块是否合法
            string module = props[0].Trim();
           // Entries whose module is named but unknown are skipped entirely. They are not
           // downloaded and not in currentFiles, so a local copy listed in the old list gets
           // deleted by CompareFile.
           if(module != string.Empty && 
               (!AssetBundleMgr.HasModule(module)))
            {
                continue;
            }

            fileList.Add(infos[i]);

            UpdateFileInfo info = new UpdateFileInfo(module, props[2].Trim(), Convert.ToInt32(props[3].Trim()));
            string ver = props[1].Trim();
            // A repeated md5 is only logged; a repeated path makes the Add calls below throw.
            if (newFiles.ContainsValue(ver))
            {
                Debug.Log("file md5 is duplicated:" + ver + ",name:" + props[2].Trim());
            }
            newDic.Add(info.path, info);
            currentFiles.Add(info.path);
            newFiles.Add(info.path, props[1].Trim());
            newFiles_u3d_md5.Add(info.path, props[4].Trim());
        }

        // CompareFile must prune newDic before GetUpdateDic sums and queues it.
        CompareFile();
        GetUpdateDic();
    }
    
    /// <summary>
    /// 得到列好的更新Dictionary
    /// </summary>
    private void GetUpdateDic()
    {
        // This local shadows the field and is copied into it below.
        int totalSize = 0;
        updateList.Clear();
        
        reboot = false;
        foreach (var pair in newDic)
        {
            totalSize += pair.Value.length;
            updateList.Add(pair.Value.path);
            // Any pending file in module "main" sets reboot, which is passed to Lua with
            // EVENT_UPDATE_END.
            if (pair.Value.module == "main")
            {
                //如果包含main模块，重启游戏
                reboot = true;
            }
        }
        this.totalSize = totalSize;

        Debug.Log("totalSize:" + totalSize + ",updateList count:" + updateList.Count + ",currentfile count:" + currentFiles.Count);
        // The choice rests on summed sizes, not on the count. If every pending file has length 0,
        // the branch treats it as no update even though updateList is filled. Otherwise Lua
        // receives the size and is expected to call StartUpdate.
        if (totalSize > 0)
        {
            LuaManager.SendEventToLua("EVENT_UPDATE_START", this.totalSize, module);
        }
        else //没有更新
        {
            WriteLocalVersion();

            LuaManager.Instance.LoadConfig();
            Init.is_updating = false;
            LuaManager.SendEventToLua("EVENT_UPDATE_END", 0, module, reboot);
        }
    }
    
    public void StartUpdate()
    {
        if (needUpdate)
        {
            totalCount = updateList.Count;
            finished_count = 0;
            LuaManager.SendEventToLua("EVENT_UPDATE_PROGRESS", finished_count, this.totalCount, this.totalSize);

            finished = false;
            finished_with_error = false;

            // Starts up to six downloads; each completion starts the next. With three files, three
            // downloads start and the remaining calls find the queue empty while downloads are in
            // flight, so they do nothing.
            for (int i = 0; i < 6; i++)//  一次下载6个  SetMaxConnections

            {
                DownloadFile();
            }
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// Acts only while an update is running. Error 4 is sent only when StopAllDownLoad returns true
    /// and the flag is 0; FinishDownloadFile passes 1 or 2 and sends its own error instead.
    /// </summary>
    public void StopUpdate(int finish_flag = 0)
    {
        if (Init.is_updating)
        {
            if (DownLoadItemManager.Instance.StopAllDownLoad())
            {
                if (finish_flag == 0)// 0--默认   1-- time ouT cut
                    LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 4);
            }
            Init.is_updating = false;
            downloadingFiles.Clear();
            updateList.Clear();
            downloadingRetryCount.Clear();
        }
    }

    /// <summary>
    /// 比较新旧两个文件
    /// </summary>
    private void CompareFile()
    {
        // Paths absent from the old list stay in newDic as new files to download.
        foreach (KeyValuePair<string, string> kv in newFiles)
        {
            if (oldFiles.ContainsKey(kv.Key))
            {
                if (oldFiles[kv.Key] == kv.Value)
                {
                    //检查他的md5是否一样，如果是一样的，就不需要更新
                    newDic.Remove(kv.Key);
                }
                else
                {
                    //如果不一样的话，表示要更新这个文件
                    Debug.Log("file is different:" + kv.Key);
                }
            }
        }

        //开始删除文件
        string folderName = AssetBundleUtility.GetFileFolder() + "/";
        // Deletes local files that were in the old list but are no longer in the accepted new
        // list.
        foreach (KeyValuePair<string, string> kv in oldFiles)
        {
            if (!currentFiles.Contains(kv.Key))
            {
                string f = folderName + kv.Key;
                if (File.Exists(f))
                {
                    File.Delete(f);
                    Debug.Log("file is deleted:" + f);
                }
            }
        }
    }

    private void TryLoadOne(string url)
    {
        // The counter is incremented before each request, so the first attempt makes it 1.
        downloadingRetryCount[url]++;
        DownLoadItemManager.Instance.DownloadItem(url, FinishDownloadFile, string.Empty, false, false, true);
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    private void DownloadFile()
    {
        if (needUpdate)
        {
            //下载文件
            string url = this.url + "/" + updateList[0] + "?v=" + newFiles_u3d_md5[updateList[0]];
            Debug.Log("start download:" + url);
            downloadingFiles[url] = updateList[0];
            updateList.RemoveAt(0);
            downloadingRetryCount[url] = 0;
            //开始下载file
            TryLoadOne(url);
        }
        else
        {
            // With the queue empty, only the last in-flight download to finish reaches Finish.
            if (downloadingFiles.Count == 0)
            {
                //所有文件都下载完毕
                Finish();
            }
        }
    }

    /// <summary>
    /// 一个文件下载完毕
    /// </summary>
    private void FinishDownloadFile(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        string file = downloadingFiles[url];
        string path = AssetBundleUtility.GetFileFolder() + "/" + file;
        if (finish_flag==0)//这里只处理成功下载
        {

            string md5 = AssetBundleUtility.GetMd5ByBuffer(bytes);
            // The md5 is computed on the bytes as received, before unpacking. A mismatch is
            // handled as a failed download with flag 1, which goes through the retry path below.
            if (newFiles_u3d_md5[file] != md5)
            {
                Debug.Log("md5 is invalid, path:" + url + ", downloaded md5 is:" + md5 + ", should be:" + newFiles_u3d_md5[file]);
                FinishDownloadFile(url, 1, is_update, null);//校验不通过按下载失败处理：重试，连续失败报错
                return;
            }
            else
            {
                downloadingFiles.Remove(url);
                downloadingRetryCount.Remove(url);
                string folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // The verified bytes are unpacked before being written, and the file's parent
                // folder is created if needed.
                File.WriteAllBytes(path, SevenZip.SevenZipHelper.UnzipBuffer(bytes, false));
                finished_count++;
                Debug.Log("FinishDownloadFile:" + path + ",finished:" + finished_count + ",total:" + totalCount);
                LuaManager.SendEventToLua("EVENT_UPDATE_PROGRESS", finished_count, this.totalCount, this.totalSize);
            }

            // Each success pulls the next queued file, keeping the number of parallel downloads
            // steady.
            DownloadFile();
        }
        else
        {
            // After the first abandoned file, failures of other in-flight downloads are ignored.
            if (!finished_with_error)
            {
                // DownloadFile sets the count to 0 and TryLoadOne raises it to 1. A first failure
                // retries at 2; a second failure gives up.
                if (downloadingRetryCount[url] < 2)
                {
                    TryLoadOne(url);
                }
                else
                {
                    finished_with_error = true;
                    // StopUpdate clears the queue and in-flight maps, then the module is dropped
                    // from the download set before the error is reported.
                    StopUpdate(finish_flag);
                    if (!String.IsNullOrEmpty(module))
                    {
                        AssetBundleMgr.RemoveDownLoadModule(module);
                    }
                    if (finish_flag == 1)
                    {
                        Debug.Log("download error 失败,file:" + path);
                        LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 1, module);
                    }
                    else//超时
                    {
                        Debug.Log("download error 超时,file:" + path);
                        LuaManager.SendEventToLua("EVENT_UPDATE_ERROR", 2, module);
                    }

                }
            }
          
        }
    }



    /// <summary>
    /// 完成更新
    /// </summary>
    private void Finish()
    {
        if (finished)
        {
            return;
        }

        //更新本地文件
        finished = true;

        string folderPath = AssetBundleUtility.GetFileFolder();
        string outFileInfo = folderPath + "/" + AssetBundleUtility.fileName;
        // The temporary list is removed, and the accepted lines replace the local list so the next
        // update compares against them.
        File.Delete(outFileInfo);
        File.Delete(outFileInfo + ".tmp");
        File.WriteAllLines(outFileInfo, fileList.ToArray());


        // disposed stays true afterwards, so later Dispose calls on this singleton return early
        // and no longer clear newDic or updateList.
        Dispose();
        //更新本地保存的module信息
        if (!string.IsNullOrEmpty(module))
        {
            AssetBundleMgr.SaveOwnedModules();
        }

        // version.txt is written only after the file list, then bundle and config state are
        // reloaded before Lua is told the update ended.
        WriteLocalVersion();//版本更新到这里了，以这里为主
        AssetBundleMgr.Init();
        LuaManager.Instance.LoadConfig();

        Init.is_updating = false;
        LuaManager.SendEventToLua("EVENT_UPDATE_END", this.totalCount, module, reboot);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~FileUpdateMgr()
    {
        Dispose(false);
    }

    void Dispose(bool paramClear)
    {
        if (disposed)
        {
            return;
        }

        // The finalizer passes false, so only an explicit Dispose clears the collections.
        if (paramClear)
        {
            // 清理托管的资源
            newDic.Clear();
            updateList.Clear();
        }
        disposed = true;
    }


    public void LoadReplayFile(string url, string file_name)
    {
        // No timestamp is added here, unlike the update requests; spaces are stripped from the
        // combined url.
        string fileUrl = url + "/" + file_name;
        fileUrl = fileUrl.Replace(" ", string.Empty);
        DownLoadItemManager.Instance.DownloadItem(fileUrl, FinishDownloadReplayFile);
    }

    private void FinishDownloadReplayFile(string url, int finish_flag, bool is_update, byte[] bytes)
    {
        // Only flags 1 and 2 are treated as errors; any other value falls through to the byte
        // check.
        if (finish_flag ==1)//下载失败
        {
            Debug.Log("load replay file error 失败");
            return;
        }else if (finish_flag==2) //超时
        {
            Debug.Log("load replay file error 超时");
            return;
        }

        if (bytes != null)
        {
            // The data is freed right after the event call returns, so it is available only during
            // that call.
            BinaryDataReader.LoadData(bytes);
            LuaManager.SendEventToLua("EVENT_REPLAY_DATA");
            BinaryDataReader.FreeData();
        }
        else
        {
            Debug.Log("FinishDownloadReplayFile bytes is null, url:" + url);
        }
       
    }
}

/*
 * Unity entry component that starts the Lua side of the program and forwards frame and lifecycle
 * callbacks into Lua. Start rotates the log file, shows a logo if its bundle exists, then calls
 * DoInit. DoInit hands OnInit to FileLocalMgr as a callback. OnInit builds an environment table
 * over the Lua globals, runs the main script in it, and caches that script's start, update,
 * lateUpdate, ondestroy and onevent functions. Update calls start once and then update on each
 * frame, ticks the Lua environment every 60 seconds, and writes out the log lines that
 * OnLogMessage has queued.
 */
using UnityEngine;
using System;
using System.Text;
using XLua;
using System.Collections.Generic;
using System.IO;
using PlatformWork;

[LuaCallCSharp(GenFlag.No)]
public class Init : MonoBehaviour
{

  private Action luaStart;
  private Action luaUpdate;
  private Action lateLuaUpdate;
  private Action luaOnDestroy;

  internal static float lastGCTime = 0;
  internal const float GCInterval = 60; //1 minute 

  public static LuaTable config = null;

  private XLua.LuaEnv luaEnv = null;
  private XLua.LuaTable scriptEnv = null;
  private bool luaStarted = false;

  private static string logPath;
  /// <summary>
  /// Lines appended by OnLogMessage wait here until Update writes them to logPath and clears the
  /// list.
  /// </summary>
  private static List<string> mWriteTxt = new List<string>();

  public static bool is_updating = false;

  private void OnInit()
  {
    Input.multiTouchEnabled = false;

    AssetBundleMgr.Init();

    luaEnv = LuaManager.Instance.luaEnv;

    LuaManager.Instance.config = luaEnv.NewTable();
    scriptEnv = luaEnv.NewTable();
    LuaTable meta = luaEnv.NewTable();
    // Because __index points at the global table, scripts in scriptEnv and config read globals
    // through it, while their own assignments stay in their table.
    meta.Set("__index", luaEnv.Global);
    LuaManager.Instance.config.SetMetaTable(meta);
    scriptEnv.SetMetaTable(meta);
    meta.Dispose();
    // The chunk runs with scriptEnv as its environment, so the functions are looked up there. Any
    // that is missing comes back null and its call is skipped.
    luaEnv.DoString("require 'main/lua/main'", "MainEntry", scriptEnv);


    luaStart = scriptEnv.Get<Action>("start");
    luaUpdate = scriptEnv.Get<Action>("update");
    lateLuaUpdate = scriptEnv.Get<Action>("lateUpdate");
    luaOnDestroy = scriptEnv.Get<Action>("ondestroy");

    // Once this is set, LuaManager.SendEventToLua delivers events. Before this point, events are
    // dropped.
    LuaManager.s_luaEvent = scriptEnv.Get<LuaFunction>("onevent");
  }

  private void DoInit()
  {
    Debug.Log("DoInit");

    MultiPlatform.Instance = GameObject.FindWithTag("MainCamera").GetComponent<MultiPlatform>();
    FileLocalMgr.Instance.Init(OnInit);
  }

  private void Start()
  {
    Application.targetFrameRate = 30;
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    DESEncrypt.Init();

    logPath = Application.persistentDataPath + "/log.txt";
    // The previous run's log is kept as log2.txt and replaces any older copy.
    if (File.Exists(logPath)) {
      string logPath2 = Application.persistentDataPath + "/log2.txt";
      if (File.Exists(logPath2)) { File.Delete(logPath2); }

      File.Move(logPath, logPath2);
      File.Delete(logPath);
    }
    Application.logMessageReceived += OnLogMessage;

    AssetBundleMgr.Prepare();

    //先检查2个是否需要的资源是否在 prepare 下
    GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
    string fileName = AssetBundleUtility.GetAssetBundleFolder() + "/main/ui/login/logo.u3d";
    // The logo appears only when its bundle file is already in the asset bundle folder. All
    // existing canvas children are destroyed first.
    if (File.Exists(fileName)) {
      AssetBundleMgr.Init();
      for (int i = canvas.transform.childCount - 1; i >= 0; i--)
        UnityEngine.Object.Destroy(canvas.transform.GetChild(i).gameObject);

      UnityEngine.Object logoAsset = AssetBundleMgr.GetAsset("ui/login/logo", null, "main");
      GameObject logoObject = UnityEngine.Object.Instantiate(logoAsset) as GameObject;
      logoObject.name = "logo";
      logoObject.SetActive(true);
      logoObject.transform.SetParent(canvas.transform, false);
    }
    DoInit();//说明这里只执行一次

  }

  private void Update()
  {
    // luaStart stays null until OnInit has run. So Lua start runs on the first frame after setup
    // finishes, and only once.
    if (!luaStarted) {
      if (luaStart != null) {
        luaStarted = true;
        luaStart();
      }
    }

    if (luaStarted) {      
      if (luaUpdate != null) {
        luaUpdate();
      }

      if (Time.time - lastGCTime > GCInterval) {
        if (luaEnv != null) {
          luaEnv.Tick();
        }
        lastGCTime = Time.time;
      }
    }

    if (mWriteTxt.Count > 0) {
      string[] tmp = mWriteTxt.ToArray();

      using (StreamWriter w = new StreamWriter(logPath, true, Encoding.UTF8)) {
        foreach (string line in tmp) {
          w.WriteLine(line);
        }
      }
      mWriteTxt.Clear();
    }
  }

  private void LateUpdate()
  {
    if (lateLuaUpdate != null) {
      lateLuaUpdate();
    }
  }

  private void OnDestroy()
  {
    if (luaOnDestroy != null) {
      luaOnDestroy();
    }
    luaOnDestroy = null;
    luaUpdate = null;
    luaStart = null;
    if (scriptEnv != null) {
      scriptEnv.Dispose();
    }
    Application.logMessageReceived -= OnLogMessage;
  }

  // onReceivePlatformMessage(data)
  public void onReceivePlatformMessage(string param)
  {
    LuaManager.SendEventToLua("EVENT_RECEIVE_PLATFORM_MSG", param);
  }

  private void OnApplicationFocus(bool isFocus)
  {
    LuaManager.SendEventToLua("EVENT_APP_FOCUS", isFocus);
  }

  private void OnApplicationPause(bool isPause)
  {
    LuaManager.SendEventToLua("EVENT_APP_PAUSE", isPause);
  }

  private void OnLogMessage(string logString, string stackTrace, UnityEngine.LogType type)
  {
    logString = DateTime.Now.ToString("[MM-dd HH:mm:ss]") + "[" + type.ToString() + "] " + logString;

    mWriteTxt.Add(logString);
    // Errors and exceptions also queue their stack trace. While is_updating is set, both are
    // passed to Init.Log as well.
    if (type == LogType.Exception || type == LogType.Error) {
      mWriteTxt.Add(stackTrace);
      if (is_updating) {
        Init.Log(logString);
        Init.Log(stackTrace);
      }
    }
  }

  public static void Log(params object[] objs)
  {
    string text = string.Empty;

    for (int i = 0; i < objs.Length; i++) {
      if (i == 0) {
        text += objs[i].ToString();
      } else {
        text += ", " + objs[i].ToString();
      }
    }
  }
}

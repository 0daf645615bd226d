/*
 * Lazily created singleton that owns the one Lua environment. The environment lives in a static
 * field and loads script text from asset bundles through CustomLoader. Release disposes the
 * environment and nulls the field but keeps the instance, so luaEnv returns null afterwards.
 */
using UnityEngine;
using XLua;
using System.Text;

public class LuaManager
{
  static LuaManager s_Instance = null;
  internal static LuaEnv luaenv = null;
  public static LuaFunction s_luaEvent = null;

  public LuaManager()
  {
    luaenv = new LuaEnv();
    luaenv.AddLoader(CustomLoader);
  }

  /// <summary>
  /// Passes all arguments to the onevent function that Init stored. If none is stored, the event is
  /// dropped.
  /// </summary>
  public static void SendEventToLua(params object[] args)
  {
    if (s_luaEvent != null) {
      s_luaEvent.Call(args);
    }
  }

  public static LuaManager Instance
  {
    get {
      if (s_Instance == null) {
        s_Instance = new LuaManager();
      }
      return s_Instance;
    }
  }

  public LuaTable config = null;

  public void LoadConfig()
  {
    luaEnv.DoString("__require 'main/lua/config'", "CONFIG", config);
  }

  byte[] CustomLoader(ref string filePath)
  {
    // Returning null tells the Lua environment that this loader has no script for the path.
    TextAsset lua = AssetBundleMgr.GetLuaAsset(filePath) as TextAsset;
    if (lua == null) {
      return null;
    }

    return Encoding.UTF8.GetBytes(lua.text);
  }

  public void DoString(string str)
  {
    if (string.IsNullOrEmpty(str)) {
      return;
    }
    luaenv.DoString(str, "chunk");
  }

  public void DoHotFix(string str) {
    if (string.IsNullOrEmpty(str)) {
      return;
    }

    luaenv.DoString(str, "chunk");
  }

  public LuaTable Global
  {
    get { return LuaManager.luaenv.Global; }
  }

  public LuaEnv luaEnv
  {
    get { return LuaManager.luaenv; }
  }

  public void Release()
  {
    luaenv.Dispose();
    luaenv = null;
  }
}

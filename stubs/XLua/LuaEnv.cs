// Replacement for xLua: LuaEnv, LuaTable, LuaFunction and the marker attributes, over the real Lua VM.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using XLua.LuaDLL;

namespace XLua
{
  public enum GenFlag { No = 0 }

  public class LuaCallCSharpAttribute : Attribute
  {
    public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { }
  }

  public class CSharpCallLuaAttribute : Attribute { }

  public class BlackListAttribute : Attribute { }

  public class LuaException : Exception
  {
    public LuaException(string message) : base(message) { }
  }

  public class LuaEnv : IDisposable
  {
    public delegate byte[] CustomLoader(ref string filepath);

    static readonly List<Action<LuaEnv, ObjectTranslator>> initers = new List<Action<LuaEnv, ObjectTranslator>>();
    static bool registerRun = false;

    internal IntPtr L;
    internal ObjectTranslator translator;
    internal readonly List<CustomLoader> loaders = new List<CustomLoader>();
    readonly ConcurrentQueue<int> releasedRefs = new ConcurrentQueue<int>();
    LuaTable global;

    public LuaEnv()
    {
      L = Lua.luaL_newstate();
      Lua.luaL_openlibs(L);
      translator = new ObjectTranslator(this);
      ObjectTranslatorPool.Instance.Add(L, translator);
      translator.Boot(L);
      Lua.lua_rawgeti(L, Lua.LUA_REGISTRYINDEX, Lua.LUA_RIDX_GLOBALS);
      global = new LuaTable(Lua.luaL_ref(L, Lua.LUA_REGISTRYINDEX), this);
      RunRegister();
      foreach (Action<LuaEnv, ObjectTranslator> initer in initers.ToArray()) {
        initer(this, translator);
      }
    }

    // The generated register adds its initer from its static constructor: run it once it is loaded.
    static void RunRegister()
    {
      if (registerRun) return;
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
        Type t = a.GetType("XLua.CSObjectWrap.XLua_Gen_Initer_Register__", false);
        if (t != null) {
          registerRun = true;
          RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        }
      }
    }

    public static void AddIniter(Action<LuaEnv, ObjectTranslator> initer)
    {
      initers.Add(initer);
    }

    public LuaTable Global
    {
      get { return global; }
    }

    public void AddLoader(CustomLoader loader)
    {
      loaders.Add(loader);
    }

    public LuaTable NewTable()
    {
      Lua.lua_newtable(L);
      return new LuaTable(Lua.luaL_ref(L, Lua.LUA_REGISTRYINDEX), this);
    }

    public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
    {
      return DoString(System.Text.Encoding.UTF8.GetBytes(chunk), chunkName, env);
    }

    public object[] DoString(byte[] chunk, string chunkName = "chunk", LuaTable env = null)
    {
      lock (translator) return DoStringLocked(chunk, chunkName, env);
    }

    object[] DoStringLocked(byte[] chunk, string chunkName, LuaTable env)
    {
      int top = Lua.lua_gettop(L);
      try {
        translator.PushTraceback(L);
        if (Lua.luaL_loadbufferx(L, chunk, (UIntPtr)chunk.Length, chunkName, null) != 0) {
          throw new LuaException(Lua.lua_tostring(L, -1));
        }
        if (env != null) {
          Lua.lua_rawgeti(L, Lua.LUA_REGISTRYINDEX, env.luaReference);
          Lua.lua_setupvalue(L, -2, 1);
        }
        return translator.PCall(L, 0, top + 1);
      } finally {
        Lua.lua_settop(L, top);
      }
    }

    // Frees the Lua references of tables and functions whose C# holders were collected.
    public void Tick()
    {
      int r;
      lock (translator) {
        while (L != IntPtr.Zero && releasedRefs.TryDequeue(out r)) {
          Lua.luaL_unref(L, Lua.LUA_REGISTRYINDEX, r);
        }
      }
    }

    internal void ReleaseRef(int reference, bool now)
    {
      if (L == IntPtr.Zero) return;
      if (now) Lua.luaL_unref(L, Lua.LUA_REGISTRYINDEX, reference);
      else releasedRefs.Enqueue(reference);
    }

    public void Dispose()
    {
      // The state is closed without checking for C# delegates still bound to Lua functions. xLua's
      // Dispose throws an InvalidOperationException in that case.
      if (L == IntPtr.Zero) return;
      IntPtr l = L;
      Lua.lua_close(l);
      L = IntPtr.Zero;
      ObjectTranslatorPool.Instance.Remove(l);
    }
  }

  public abstract class LuaBase : IDisposable
  {
    bool disposed;
    protected internal readonly int luaReference;
    protected internal readonly LuaEnv luaEnv;

    protected LuaBase(int reference, LuaEnv env)
    {
      luaReference = reference;
      luaEnv = env;
    }

    ~LuaBase()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public virtual void Dispose(bool disposeManagedResources)
    {
      if (disposed) return;
      disposed = true;
      luaEnv.ReleaseRef(luaReference, disposeManagedResources);
    }
  }

  public class LuaTable : LuaBase
  {
    public LuaTable(int reference, LuaEnv env) : base(reference, env) { }

    public T Get<T>(string key)
    {
      return (T)luaEnv.translator.TableOp(luaEnv.L, this, key, null, false, typeof(T));
    }

    public void Set<TKey, TValue>(TKey key, TValue value)
    {
      luaEnv.translator.TableOp(luaEnv.L, this, key, value, true, null);
    }

    public void SetMetaTable(LuaTable metaTable)
    {
      IntPtr L = luaEnv.L;
      Lua.lua_rawgeti(L, Lua.LUA_REGISTRYINDEX, luaReference);
      Lua.lua_rawgeti(L, Lua.LUA_REGISTRYINDEX, metaTable.luaReference);
      Lua.lua_setmetatable(L, -2);
      Lua.lua_pop(L, 1);
    }

    public override string ToString()
    {
      return "table :" + luaReference;
    }
  }

  public class LuaFunction : LuaBase
  {
    public LuaFunction(int reference, LuaEnv env) : base(reference, env) { }

    public object[] Call(params object[] args)
    {
      return luaEnv.translator.CallFunction(luaEnv.L, this, args, null);
    }

    // The body of every delegate made from a Lua function.
    internal object Invoke(object[] args, Type returnType)
    {
      object[] ret = luaEnv.translator.CallFunction(luaEnv.L, this, args, returnType);
      if (ret.Length > 0) return ret[0];
      return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
    }
  }
}

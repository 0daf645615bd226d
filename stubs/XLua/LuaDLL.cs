// Replacement for xLua: the C API of lua54 (KeraLua's native library) and the helper names the wrappers call.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace XLua
{
  public enum LuaTypes
  {
    LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3,
    LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8,
  }

  [AttributeUsage(AttributeTargets.Method)]
  public class MonoPInvokeCallbackAttribute : Attribute
  {
    public MonoPInvokeCallbackAttribute(Type type) { }
  }
}

namespace XLua.LuaDLL
{
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate int lua_CSFunction(IntPtr L);

  public static class Lua
  {
    const string DLL = "lua54";
    public const int LUA_REGISTRYINDEX = -1001000;
    public const int LUA_RIDX_MAINTHREAD = 1, LUA_RIDX_GLOBALS = 2, LUA_MULTRET = -1;
    // Pushed under the message by luaL_error; the trampoline around every C# function raises it.
    public static readonly IntPtr ErrorMarker = new IntPtr(0x7E51);

    [DllImport(DLL)] public static extern IntPtr luaL_newstate();
    [DllImport(DLL)] public static extern void luaL_openlibs(IntPtr L);
    [DllImport(DLL)] public static extern void lua_close(IntPtr L);
    [DllImport(DLL)] public static extern int lua_gettop(IntPtr L);
    [DllImport(DLL)] public static extern void lua_settop(IntPtr L, int idx);
    [DllImport(DLL)] public static extern int lua_absindex(IntPtr L, int idx);
    [DllImport(DLL)] public static extern void lua_pushvalue(IntPtr L, int idx);
    [DllImport(DLL)] public static extern void lua_rotate(IntPtr L, int idx, int n);
    [DllImport(DLL)] public static extern int lua_checkstack(IntPtr L, int n);
    [DllImport(DLL)] public static extern LuaTypes lua_type(IntPtr L, int idx);
    [DllImport(DLL)] public static extern int lua_isinteger(IntPtr L, int idx);
    [DllImport(DLL)] public static extern double lua_tonumberx(IntPtr L, int idx, IntPtr isnum);
    [DllImport(DLL)] public static extern long lua_tointegerx(IntPtr L, int idx, IntPtr isnum);
    [DllImport(DLL, EntryPoint = "lua_toboolean")] static extern int lua_toboolean_(IntPtr L, int idx);
    [DllImport(DLL)] public static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);
    [DllImport(DLL)] public static extern IntPtr lua_touserdata(IntPtr L, int idx);
    [DllImport(DLL)] public static extern IntPtr lua_tothread(IntPtr L, int idx);
    [DllImport(DLL)] public static extern void lua_pushnil(IntPtr L);
    [DllImport(DLL)] public static extern void lua_pushnumber(IntPtr L, double n);
    [DllImport(DLL)] public static extern void lua_pushinteger(IntPtr L, long n);
    [DllImport(DLL)] public static extern IntPtr lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
    [DllImport(DLL, EntryPoint = "lua_pushboolean")] static extern void lua_pushboolean_(IntPtr L, int b);
    [DllImport(DLL)] public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
    [DllImport(DLL)] public static extern unsafe void lua_pushcclosure(IntPtr L, delegate* unmanaged[Cdecl]<IntPtr, int> fn, int n);
    [DllImport(DLL)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
    [DllImport(DLL)] public static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuvalue);
    [DllImport(DLL)] public static extern int lua_getmetatable(IntPtr L, int idx);
    [DllImport(DLL)] public static extern int lua_setmetatable(IntPtr L, int idx);
    [DllImport(DLL)] public static extern LuaTypes lua_rawget(IntPtr L, int idx);
    [DllImport(DLL)] public static extern void lua_rawset(IntPtr L, int idx);
    [DllImport(DLL)] public static extern LuaTypes lua_rawgeti(IntPtr L, int idx, long n);
    [DllImport(DLL)] public static extern void lua_rawseti(IntPtr L, int idx, long n);
    [DllImport(DLL)] public static extern LuaTypes lua_rawgetp(IntPtr L, int idx, IntPtr p);
    [DllImport(DLL)] public static extern void lua_rawsetp(IntPtr L, int idx, IntPtr p);
    [DllImport(DLL)] public static extern IntPtr lua_setupvalue(IntPtr L, int funcindex, int n);
    [DllImport(DLL)] public static extern int luaL_ref(IntPtr L, int t);
    [DllImport(DLL)] public static extern void luaL_unref(IntPtr L, int t, int r);
    [DllImport(DLL)] public static extern int luaL_loadbufferx(IntPtr L, byte[] buff, UIntPtr sz, string name, string mode);
    [DllImport(DLL)] public static extern int lua_pcallk(IntPtr L, int nargs, int nresults, int msgh, IntPtr ctx, IntPtr k);

    public static int lua_upvalueindex(int i) { return LUA_REGISTRYINDEX - i; }
    public static void lua_pop(IntPtr L, int n) { lua_settop(L, -n - 1); }
    public static void lua_newtable(IntPtr L) { lua_createtable(L, 0, 0); }
    public static bool lua_isnil(IntPtr L, int idx) { return lua_type(L, idx) == LuaTypes.LUA_TNIL; }
    public static bool lua_toboolean(IntPtr L, int idx) { return lua_toboolean_(L, idx) != 0; }
    public static void lua_pushboolean(IntPtr L, bool b) { lua_pushboolean_(L, b ? 1 : 0); }
    public static double lua_tonumber(IntPtr L, int idx) { return lua_tonumberx(L, idx, IntPtr.Zero); }
    public static int lua_pcall(IntPtr L, int nargs, int nresults, int msgh) { return lua_pcallk(L, nargs, nresults, msgh, IntPtr.Zero, IntPtr.Zero); }

    public static int xlua_tointeger(IntPtr L, int idx)
    {
      return lua_isinteger(L, idx) != 0 ? (int)lua_tointegerx(L, idx, IntPtr.Zero) : (int)lua_tonumber(L, idx);
    }

    public static uint xlua_touint(IntPtr L, int idx)
    {
      return lua_isinteger(L, idx) != 0 ? (uint)lua_tointegerx(L, idx, IntPtr.Zero) : (uint)lua_tonumber(L, idx);
    }

    public static void xlua_pushuint(IntPtr L, uint n) { lua_pushinteger(L, n); }

    public static byte[] lua_tobytes(IntPtr L, int idx)
    {
      if (lua_type(L, idx) != LuaTypes.LUA_TSTRING) return null;
      UIntPtr len;
      IntPtr p = lua_tolstring(L, idx, out len);
      byte[] b = new byte[(int)len];
      Marshal.Copy(p, b, 0, b.Length);
      return b;
    }

    public static string lua_tostring(IntPtr L, int idx)
    {
      LuaTypes t = lua_type(L, idx);
      if (t != LuaTypes.LUA_TSTRING && t != LuaTypes.LUA_TNUMBER) return null;
      UIntPtr len;
      IntPtr p = lua_tolstring(L, idx, out len);
      return p == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(p, (int)len);
    }

    public static void lua_pushstring(IntPtr L, string s)
    {
      if (s == null) { lua_pushnil(L); return; }
      lua_pushbytes(L, Encoding.UTF8.GetBytes(s));
    }

    public static void lua_pushbytes(IntPtr L, byte[] b)
    {
      if (b == null) lua_pushnil(L);
      else lua_pushlstring(L, b, (UIntPtr)b.Length);
    }

    // Never raises: pushes the marker and the message; the C# function's trampoline raises them from Lua.
    public static int luaL_error(IntPtr L, string msg)
    {
      lua_pushlightuserdata(L, ErrorMarker);
      lua_pushstring(L, msg);
      return -1;
    }
  }
}

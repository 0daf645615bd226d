// Replacement for xLua: the object translator (values between C# and Lua, CS.* binding by wrapper or reflection) and Utils.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using XLua.LuaDLL;

namespace XLua
{
  public class ObjectTranslatorPool
  {
    public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();
    readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

    public void Add(IntPtr L, ObjectTranslator translator)
    {
      lock (translators) translators[L] = translator;
    }

    public void Remove(IntPtr L)
    {
      lock (translators) translators.Remove(L);
    }

    // A coroutine's L finds the translator of its main state.
    public ObjectTranslator Find(IntPtr L)
    {
      ObjectTranslator t;
      lock (translators) {
        if (translators.TryGetValue(L, out t)) return t;
      }
      Lua.lua_rawgeti(L, Lua.LUA_REGISTRYINDEX, Lua.LUA_RIDX_MAINTHREAD);
      IntPtr main = Lua.lua_tothread(L, -1);
      Lua.lua_pop(L, 1);
      lock (translators) {
        translators.TryGetValue(main, out t);
      }
      return t;
    }
  }

  public class ObjectTranslator
  {
    // Arguments: the error marker, resolve(name) and the require searcher, both raw C# functions.
    const string BootChunk = @"
local M, resolve, search = ...
local rawequal, error, select, type, rawset, setmetatable, tostring = rawequal, error, select, type, rawset, setmetatable, tostring
local function chk(...) if rawequal((...), M) then error((select(2, ...)), 2) end return ... end
local function wrap(f) return function(...) return chk(f(...)) end end
resolve = wrap(resolve)
local function ns(prefix)
  return setmetatable({}, {__index = function(t, k)
    if type(k) ~= 'string' then return nil end
    local name = prefix and prefix .. '.' .. k or k
    local v = resolve(name)
    if v == true then v = ns(name) end
    if v ~= nil then rawset(t, k, v) end
    return v
  end})
end
CS = ns(nil)
function typeof(cls) return cls.UnderlyingSystemType end
table.insert(package.searchers, 2, wrap(search))
local function fin_obj(meta, methods, getters, setters, base, name, idx, newidx)
  local bi, bn = base and base.__index, base and base.__newindex
  meta.__name = name
  meta.__index = function(o, k)
    local v = methods[k]
    if v ~= nil then return v end
    v = getters[k]
    if v ~= nil then return v(o) end
    if idx and type(k) == 'number' then return idx(o, k) end
    if bi then return bi(o, k) end
    error('no member ' .. tostring(k) .. ' in ' .. name, 2)
  end
  meta.__newindex = function(o, k, v)
    local s = setters[k]
    if s ~= nil then return s(o, v) end
    if newidx and type(k) == 'number' then return newidx(o, k, v) end
    if bn then return bn(o, k, v) end
    error('no settable member ' .. tostring(k) .. ' in ' .. name, 2)
  end
end
local function fin_cls(cls, meta, getters, setters, name)
  meta.__index = function(t, k)
    local g = getters[k]
    if g ~= nil then return g() end
    if type(k) == 'string' then
      local v = resolve(name .. '+' .. k)
      if type(v) == 'table' then rawset(t, k, v) return v end
    end
    error('no static member ' .. tostring(k) .. ' in ' .. name, 2)
  end
  meta.__newindex = function(t, k, v)
    local s = setters[k]
    if s ~= nil then return s(v) end
    error('no static settable member ' .. tostring(k) .. ' in ' .. name, 2)
  end
  setmetatable(cls, meta)
end
local traceback = debug.traceback
return wrap, fin_obj, fin_cls, function(t, k) return t[k] end, function(t, k, v) t[k] = v end,
  function(m) return traceback(m, 2) end, setmetatable({}, {__mode = 'v'})
";
    const int REG = Lua.LUA_REGISTRYINDEX;
    static readonly IntPtr Tag = new IntPtr(0x7E52);
    static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
    static HashSet<string> namespaces;
    static int namespaceAsmCount;
    static readonly Dictionary<Type, Func<LuaFunction, Delegate>> delegateMakers = new Dictionary<Type, Func<LuaFunction, Delegate>>();

    readonly LuaEnv env;
    // Every C# function handed to Lua, by the id in its closure's upvalue; kept alive with the env.
    readonly List<LuaDLL.lua_CSFunction> funcs = new List<LuaDLL.lua_CSFunction>();
    readonly List<object> objects = new List<object>();
    readonly Stack<int> freeSlots = new Stack<int>();
    readonly Dictionary<object, int> objectSlots = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
    readonly Dictionary<Type, int> metas = new Dictionary<Type, int>();
    readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
    readonly Dictionary<Type, Action<IntPtr>> delayWraps = new Dictionary<Type, Action<IntPtr>>();
    int wrapRef, finObjRef, finClsRef, getRef, setRef, tracebackRef, cacheRef, gcRef, tostringRef, eqRef;

    public ObjectTranslator(LuaEnv env)
    {
      this.env = env;
    }

    internal void Boot(IntPtr L)
    {
      byte[] chunk = System.Text.Encoding.UTF8.GetBytes(BootChunk);
      Lua.luaL_loadbufferx(L, chunk, (UIntPtr)chunk.Length, "=xlua", null);
      Lua.lua_pushlightuserdata(L, Lua.ErrorMarker);
      PushRaw(L, Resolve);
      PushRaw(L, Search);
      if (Lua.lua_pcall(L, 3, 7, 0) != 0) throw new LuaException(Lua.lua_tostring(L, -1));
      cacheRef = Lua.luaL_ref(L, REG);
      tracebackRef = Lua.luaL_ref(L, REG);
      setRef = Lua.luaL_ref(L, REG);
      getRef = Lua.luaL_ref(L, REG);
      finClsRef = Lua.luaL_ref(L, REG);
      finObjRef = Lua.luaL_ref(L, REG);
      wrapRef = Lua.luaL_ref(L, REG);
      gcRef = RefFunc(L, Gc);
      tostringRef = RefFunc(L, l => { Lua.lua_pushstring(l, FastGetCSObj(l, 1)?.ToString()); return 1; });
      eqRef = RefFunc(L, l => { Lua.lua_pushboolean(l, Equals(FastGetCSObj(l, 1), FastGetCSObj(l, 2))); return 1; });
    }

    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
    static int Dispatch(IntPtr L)
    {
      try {
        ObjectTranslator t = ObjectTranslatorPool.Instance.Find(L);
        int n = t.funcs[(int)Lua.lua_tointegerx(L, Lua.lua_upvalueindex(1), IntPtr.Zero)](L);
        if (n >= 0) return n;
      } catch (Exception e) {
        if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        Lua.luaL_error(L, "c# exception:" + e);
      }
      return 2;
    }

    unsafe void PushRaw(IntPtr L, LuaDLL.lua_CSFunction f)
    {
      funcs.Add(f);
      Lua.lua_pushinteger(L, funcs.Count - 1);
      Lua.lua_pushcclosure(L, &Dispatch, 1);
    }

    // Pushes f behind its Lua trampoline, which raises the errors that f reports with luaL_error.
    internal void PushFunc(IntPtr L, LuaDLL.lua_CSFunction f)
    {
      Lua.lua_rawgeti(L, REG, wrapRef);
      PushRaw(L, f);
      Lua.lua_pcall(L, 1, 1, 0);
    }

    int RefFunc(IntPtr L, LuaDLL.lua_CSFunction f)
    {
      PushFunc(L, f);
      return Lua.luaL_ref(L, REG);
    }

    internal void PushTraceback(IntPtr L)
    {
      Lua.lua_rawgeti(L, REG, tracebackRef);
    }

    // Calls the function below the nargs arguments, the traceback handler at errIdx; returns all results.
    internal object[] PCall(IntPtr L, int nargs, int errIdx, Type returnType = null)
    {
      if (Lua.lua_pcall(L, nargs, Lua.LUA_MULTRET, errIdx) != 0) {
        throw new LuaException(Lua.lua_tostring(L, -1) ?? "error object is not a string");
      }
      int top = Lua.lua_gettop(L);
      object[] ret = new object[top - errIdx];
      for (int i = 0; i < ret.Length; i++) {
        ret[i] = GetObject(L, errIdx + 1 + i, i == 0 && returnType != null ? returnType : typeof(object));
      }
      return ret;
    }

    // One thread at a time in the state (as xLua's thread-safe build): a delegate may be called from
    // a worker thread (BackgroundLoader); it waits until the main thread is out of Lua.
    internal object[] CallFunction(IntPtr L, LuaFunction f, object[] args, Type returnType)
    {
      lock (this) {
        int top = Lua.lua_gettop(L);
        try {
          args = args ?? new object[0];
          Lua.lua_checkstack(L, args.Length + 4);
          PushTraceback(L);
          Lua.lua_rawgeti(L, REG, f.luaReference);
          foreach (object a in args) PushAny(L, a);
          return PCall(L, args.Length, top + 1, returnType);
        } finally {
          Lua.lua_settop(L, top);
        }
      }
    }

    internal object TableOp(IntPtr L, LuaTable t, object key, object value, bool set, Type type)
    {
      lock (this) return TableOpLocked(L, t, key, value, set, type);
    }

    object TableOpLocked(IntPtr L, LuaTable t, object key, object value, bool set, Type type)
    {
      int top = Lua.lua_gettop(L);
      try {
        PushTraceback(L);
        Lua.lua_rawgeti(L, REG, set ? setRef : getRef);
        Lua.lua_rawgeti(L, REG, t.luaReference);
        PushAny(L, key);
        if (set) PushAny(L, value);
        if (Lua.lua_pcall(L, set ? 3 : 2, 1, top + 1) != 0) throw new LuaException(Lua.lua_tostring(L, -1));
        return set ? null : GetObject(L, -1, type);
      } finally {
        Lua.lua_settop(L, top);
      }
    }

    public void DelayWrapLoader(Type type, Action<IntPtr> loader)
    {
      delayWraps[type] = loader;
    }

    // ---- objects ----

    int Gc(IntPtr L)
    {
      IntPtr p = Lua.lua_touserdata(L, 1);
      if (p == IntPtr.Zero) return 0;
      int slot = Marshal.ReadInt32(p);
      object o = objects[slot];
      objects[slot] = null;
      freeSlots.Push(slot);
      int cur;
      if (o != null && objectSlots.TryGetValue(o, out cur) && cur == slot) objectSlots.Remove(o);
      return 0;
    }

    public object FastGetCSObj(IntPtr L, int index)
    {
      if (Lua.lua_type(L, index) != LuaTypes.LUA_TUSERDATA || Lua.lua_getmetatable(L, index) == 0) return null;
      bool ours = Lua.lua_rawgetp(L, -1, Tag) != LuaTypes.LUA_TNIL;
      Lua.lua_pop(L, 2);
      return ours ? objects[Marshal.ReadInt32(Lua.lua_touserdata(L, index))] : null;
    }

    public object GetObject(IntPtr L, int index, Type type)
    {
      if (type.IsByRef) type = type.GetElementType();
      Type t = Nullable.GetUnderlyingType(type) ?? type;
      switch (Lua.lua_type(L, index)) {
        case LuaTypes.LUA_TBOOLEAN:
          return Lua.lua_toboolean(L, index);
        case LuaTypes.LUA_TNUMBER:
          if (t == typeof(string)) return Lua.lua_tostring(L, index);
          bool isInt = Lua.lua_isinteger(L, index) != 0;
          long n = isInt ? Lua.lua_tointegerx(L, index, IntPtr.Zero) : (long)Lua.lua_tonumber(L, index);
          if (t.IsEnum) return Enum.ToObject(t, n);
          if (t == typeof(object)) return isInt ? (object)n : Lua.lua_tonumber(L, index);
          if (t == typeof(char)) return (char)n;
          TypeCode tc = Type.GetTypeCode(t);
          return Convert.ChangeType(tc >= TypeCode.Single && tc <= TypeCode.Decimal ? (object)Lua.lua_tonumber(L, index) : n, t);
        case LuaTypes.LUA_TSTRING:
          if (t == typeof(byte[])) return Lua.lua_tobytes(L, index);
          string s = Lua.lua_tostring(L, index);
          if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
          return s;
        case LuaTypes.LUA_TTABLE:
          return new LuaTable(Ref(L, index), env);
        case LuaTypes.LUA_TFUNCTION:
          LuaFunction f = new LuaFunction(Ref(L, index), env);
          return IsDelegate(t) ? MakeDelegate(t, f) : f;
        case LuaTypes.LUA_TUSERDATA:
          return FastGetCSObj(L, index);
        default:
          return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
      }
    }

    public void Get<T>(IntPtr L, int index, out T v)
    {
      v = (T)GetObject(L, index, typeof(T));
    }

    public T GetDelegate<T>(IntPtr L, int index)
    {
      return (T)GetObject(L, index, typeof(T));
    }

    public bool Assignable<T>(IntPtr L, int index)
    {
      return Assignable(L, index, typeof(T));
    }

    public bool Assignable(IntPtr L, int index, Type type)
    {
      return Assignable(L, index, type, false);
    }

    // Strict: integers only to integral types, other numbers only to floating types, no string to char.
    bool Assignable(IntPtr L, int index, Type type, bool strict)
    {
      if (type.IsByRef) type = type.GetElementType();
      if (type == typeof(object)) return true;
      Type t = Nullable.GetUnderlyingType(type) ?? type;
      switch (Lua.lua_type(L, index)) {
        case LuaTypes.LUA_TNIL:
        case LuaTypes.LUA_TNONE:
          return !type.IsValueType || t != type;
        case LuaTypes.LUA_TBOOLEAN:
          return t == typeof(bool);
        case LuaTypes.LUA_TNUMBER:
          TypeCode tc = Type.GetTypeCode(t);
          if (strict) return Lua.lua_isinteger(L, index) != 0 ? t.IsEnum || tc >= TypeCode.SByte && tc <= TypeCode.UInt64 : tc >= TypeCode.Single && tc <= TypeCode.Decimal;
          return t.IsEnum || (t.IsPrimitive && tc >= TypeCode.Char && tc <= TypeCode.Double) || t == typeof(decimal);
        case LuaTypes.LUA_TSTRING:
          return t == typeof(string) || t == typeof(byte[]) || t == typeof(char) && !strict;
        case LuaTypes.LUA_TTABLE:
          return t.IsAssignableFrom(typeof(LuaTable));
        case LuaTypes.LUA_TFUNCTION:
          return t.IsAssignableFrom(typeof(LuaFunction)) || IsDelegate(t);
        case LuaTypes.LUA_TUSERDATA:
          return t.IsInstanceOfType(FastGetCSObj(L, index));
        default:
          return false;
      }
    }

    static bool IsDelegate(Type t)
    {
      return typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate);
    }

    int Ref(IntPtr L, int index)
    {
      Lua.lua_pushvalue(L, index);
      return Lua.luaL_ref(L, REG);
    }

    // A delegate of any type whose body calls the Lua function and converts its first result back.
    static Delegate MakeDelegate(Type t, LuaFunction f)
    {
      Func<LuaFunction, Delegate> maker;
      lock (delegateMakers) {
        if (!delegateMakers.TryGetValue(t, out maker)) {
          MethodInfo invoke = t.GetMethod("Invoke");
          ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
          ParameterExpression fp = Expression.Parameter(typeof(LuaFunction), "f");
          Expression call = Expression.Call(fp, typeof(LuaFunction).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Instance),
            Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))),
            Expression.Constant(invoke.ReturnType, typeof(Type)));
          Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
          maker = Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(t, body, ps), fp).Compile();
          delegateMakers[t] = maker;
        }
      }
      return maker(f);
    }

    public void Push(IntPtr L, object o)
    {
      PushAny(L, o);
    }

    public void PushAny(IntPtr L, object o)
    {
      if (o == null) { Lua.lua_pushnil(L); return; }
      Type t = o.GetType();
      if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) {
        switch (Type.GetTypeCode(t)) {
          case TypeCode.Boolean: Lua.lua_pushboolean(L, (bool)o); return;
          // A decimal is pushed as a plain Lua float in this stub, so digits beyond double
          // precision are lost. xLua keeps a decimal as its own userdata value instead.
          case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: Lua.lua_pushnumber(L, Convert.ToDouble(o)); return;
          case TypeCode.UInt64: Lua.lua_pushinteger(L, (long)Convert.ToUInt64(o)); return;
          case TypeCode.Char: Lua.lua_pushinteger(L, (char)o); return;
          case TypeCode.Object: break;
          default: Lua.lua_pushinteger(L, Convert.ToInt64(o)); return;
        }
      }
      if (o is string s) { Lua.lua_pushstring(L, s); return; }
      if (o is byte[] b) { Lua.lua_pushbytes(L, b); return; }
      if (o is LuaBase lb) { Lua.lua_rawgeti(L, REG, lb.luaReference); return; }
      PushObject(L, o, t);
    }

    void PushObject(IntPtr L, object o, Type t)
    {
      int slot;
      bool byRef = !t.IsValueType;
      if (byRef && objectSlots.TryGetValue(o, out slot)) {
        Lua.lua_rawgeti(L, REG, cacheRef);
        if (Lua.lua_rawgeti(L, -1, slot) == LuaTypes.LUA_TUSERDATA) {
          Lua.lua_rotate(L, -2, -1);
          Lua.lua_pop(L, 1);
          return;
        }
        Lua.lua_pop(L, 2);
      }
      int meta = GetMeta(L, t);
      if (freeSlots.Count > 0) {
        slot = freeSlots.Pop();
        objects[slot] = o;
      } else {
        slot = objects.Count;
        objects.Add(o);
      }
      Marshal.WriteInt32(Lua.lua_newuserdatauv(L, (UIntPtr)4, 0), slot);
      Lua.lua_rawgeti(L, REG, meta);
      Lua.lua_setmetatable(L, -2);
      if (byRef) {
        objectSlots[o] = slot;
        Lua.lua_rawgeti(L, REG, cacheRef);
        Lua.lua_pushvalue(L, -2);
        Lua.lua_rawseti(L, -2, slot);
        Lua.lua_pop(L, 1);
      }
    }

    // ---- types ----

    int GetMeta(IntPtr L, Type t) { return GetBound(L, t, metas); }

    int GetClass(IntPtr L, Type t) { return GetBound(L, t, classes); }

    // The reference of t's metatable or class table, binding t on first use.
    int GetBound(IntPtr L, Type t, Dictionary<Type, int> refs)
    {
      int r;
      if (!refs.TryGetValue(t, out r)) {
        Bind(L, t);
        r = refs[t];
      }
      return r;
    }

    void Bind(IntPtr L, Type t)
    {
      Action<IntPtr> loader;
      if (delayWraps.TryGetValue(t, out loader)) {
        delayWraps.Remove(t);
        loader(L);
      } else {
        BindByReflection(L, t);
      }
    }

    static Type FindType(string name)
    {
      lock (typeCache) {
        Type t;
        if (typeCache.TryGetValue(name, out t)) return t;
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
          try { t = a.GetType(name, false); } catch (ArgumentException) { }
          if (t != null) break;
        }
        if (t != null) typeCache[name] = t;
        return t;
      }
    }

    static bool IsNamespace(string name)
    {
      lock (typeCache) {
        Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
        if (namespaces == null || namespaceAsmCount != asms.Length) {
          namespaces = new HashSet<string>();
          namespaceAsmCount = asms.Length;
          foreach (Assembly a in asms) {
            Type[] types;
            try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
            foreach (Type t in types) {
              for (string ns = t?.Namespace; !string.IsNullOrEmpty(ns) && namespaces.Add(ns);) {
                int dot = ns.LastIndexOf('.');
                ns = dot < 0 ? null : ns.Substring(0, dot);
              }
            }
          }
        }
        return namespaces.Contains(name);
      }
    }

    // CS.<name>: a class table, true for a namespace, or nil.
    int Resolve(IntPtr L)
    {
      string name = Lua.lua_tostring(L, 1);
      Type t = FindType(name);
      if (t != null) Lua.lua_rawgeti(L, REG, GetClass(L, t));
      else if (IsNamespace(name)) Lua.lua_pushboolean(L, true);
      else Lua.lua_pushnil(L);
      return 1;
    }

    // The require searcher over the loaders given to AddLoader.
    int Search(IntPtr L)
    {
      string name = Lua.lua_tostring(L, 1);
      foreach (LuaEnv.CustomLoader loader in env.loaders) {
        string path = name;
        byte[] code = loader(ref path);
        if (code == null) continue;
        if (Lua.luaL_loadbufferx(L, code, (UIntPtr)code.Length, "@" + path, null) != 0) {
          return Lua.luaL_error(L, "error loading module '" + name + "' from '" + path + "':\n\t" + Lua.lua_tostring(L, -1));
        }
        Lua.lua_pushstring(L, path);
        return 2;
      }
      Lua.lua_pushstring(L, "\n\tno custom loader for '" + name + "'");
      return 1;
    }

    // Registering: Utils.Begin*Register push four tables, Utils.RegisterFunc/RegisterObject fill them.
    internal void BeginRegister(IntPtr L, LuaDLL.lua_CSFunction creator)
    {
      Lua.lua_checkstack(L, 12);
      for (int i = 0; i < 4; i++) Lua.lua_newtable(L);
      if (creator != null) {
        Lua.lua_pushstring(L, "__call");
        PushFunc(L, creator);
        Lua.lua_rawset(L, -5);
      }
    }

    internal void EndObjectRegister(IntPtr L, Type t, bool withBase, LuaDLL.lua_CSFunction idx, LuaDLL.lua_CSFunction newIdx)
    {
      int meta = Lua.lua_absindex(L, -4);
      Lua.lua_pushboolean(L, true);
      Lua.lua_rawsetp(L, meta, Tag);
      SetField(L, meta, "__gc", gcRef);
      SetField(L, meta, "__tostring", tostringRef);
      if (!HasField(L, meta, "__eq")) SetField(L, meta, "__eq", eqRef);
      if (IsDelegate(t)) {
        Lua.lua_pushstring(L, "__call");
        Lua.lua_pushstring(L, "Invoke");
        Lua.lua_rawget(L, meta + 1);
        Lua.lua_rawset(L, meta);
      }
      int baseMeta = withBase && t.BaseType != null ? GetMeta(L, t.BaseType) : 0;
      Lua.lua_rawgeti(L, REG, finObjRef);
      for (int i = 0; i < 4; i++) Lua.lua_pushvalue(L, meta + i);
      if (baseMeta != 0) Lua.lua_rawgeti(L, REG, baseMeta); else Lua.lua_pushnil(L);
      Lua.lua_pushstring(L, t.FullName ?? t.Name);
      if (idx != null) PushFunc(L, idx); else Lua.lua_pushnil(L);
      if (newIdx != null) PushFunc(L, newIdx); else Lua.lua_pushnil(L);
      Lua.lua_pcall(L, 8, 0, 0);
      Lua.lua_settop(L, meta);
      metas[t] = Lua.luaL_ref(L, REG);
    }

    internal void EndClassRegister(IntPtr L, Type t)
    {
      int cls = Lua.lua_absindex(L, -4);
      Lua.lua_rawgeti(L, REG, finClsRef);
      for (int i = 0; i < 4; i++) Lua.lua_pushvalue(L, cls + i);
      Lua.lua_pushstring(L, t.FullName ?? t.Name);
      Lua.lua_pcall(L, 5, 0, 0);
      Lua.lua_settop(L, cls);
      classes[t] = Lua.luaL_ref(L, REG);
    }

    static bool HasField(IntPtr L, int table, string name)
    {
      Lua.lua_pushstring(L, name);
      bool has = Lua.lua_rawget(L, table) != LuaTypes.LUA_TNIL;
      Lua.lua_pop(L, 1);
      return has;
    }

    static void SetField(IntPtr L, int table, string name, int reference)
    {
      Lua.lua_pushstring(L, name);
      Lua.lua_rawgeti(L, REG, reference);
      Lua.lua_rawset(L, table);
    }

    internal void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction f)
    {
      idx = Lua.lua_absindex(L, idx);
      Lua.lua_pushstring(L, name);
      PushFunc(L, f);
      Lua.lua_rawset(L, idx);
    }

    internal void RegisterObject(IntPtr L, int idx, string name, object o)
    {
      idx = Lua.lua_absindex(L, idx);
      Lua.lua_pushstring(L, name);
      PushAny(L, o);
      Lua.lua_rawset(L, idx);
    }

    // ---- reflection binding of a type without a wrapper: its public members ----

    static readonly Dictionary<string, string> operators = new Dictionary<string, string> {
      { "op_Addition", "__add" }, { "op_Subtraction", "__sub" }, { "op_Multiply", "__mul" },
      { "op_Division", "__div" }, { "op_Equality", "__eq" },
    };

    static bool Bindable(MethodBase m)
    {
      if (m.IsGenericMethodDefinition || m.ContainsGenericParameters) return false;
      if (m is MethodInfo mi && (mi.ReturnType.IsPointer || mi.ReturnType.IsByRefLike)) return false;
      return m.GetParameters().All(p => !p.ParameterType.IsPointer && !(p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType).IsByRefLike);
    }

    /// <summary>
    /// Public events get no binding here, unlike xLua, where reflection exposes an event as a
    /// member called with '+' or '-' and a delegate. Indexed properties are skipped as well.
    /// </summary>
    void BindByReflection(IntPtr L, Type t)
    {
      const BindingFlags inst = BindingFlags.Public | BindingFlags.Instance;
      const BindingFlags stat = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
      string name = t.FullName ?? t.Name;
      BeginRegister(L, null);
      foreach (var g in t.GetMethods(inst).Where(m => !m.IsSpecialName && Bindable(m)).GroupBy(m => m.Name)) {
        RegisterFunc(L, Utils.METHOD_IDX, g.Key, Caller(g, 2, name + "." + g.Key));
      }
      // Only these five operators get metamethods in this stub. The stub builds `operators` from
      // addition, subtraction, multiplication, division and equality. xLua's reflection binding
      // also maps others, such as op_UnaryNegation, op_LessThan, op_LessThanOrEqual and
      // op_Modulus, so a Lua expression using them on an unwrapped type fails here.
      foreach (var g in t.GetMethods(stat).Where(m => operators.ContainsKey(m.Name) && Bindable(m)).GroupBy(m => m.Name)) {
        RegisterFunc(L, -4, operators[g.Key], Caller(g, 1, name + "." + g.Key));
      }
      foreach (PropertyInfo p in t.GetProperties(inst)) {
        if (p.GetIndexParameters().Length > 0 || p.PropertyType.IsByRefLike) continue;
        if (p.GetGetMethod() != null) RegisterFunc(L, Utils.GETTER_IDX, p.Name, Getter(p.GetValue, true));
        if (p.GetSetMethod() != null) RegisterFunc(L, Utils.SETTER_IDX, p.Name, Setter(p.SetValue, p.PropertyType, true, name + "." + p.Name));
      }
      foreach (FieldInfo f in t.GetFields(inst)) {
        RegisterFunc(L, Utils.GETTER_IDX, f.Name, Getter(f.GetValue, true));
        if (!f.IsInitOnly) RegisterFunc(L, Utils.SETTER_IDX, f.Name, Setter(f.SetValue, f.FieldType, true, name + "." + f.Name));
      }
      LuaDLL.lua_CSFunction idx = null, newIdx = null;
      if (typeof(IList).IsAssignableFrom(t)) {
        Type et = t.IsArray ? t.GetElementType() : t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0] ?? typeof(object);
        idx = l => { PushAny(l, ((IList)FastGetCSObj(l, 1))[Lua.xlua_tointeger(l, 2)]); return 1; };
        newIdx = l => { ((IList)FastGetCSObj(l, 1))[Lua.xlua_tointeger(l, 2)] = GetObject(l, 3, et); return 0; };
      }
      EndObjectRegister(L, t, false, idx, newIdx);

      ConstructorInfo[] ctors = t.GetConstructors();
      LuaDLL.lua_CSFunction creator = null;
      if (ctors.Length > 0 && !t.IsAbstract) creator = Caller(ctors, 2, name + " constructor");
      if (t.IsValueType) {
        LuaDLL.lua_CSFunction withArgs = creator;
        creator = l => {
          if (Lua.lua_gettop(l) > 1 && withArgs != null) return withArgs(l);
          PushAny(l, Activator.CreateInstance(t));
          return 1;
        };
      }
      BeginRegister(L, creator);
      foreach (var g in t.GetMethods(stat).Where(m => !m.IsSpecialName && Bindable(m)).GroupBy(m => m.Name)) {
        RegisterFunc(L, Utils.CLS_IDX, g.Key, Caller(g, 1, name + "." + g.Key));
      }
      foreach (PropertyInfo p in t.GetProperties(stat)) {
        if (p.GetIndexParameters().Length > 0 || p.PropertyType.IsByRefLike) continue;
        if (p.GetGetMethod() != null) RegisterFunc(L, Utils.CLS_GETTER_IDX, p.Name, Getter(p.GetValue, false));
        if (p.GetSetMethod() != null) RegisterFunc(L, Utils.CLS_SETTER_IDX, p.Name, Setter(p.SetValue, p.PropertyType, false, name + "." + p.Name));
      }
      foreach (FieldInfo f in t.GetFields(stat)) {
        if (t.IsEnum) {
          RegisterObject(L, Utils.CLS_IDX, f.Name, f.GetValue(null));
          continue;
        }
        RegisterFunc(L, Utils.CLS_GETTER_IDX, f.Name, Getter(f.GetValue, false));
        if (!f.IsInitOnly && !f.IsLiteral) RegisterFunc(L, Utils.CLS_SETTER_IDX, f.Name, Setter(f.SetValue, f.FieldType, false, name + "." + f.Name));
      }
      RegisterObject(L, Utils.CLS_IDX, "UnderlyingSystemType", t);
      EndClassRegister(L, t);
    }

    LuaDLL.lua_CSFunction Getter(Func<object, object> get, bool instance)
    {
      return L => {
        PushAny(L, get(instance ? FastGetCSObj(L, 1) : null));
        return 1;
      };
    }

    LuaDLL.lua_CSFunction Setter(Action<object, object> set, Type type, bool instance, string name)
    {
      int index = instance ? 2 : 1;
      return L => {
        if (!Assignable(L, index, type)) return Lua.luaL_error(L, "invalid value for " + name);
        set(instance ? FastGetCSObj(L, 1) : null, GetObject(L, index, type));
        return 0;
      };
    }

    // Picks the first overload whose parameters take the Lua arguments from index start on.
    LuaDLL.lua_CSFunction Caller(IEnumerable<MethodBase> methods, int start, string name)
    {
      MethodBase[] ms = methods.OrderBy(m => m.GetParameters().Length)
        .ThenBy(m => m.GetParameters().Sum(p => Rank(p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType))).ToArray();
      ParameterInfo[][] ps = ms.Select(m => m.GetParameters()).ToArray();
      return L => {
        int top = Lua.lua_gettop(L);
        for (int pass = 0; pass < 2; pass++) {
          for (int i = 0; i < ms.Length; i++) {
            if (Match(L, ps[i], start, top, pass == 0)) return Invoke(L, ms[i], ps[i], start, top);
          }
        }
        return Lua.luaL_error(L, "invalid arguments to " + name);
      };
    }

    // Among overloads of one length: int, double, string, bool and classes first, object last.
    static int Rank(Type t)
    {
      if (t == typeof(object)) return 5;
      if (t == typeof(char)) return 4;
      if (t == typeof(long) || t == typeof(float)) return 1;
      return t.IsPrimitive && t != typeof(int) && t != typeof(double) && t != typeof(bool) ? 3 : 0;
    }

    static bool IsParams(ParameterInfo[] ps, int i)
    {
      return i == ps.Length - 1 && ps[i].ParameterType.IsArray && ps[i].IsDefined(typeof(ParamArrayAttribute), false);
    }

    bool Match(IntPtr L, ParameterInfo[] ps, int start, int top, bool strict)
    {
      int j = start;
      for (int i = 0; i < ps.Length; i++) {
        if (ps[i].IsOut && ps[i].ParameterType.IsByRef) continue;
        if (IsParams(ps, i)) {
          Type et = ps[i].ParameterType.GetElementType();
          for (; j <= top; j++) if (!Assignable(L, j, et, strict)) return false;
          return true;
        }
        if (j > top) {
          if (ps[i].IsOptional) continue;
          return false;
        }
        if (!Assignable(L, j++, ps[i].ParameterType, strict)) return false;
      }
      return j > top;
    }

    int Invoke(IntPtr L, MethodBase m, ParameterInfo[] ps, int start, int top)
    {
      object[] args = new object[ps.Length];
      int j = start;
      for (int i = 0; i < ps.Length; i++) {
        Type pt = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
        if (ps[i].IsOut && ps[i].ParameterType.IsByRef) {
          args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
        } else if (IsParams(ps, i)) {
          Array a = Array.CreateInstance(pt.GetElementType(), Math.Max(0, top - j + 1));
          for (int k = 0; k < a.Length; k++) a.SetValue(GetObject(L, j++, pt.GetElementType()), k);
          args[i] = a;
        } else if (j > top) {
          args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : Type.Missing;
        } else {
          args[i] = GetObject(L, j++, pt);
        }
      }
      object ret;
      if (m is ConstructorInfo c) {
        ret = c.Invoke(args);
      } else {
        object self = null;
        if (!m.IsStatic) {
          self = FastGetCSObj(L, 1);
          if (!m.DeclaringType.IsInstanceOfType(self)) return Lua.luaL_error(L, "invalid object for " + m.DeclaringType + "." + m.Name);
        }
        ret = m.Invoke(self, args);
      }
      Lua.lua_checkstack(L, ps.Length + 2);
      int n = 0;
      if (!(m is MethodInfo mi) || mi.ReturnType != typeof(void)) {
        PushAny(L, ret);
        n++;
      }
      for (int i = 0; i < ps.Length; i++) {
        if (ps[i].ParameterType.IsByRef) {
          PushAny(L, args[i]);
          n++;
        }
      }
      return n;
    }
  }

  public static class Utils
  {
    // Stack slots of the four tables that BeginObjectRegister / BeginClassRegister push.
    public const int METHOD_IDX = -3, GETTER_IDX = -2, SETTER_IDX = -1;
    public const int CLS_IDX = -4, CLS_GETTER_IDX = -2, CLS_SETTER_IDX = -1;

    public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
      int getter_count, int setter_count, int type_id = -1)
    {
      // The four counts and type_id are ignored in this stub. It always makes four fresh tables
      // sized by Lua's defaults. In xLua, the counts only presize those tables.
      translator.BeginRegister(L, null);
    }

    public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaDLL.lua_CSFunction csIndexer,
      LuaDLL.lua_CSFunction csNewIndexer, Type base_type, LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
    {
      // csIndexer, csNewIndexer and base_type are ignored in this stub. The base comes from
      // type.BaseType, and only the array indexers reach the __index and __newindex closures. xLua
      // passes the C# indexers and the given base_type into those closures.
      translator.EndObjectRegister(L, type, true, arrayIndexer, arrayNewIndexer);
    }

    public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int class_field_count,
      int static_getter_count, int static_setter_count)
    {
      // The type and the three counts are ignored in this stub. The translator is looked up from L
      // rather than passed in.
      ObjectTranslatorPool.Instance.Find(L).BeginRegister(L, creator);
    }

    public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
    {
      // In xLua, the finished class table is stored under the type's full name in the CS tree.
      // This stub only caches its registry reference, and CS finds it lazily through Resolve.
      translator.EndClassRegister(L, type);
    }

    public static void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction func)
    {
      ObjectTranslatorPool.Instance.Find(L).RegisterFunc(L, idx, name, func);
    }

    public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
    {
      translator.RegisterObject(L, idx, name, obj);
    }
  }
}

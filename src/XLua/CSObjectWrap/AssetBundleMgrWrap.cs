/*
 * Exposes the static side of AssetBundleMgr to Lua scripts running under xLua. __Register fills
 * the class table for one Lua state: it binds each Lua-visible name to one of the static callbacks
 * below and adds a getter and setter for CurrentModule and DefaultModule, while the instance side
 * stays empty. Every callback follows the same path. It finds the ObjectTranslator for the state
 * when it must marshal C# objects, reads arguments from the Lua stack by position, calls the
 * matching AssetBundleMgr static, pushes any result and returns how many values it pushed. Any C#
 * exception is caught and raised into Lua as an error carrying the exception text.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no state of its own; everything the callbacks read or change lives in AssetBundleMgr
    /// statics, so these methods only move values between the Lua stack and C#.
    /// </summary>
    public class AssetBundleMgrWrap 
    {
        /// <summary>
        /// Must run for a Lua state before scripts in that state can reach AssetBundleMgr; L
        /// selects both the state whose class table is filled and, through the pool, the translator
        /// used for object values.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
		    // The translator is looked up per state, so each Lua state registers against its own
		    // translator rather than a shared one.
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The instance side is opened and closed with all counts zero and null tables, so an
			// AssetBundleMgr object pushed into Lua carries no methods, getters or setters of its
			// own.
			Utils.BeginObjectRegister(typeof(AssetBundleMgr), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(AssetBundleMgr), L, translator, null, null, null, null, null);

		    // Opens the static class table with __CreateInstance as the constructor callback; the
		    // last two integers equal the number of static getters and setters registered below,
		    // two of each.
		    Utils.BeginClassRegister(typeof(AssetBundleMgr), L, __CreateInstance, 26, 2, 2);
			// These go into the class function slot, so Lua calls them with dot syntax and no self
			// value, which is why every callback below reads its first parameter from stack index
			// 1.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetPlatformName", _m_GetPlatformName_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetTypeName", _m_GetTypeName_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "DirectlyAddModule", _m_DirectlyAddModule_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "TryAddModule", _m_TryAddModule_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "RemoveModule", _m_RemoveModule_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "HasModule", _m_HasModule_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "SaveOwnedModulesFile", _m_SaveOwnedModulesFile_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "SaveOwnedModules", _m_SaveOwnedModules_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadOwnedModules", _m_LoadOwnedModules_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "RemoveModuleFiles", _m_RemoveModuleFiles_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadModuleDependencyInfo", _m_LoadModuleDependencyInfo_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadModuleDependencyInfoByText", _m_LoadModuleDependencyInfoByText_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "AddModuleDependency", _m_AddModuleDependency_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "RefreshModuleDependency", _m_RefreshModuleDependency_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "RemoveDownLoadModule", _m_RemoveDownLoadModule_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "RemoveModuleDependency", _m_RemoveModuleDependency_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Prepare", _m_Prepare_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Init", _m_Init_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "InitDependenceInfo", _m_InitDependenceInfo_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetAsset", _m_GetAsset_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetLuaAsset", _m_GetLuaAsset_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "UnLoadLuaAsset", _m_UnLoadLuaAsset_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "UnLoadAssetBundle", _m_UnLoadAssetBundle_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadAssetBundle", _m_LoadAssetBundle_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadAsset", _m_LoadAsset_xlua_st_);
			// Gives Lua access to the System.Type object for AssetBundleMgr through the class
			// table, alongside the functions.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(AssetBundleMgr));
			
			
			// Reads of these two names from Lua go through the getter slot and push the static
			// string's current value.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "CurrentModule", _g_get_CurrentModule);
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "DefaultModule", _g_get_DefaultModule);
			
			// Assignments from Lua to these names go through the setter slot; each setter takes
			// the new value from stack index 1.
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "CurrentModule", _s_set_CurrentModule);
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "DefaultModule", _s_set_DefaultModule);
            
			// All class registrations sit between BeginClassRegister and this call; a new static
			// member would be registered in the same span.
			Utils.EndClassRegister(typeof(AssetBundleMgr), L, translator);
        }
        
        
        /// <summary>
        /// The attribute lets native Lua call this static method through a function pointer, which
        /// Unity's ahead-of-time builds need for every lua_CSFunction callback in this class.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            try {
                // Only a call with exactly one value on the stack builds an instance; with zero,
                // two or more values the block is skipped and control falls to the
                // invalid-arguments error below.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    AssetBundleMgr gen_ret = new AssetBundleMgr();
                    // The translator pushes the new object as a Lua value; returning 1 tells Lua
                    // one result is on the stack.
                    translator.Push(L, gen_ret);
                    
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // luaL_error raises a Lua error and does not return normally, so the return only
                // satisfies the C# signature; concatenating the exception uses its ToString, so
                // the message includes type, message and stack trace.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument-count test above failed, since a successful
            // construction has already returned.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to AssetBundleMgr constructor!");
            
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetPlatformName_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    
                    // Takes no parameters and never inspects the stack, so any values Lua passes
                    // are ignored.
                    string gen_ret = AssetBundleMgr.GetPlatformName(  );
                    // The string result is pushed as one Lua string and the 1 below reports that
                    // single result.
                    XLua.LuaDLL.Lua.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetTypeName_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    
                    // Same shape as GetPlatformName: no stack reads, one string result.
                    string gen_ret = AssetBundleMgr.GetTypeName(  );
                    XLua.LuaDLL.Lua.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_DirectlyAddModule_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    // No count or type check is made: lua_tostring converts a number to its string
                    // form, so DirectlyAddModule(12) reaches C# as the string "12".
                    string _moduleName = LuaAPI.lua_tostring(L, 1);
                    
                    bool gen_ret = AssetBundleMgr.DirectlyAddModule( _moduleName );
                    // The C# bool becomes a Lua boolean, so Lua sees true or false rather than 1
                    // or 0.
                    XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_TryAddModule_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    // Reads the name with the same unchecked conversion as DirectlyAddModule; only
                    // the C# method called differs.
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                    bool gen_ret = AssetBundleMgr.TryAddModule( _name );
                    XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_RemoveModule_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                    // The boolean from RemoveModule is passed straight back to Lua; this wrapper
                    // takes no action of its own on it.
                    bool gen_ret = AssetBundleMgr.RemoveModule( _name );
                    XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_HasModule_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    // One string in, one boolean out, with the same marshalling as the other
                    // module calls.
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                    bool gen_ret = AssetBundleMgr.HasModule( _name );
                    XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_SaveOwnedModulesFile_xlua_st_(System.IntPtr L)
        {
		    // Needed here because the second argument is a C# collection that only the translator
		    // can unwrap from its Lua value.
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
            
            
            
                {
                    string _localPath = LuaAPI.lua_tostring(L, 1);
                    // The value at index 2 must map to a HashSet<string>; if the translator yields
                    // an object of another type, the cast throws InvalidCastException and the
                    // catch below turns it into a Lua error.
                    System.Collections.Generic.HashSet<string> _modules = (System.Collections.Generic.HashSet<string>)translator.GetObject(L, 2, typeof(System.Collections.Generic.HashSet<string>));
                    
                    AssetBundleMgr.SaveOwnedModulesFile( _localPath, _modules );
                    
                    
                    
                    // Returns 0 because the C# method is void, so the Lua call yields no values.
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_SaveOwnedModules_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // Takes nothing from Lua and returns nothing, so whatever it saves comes from
                    // AssetBundleMgr's own static state.
                    AssetBundleMgr.SaveOwnedModules(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadOwnedModules_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // Like SaveOwnedModules, no data crosses the Lua boundary; any effect lands in
                    // AssetBundleMgr state.
                    AssetBundleMgr.LoadOwnedModules(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_RemoveModuleFiles_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    // The module name is read from index 1 without a type check and the call
                    // returns no values to Lua.
                    string _moduleName = LuaAPI.lua_tostring(L, 1);
                    
                    AssetBundleMgr.RemoveModuleFiles( _moduleName );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadModuleDependencyInfo_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // Takes no arguments; LoadModuleDependencyInfoByText below is the variant that
                    // receives its input from Lua.
                    AssetBundleMgr.LoadModuleDependencyInfo(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadModuleDependencyInfoByText_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    // The whole input arrives as one Lua value read from index 1; a number would
                    // also be accepted and turned into its string form.
                    string _text = LuaAPI.lua_tostring(L, 1);
                    
                    AssetBundleMgr.LoadModuleDependencyInfoByText( _text );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_AddModuleDependency_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    string _moduleName = LuaAPI.lua_tostring(L, 1);
                    
                    // Single string argument, no result; the same unchecked read as the other
                    // module-name calls.
                    AssetBundleMgr.AddModuleDependency( _moduleName );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_RefreshModuleDependency_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // No arguments are read and nothing is pushed.
                    AssetBundleMgr.RefreshModuleDependency(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_RemoveDownLoadModule_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    string _moduleName = LuaAPI.lua_tostring(L, 1);
                    
                    // Reads a module name from index 1 and returns no values.
                    AssetBundleMgr.RemoveDownLoadModule( _moduleName );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_RemoveModuleDependency_xlua_st_(System.IntPtr L)
        {
            try {
            
            
            
                {
                    string _moduleName = LuaAPI.lua_tostring(L, 1);
                    
                    // Reads a module name from index 1; the call yields nothing to Lua.
                    AssetBundleMgr.RemoveModuleDependency( _moduleName );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_Prepare_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // No arguments and no results; any state this call sets up stays on the C#
                    // side.
                    AssetBundleMgr.Prepare(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_Init_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // No arguments and no results, like Prepare.
                    AssetBundleMgr.Init(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_InitDependenceInfo_xlua_st_(System.IntPtr L)
        {
            try {
            
                {
                    
                    // No arguments and no results, like Init.
                    AssetBundleMgr.InitDependenceInfo(  );
                    
                    
                    
                    return 0;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetAsset_xlua_st_(System.IntPtr L)
        {
		    // Needed to push the returned UnityEngine.Object, which is a C# object rather than a
		    // plain Lua value.
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                
            
            
            
                // Overloads are chosen by exact argument count, and each argument must be a string
                // or nil; a number fails the LUA_TSTRING test even though lua_tostring could
                // convert it.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 3 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING) && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING) && (XLua.LuaDLL.Lua.lua_isnil(L, 3) || XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
                {
                    string _paramName = LuaAPI.lua_tostring(L, 1);
                    string _assetName = LuaAPI.lua_tostring(L, 2);
                    string _moduleName = LuaAPI.lua_tostring(L, 3);
                    
                        // Worked case: GetAsset("ui", "btn") has two values, fails this
                        // three-value branch, matches the next one and calls the two-parameter
                        // overload, while GetAsset("ui", 5) matches no branch and ends at the
                        // invalid-arguments error.
                        UnityEngine.Object gen_ret = AssetBundleMgr.GetAsset( _paramName, _assetName, _moduleName );
                        // The translator pushes the returned object so Lua can use it; the return
                        // of 1 reports that one value.
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 2 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING) && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                {
                    string _paramName = LuaAPI.lua_tostring(L, 1);
                    string _assetName = LuaAPI.lua_tostring(L, 2);
                    
                        // The module name is left out here, so the two-parameter overload decides
                        // which module applies.
                        UnityEngine.Object gen_ret = AssetBundleMgr.GetAsset( _paramName, _assetName );
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    string _paramName = LuaAPI.lua_tostring(L, 1);
                    
                        // Only the parameter name is passed; asset and module are left to the
                        // one-parameter overload.
                        UnityEngine.Object gen_ret = AssetBundleMgr.GetAsset( _paramName );
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched: zero or more than three arguments, or any argument
            // that is neither a string nor nil.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to AssetBundleMgr.GetAsset!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetLuaAsset_xlua_st_(System.IntPtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
            
            
            
                {
                    // Unlike GetAsset there is a single overload, so no count or type check is
                    // made and only index 1 is read; extra arguments are ignored.
                    string _paramName = LuaAPI.lua_tostring(L, 1);
                    
                        UnityEngine.Object gen_ret = AssetBundleMgr.GetLuaAsset( _paramName );
                        // The result is pushed through the translator like GetAsset's result.
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_UnLoadLuaAsset_xlua_st_(System.IntPtr L)
        {
            try {
                
            
            
            
                // Two overloads, chosen by count; UnLoadLuaAsset("a", nil) passes two values
                // because an explicit nil still counts on the stack, so it calls the two-parameter
                // overload.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 2 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING) && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    string _moduleName = LuaAPI.lua_tostring(L, 2);
                    
                    AssetBundleMgr.UnLoadLuaAsset( _name, _moduleName );
                    
                    
                    
                    return 0;
                }
                // A single string or nil selects the overload without a module name.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                    AssetBundleMgr.UnLoadLuaAsset( _name );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached for zero or more than two arguments, or a value that is neither string nor
            // nil.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to AssetBundleMgr.UnLoadLuaAsset!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_UnLoadAssetBundle_xlua_st_(System.IntPtr L)
        {
            try {
                
            
            
            
                // Overload choice follows the same count and type rules as UnLoadLuaAsset above.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 2 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING) && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    string _moduleName = LuaAPI.lua_tostring(L, 2);
                    
                    AssetBundleMgr.UnLoadAssetBundle( _name, _moduleName );
                    
                    
                    
                    return 0;
                }
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1 && (XLua.LuaDLL.Lua.lua_isnil(L, 1) || XLua.LuaDLL.Lua.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                    AssetBundleMgr.UnLoadAssetBundle( _name );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the count is not one or two, or an argument fails the string-or-nil
            // test.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to AssetBundleMgr.UnLoadAssetBundle!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadAssetBundle_xlua_st_(System.IntPtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
            
            
            
                {
                    string _name = LuaAPI.lua_tostring(L, 1);
                    
                        // The returned AssetBundle is pushed as a C# object, which Lua can later
                        // pass back into LoadAsset as its first argument.
                        UnityEngine.AssetBundle gen_ret = AssetBundleMgr.LoadAssetBundle( _name );
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadAsset_xlua_st_(System.IntPtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
            
            
            
                {
                    // Index 1 must map to an AssetBundle, such as one returned by LoadAssetBundle;
                    // another object type makes the cast throw, and the catch reports it as a Lua
                    // error.
                    UnityEngine.AssetBundle _ab = (UnityEngine.AssetBundle)translator.GetObject(L, 1, typeof(UnityEngine.AssetBundle));
                    // The asset name is the second argument, read without a type check.
                    string _name = LuaAPI.lua_tostring(L, 2);
                    
                        UnityEngine.Object gen_ret = AssetBundleMgr.LoadAsset( _ab, _name );
                        // The loaded object is pushed through the translator and one result is
                        // reported.
                        translator.Push(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_CurrentModule(System.IntPtr L)
        {
            try {
            
			    // Reads no arguments; the return of 1 below sits outside the try, so it is reached
			    // only when the push succeeded.
			    XLua.LuaDLL.Lua.lua_pushstring(L, AssetBundleMgr.CurrentModule);
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_DefaultModule(System.IntPtr L)
        {
            try {
            
			    // Same as the CurrentModule getter but for DefaultModule.
			    XLua.LuaDLL.Lua.lua_pushstring(L, AssetBundleMgr.DefaultModule);
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_CurrentModule(System.IntPtr L)
        {
            try {
				// The new value is taken from stack index 1 without a type check, so assigning a
				// number stores its string form.
				AssetBundleMgr.CurrentModule = LuaAPI.lua_tostring(L, 1);
				
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_DefaultModule(System.IntPtr L)
        {
            try {
				// Same rule as the CurrentModule setter; returns 0 because an assignment yields no
				// values.
				AssetBundleMgr.DefaultModule = LuaAPI.lua_tostring(L, 1);
				
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
	}
	
}

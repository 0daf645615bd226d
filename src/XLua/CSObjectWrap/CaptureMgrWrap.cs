/*
 * Exposes the static CaptureMgr API to Lua through xLua. __Register adds no instance members to
 * the object metatable, then fills the class table with a constructor callback, two static
 * functions and the UnderlyingSystemType entry. Each callback reads its arguments from the Lua
 * stack by position, calls into CaptureMgr, and pushes any result back. A C# exception becomes a
 * Lua error that carries the exception text.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;
    using LuaAPI = XLua.LuaDLL.Lua;

    public class CaptureMgrWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // All four zero counts match the empty object registration, since the wrapper exposes
            // no instance methods, getters or setters.
            Utils.BeginObjectRegister(typeof(CaptureMgr), L, translator, 0, 0, 0, 0);
            
			
			
			
			
			Utils.EndObjectRegister(typeof(CaptureMgr), L, translator, null, null,
			    null, null, null);

		    // The 3 matches the three entries stored in the class table below: the two static
		    // functions and UnderlyingSystemType.
		    Utils.BeginClassRegister(typeof(CaptureMgr), L, __CreateInstance, 3, 0, 0);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "CaptureByUnity", _m_CaptureByUnity_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "SaveTextureToPNG", _m_SaveTextureToPNG_xlua_st_);
			
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(CaptureMgr));
			
			Utils.EndClassRegister(typeof(CaptureMgr), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // A stack of exactly one value is the only shape accepted. Any other count falls
                // through to the invalid-arguments error below.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    
                    CaptureMgr gen_ret = new CaptureMgr();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                // luaL_error raises a Lua error, so this return happens only by the convention of
                // the C function signature.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to CaptureMgr constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CaptureByUnity_xlua_st_(IntPtr L)
        {
            try {
            
                // The method is static, so there is no self and the path is the first stack slot.
                string _savePath = LuaAPI.lua_tostring(L, 1);
                
                CaptureMgr.CaptureByUnity( _savePath );
                
                
                
                // Zero results are pushed because CaptureByUnity returns nothing to Lua.
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SaveTextureToPNG_xlua_st_(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
            
                // Slot 1 is converted through the translator to a UnityEngine.Texture, and slot 2
                // gives the path string.
                UnityEngine.Texture _tex = (UnityEngine.Texture)translator.GetObject(L, 1, typeof(UnityEngine.Texture));
                string _fullPath = LuaAPI.lua_tostring(L, 2);
                
                var gen_ret = CaptureMgr.SaveTextureToPNG( _tex, _fullPath );
                // The boolean from SaveTextureToPNG becomes the single Lua return value, which is
                // why the method returns 1.
                LuaAPI.lua_pushboolean(L, gen_ret);
                
                
                
                return 1;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}

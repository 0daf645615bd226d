/*
 * Exposes CaptureTexture to Lua through xLua. The object metatable gets one instance method, and
 * the class table gets a constructor, UnderlyingSystemType and two static read-only getters.
 * Instance calls take self from stack slot 1 and the remaining arguments by fixed position. Static
 * getters push the current value on each access. Exceptions from the wrapped code are rethrown
 * into Lua as errors.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;
    using LuaAPI = XLua.LuaDLL.Lua;

    public class CaptureTextureWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The single method count matches the one METHOD_IDX registration,
            // TextureTwoTransToOne.
            Utils.BeginObjectRegister(typeof(CaptureTexture), L, translator, 0, 1, 0, 0);
            
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "TextureTwoTransToOne", _m_TextureTwoTransToOne);
			
			
			
			
			Utils.EndObjectRegister(typeof(CaptureTexture), L, translator, null, null,
			    null, null, null);

		    // The 1 and 2 match the class entries below: one class-table object and the two
		    // CLS_GETTER_IDX getters, Instance and IsRun.
		    Utils.BeginClassRegister(typeof(CaptureTexture), L, __CreateInstance, 1, 2, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(CaptureTexture));
			
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Instance", _g_get_Instance);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "IsRun", _g_get_IsRun);
			
			Utils.EndClassRegister(typeof(CaptureTexture), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // As in the other constructor wrappers, only a one-value stack creates an
                // instance. Anything else reaches the invalid-arguments error.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    
                    CaptureTexture gen_ret = new CaptureTexture();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to CaptureTexture constructor!");
            
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_TextureTwoTransToOne(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // Self is fetched before the try block, so a failure in this step is not turned into a
            // Lua error by the catch below.
            CaptureTexture gen_to_be_invoked = (CaptureTexture)translator.FastGetCSObj(L, 1);
            try {
                // Each Rect is filled through translator.Get into an out variable. Stack slots 2
                // to 8 map in order to the seven parameters of TextureTwoTransToOne.
                UnityEngine.Rect _oriRect;translator.Get(L, 2, out _oriRect);
                string _captureName = LuaAPI.lua_tostring(L, 3);
                string _saveFormat = LuaAPI.lua_tostring(L, 4);
                string _saveFolderName = LuaAPI.lua_tostring(L, 5);
                UnityEngine.Texture2D _overlay = (UnityEngine.Texture2D)translator.GetObject(L, 6, typeof(UnityEngine.Texture2D));
                UnityEngine.Rect _overlayRect;translator.Get(L, 7, out _overlayRect);
                // Slot 8 supplies the overlay text, and slot 6 the overlay Texture2D drawn in
                // overlayRect.
                string _textOverlay = LuaAPI.lua_tostring(L, 8);
                
                // The call returns nothing, so no results are pushed and 0 is returned.
                gen_to_be_invoked.TextureTwoTransToOne( _oriRect, _captureName, _saveFormat, _saveFolderName, _overlay, _overlayRect, _textOverlay );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Instance(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // The static Instance is read and pushed fresh on each Lua access of the Instance
                // field.
                translator.Push(L, CaptureTexture.Instance);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_IsRun(IntPtr L)
        {
            try {
                // IsRun is pushed as a plain Lua boolean, with no translator needed.
                LuaAPI.lua_pushboolean(L, CaptureTexture.IsRun);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
    }
}

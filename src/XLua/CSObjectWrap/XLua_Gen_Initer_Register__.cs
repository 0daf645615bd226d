/*
 * Registers one Lua environment initializer that pairs six types with their generated wrapper
 * registration methods.
 */
using System;
using System.Collections.Generic;
using XLua;

namespace XLua.CSObjectWrap
{    
    public class XLua_Gen_Initer_Register__
    {	
        /// <summary>
        /// Runs at most once, on first use of this class, so the initializer is added only after
        /// something touches the class.
        /// </summary>
        static XLua_Gen_Initer_Register__()
        {
		    LuaEnv.AddIniter((luaenv, translator) => 
		    {
		            // Each call hands the translator a type and its wrap's __Register method.
		            translator.DelayWrapLoader(typeof(AssetBundleMgr), AssetBundleMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.Armature), DragonBonesArmatureWrap.__Register);
		            translator.DelayWrapLoader(typeof(NetFrameWork.NetSystem), NetFrameWorkNetSystemWrap.__Register);
		            translator.DelayWrapLoader(typeof(PointerButton), PointerButtonWrap.__Register);
		            translator.DelayWrapLoader(typeof(CaptureMgr), CaptureMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(CaptureTexture), CaptureTextureWrap.__Register);
        }
		);
        }
    }
    
}

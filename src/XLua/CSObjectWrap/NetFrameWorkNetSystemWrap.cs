/*
 * Exposes the C# NetSystem networking class to Lua through xLua. __Register fills two tables: an
 * object metatable holding nine instance methods, and a class table holding a constructor, two
 * packet-size constants, the reflected type and a static Instance property with a getter and a
 * setter. Every wrapper looks up the ObjectTranslator bound to the calling Lua state, reads its
 * arguments from fixed stack slots, calls the matching NetSystem member and returns how many
 * values it left on the Lua stack. Any C# exception is turned into a Lua error carrying the
 * exception text. __Register must run for a Lua state before scripts there touch NetSystem.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using NetFrameWork;
using UnityEngine;
using System.Net.Security;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no state; all members are static callbacks keyed by the Lua state pointer.
    /// </summary>
    public class NetFrameWorkNetSystemWrap
    {
        public NetFrameWorkNetSystemWrap()
        {
        }
		
        public static void __Register(System.IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The counts passed here size the method table, and the 9 matches the nine
			// RegisterFunc calls below. A method added without raising this count leaves the two
			// out of step.
			Utils.BeginObjectRegister(typeof(NetFrameWork.NetSystem), L, translator, 0, 9, 0, 0, -1);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Init", _m_Init);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsConnected", _m_IsConnected);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Connect", _m_Connect);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CloseConnect", _m_CloseConnect);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetReceiveData", _m_SetReceiveData);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetNetStateEvent", _m_SetNetStateEvent);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnReceiveData", _m_OnReceiveData);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RecieveLocalData", _m_RecieveLocalData);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnNetStateEvent", _m_OnNetStateEvent);
			
			
			// Null is passed for every extra hook, so only the methods registered above are
			// reachable on instances.
			Utils.EndObjectRegister(typeof(NetFrameWork.NetSystem), L, translator, null, null,
			    null, null, null);
		    
		    // The counts 3, 1 and 1 match the three class fields, the one static getter and the
		    // one static setter registered before EndClassRegister.
		    Utils.BeginClassRegister(typeof(NetFrameWork.NetSystem), L, __CreateInstance, 3, 1, 1);
			// These are copied in as values when registering.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "c_MaxPacketSize", NetFrameWork.NetSystem.c_MaxPacketSize);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "c_PacketBufferSize", NetFrameWork.NetSystem.c_PacketBufferSize);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(NetFrameWork.NetSystem));
			
			
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Instance", _g_get_Instance);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "Instance", _s_set_Instance);
            
			Utils.EndClassRegister(typeof(NetFrameWork.NetSystem), L, translator);
        }
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			try {
				// One stack value means no constructor arguments were given. Any other count skips
				// construction and reaches the invalid-arguments error below.
				if (XLua.LuaDLL.Lua.lua_gettop(L) == 1)
				{					
					NetFrameWork.NetSystem gen_ret = new NetFrameWork.NetSystem();					
					translator.Push(L, gen_ret);					
					return 1;
				}
			} catch(System.Exception gen_e) {
				// luaL_error raises a Lua error and does not return normally. The return statement
				// only satisfies the C# signature.
				return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to NetFrameWork.NetSystem constructor!");
        }
        
		
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Init(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The target object is read from slot 1, so Lua has to call these methods with colon
            // syntax, for example net:Init(), which passes the instance as the first argument.
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            try {
                
                gen_to_be_invoked.Init(  );
                
                
                
                // Zero means no results are returned to Lua.
                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_IsConnected(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    bool gen_ret = gen_to_be_invoked.IsConnected(  );
                    // The C# bool becomes a Lua boolean, and the return value of 1 tells Lua there
                    // is one result on the stack.
                    XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Connect(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
				string _ip = LuaAPI.lua_tostring(L, 2);
                int _port  = LuaAPI.xlua_tointeger(L, 3);
                bool _bForceNoCrypt = LuaAPI.lua_toboolean(L, 4);

				gen_to_be_invoked.Connect(_ip, _port, _bForceNoCrypt);
				
				
                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CloseConnect(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            try {
                
                // Takes no arguments; anything after the instance on the stack is ignored.
                gen_to_be_invoked.CloseConnect(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetReceiveData(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
				// Slot 2 is turned into a C# ReceiveDataEvent delegate, so a Lua function can be
				// stored as the receive callback that NetSystem invokes later.
				NetFrameWork.ReceiveDataEvent handle = translator.GetDelegate<NetFrameWork.ReceiveDataEvent>(L, 2);
			    gen_to_be_invoked.SetReceiveData( handle );

                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetNetStateEvent(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
				// Works the same way as SetReceiveData, but here the Lua function becomes the
				// NetStateEvent callback.
				NetFrameWork.NetStateEvent handle = translator.GetDelegate<NetFrameWork.NetStateEvent>(L, 2);
			    gen_to_be_invoked.SetNetStateEvent( handle );
				
				
                
                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnReceiveData(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
				// Slot 2 must be a C# object implementing ISerializer, pushed earlier from
				// C#. Lua tables cannot be passed in its place.
				ISerializer _serializer = (ISerializer)translator.GetObject(L, 2, typeof(ISerializer));
			    
			    // Nothing is pushed back; any result of the call reaches Lua only through the
			    // callbacks set earlier.
			    gen_to_be_invoked.OnReceiveData( _serializer );

                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RecieveLocalData(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                
				// The Lua string in slot 2 is copied into a fresh byte array byte for byte, so
				// binary data containing zero bytes passes through intact.
				byte[] _data  = LuaAPI.lua_tobytes(L, 2);

				gen_to_be_invoked.RecieveLocalData(_data);
				

                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnNetStateEvent(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            NetFrameWork.NetSystem gen_to_be_invoked = (NetFrameWork.NetSystem)translator.FastGetCSObj(L, 1);
            
            
            try {
                                
                // translator.Get converts slot 2 into the ENetConnectState enum before the state
                // event is raised on the instance.
                NetFrameWork.ENetConnectState _state;translator.Get(L, 2, out _state);

				gen_to_be_invoked.OnNetStateEvent(_state);
				
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Instance(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // Pushes whatever the static Instance currently holds; Lua reads it as
                // NetSystem.Instance.
                translator.Push(L, NetFrameWork.NetSystem.Instance);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // One value is always left for Lua on the non-error path.
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_Instance(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // For a static setter the assigned value arrives in slot 1. GetObject converts it
                // to a NetSystem before it replaces the shared Instance seen by every later getter
                // call.
                NetFrameWork.NetSystem.Instance = (NetFrameWork.NetSystem)translator.GetObject(L, 1, typeof(NetFrameWork.NetSystem));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // An assignment returns nothing to Lua, hence zero.
            return 0;
        }
    }
}

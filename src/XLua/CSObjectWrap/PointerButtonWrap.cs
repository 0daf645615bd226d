/*
 * Exposes the PointerButton type to Lua scripts through xLua. __Register fills an instance
 * metatable with twelve methods, five getters and five setters, then builds a class table whose
 * call creates new instances. Each callback follows the same path: find the ObjectTranslator for
 * the Lua state, read the target PointerButton from stack slot 1 and any argument from slot 2,
 * call the C# member, and return how many values it left on the Lua stack. A C# exception is
 * caught and raised again as a Lua error whose message holds the full exception text.
 */
using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class PointerButtonWrap 
    {
        private static XLua.LuaDLL.lua_CSFunction methodOnPointerDown = null;
        private static XLua.LuaDLL.lua_CSFunction methodOnPointerUp = null;
        private static XLua.LuaDLL.lua_CSFunction methodOnPointerEnter = null;
        private static XLua.LuaDLL.lua_CSFunction methodOnPointerExit = null;
        private static XLua.LuaDLL.lua_CSFunction methodAddPointerDownListener = null;
        private static XLua.LuaDLL.lua_CSFunction methodAddPointerUpListener = null;
        private static XLua.LuaDLL.lua_CSFunction methodAddPointerEnterListener = null;
        private static XLua.LuaDLL.lua_CSFunction methodAddPointerExitListener = null;
        private static XLua.LuaDLL.lua_CSFunction methodRemovePointerDownAllListeners = null;
        private static XLua.LuaDLL.lua_CSFunction methodRemovePointerUpAllListeners = null;
        private static XLua.LuaDLL.lua_CSFunction methodRemovePointerEnterAllListeners = null;
        private static XLua.LuaDLL.lua_CSFunction methodRemovePointerExitAllListeners = null;
        private static XLua.LuaDLL.lua_CSFunction getterIsValid = null;
        private static XLua.LuaDLL.lua_CSFunction getterOnPointerDown = null;
        private static XLua.LuaDLL.lua_CSFunction getterOnPointerUp = null;
        private static XLua.LuaDLL.lua_CSFunction getterOnPointerEnter = null;
        private static XLua.LuaDLL.lua_CSFunction getterOnPointerExit = null;
        private static XLua.LuaDLL.lua_CSFunction setterIsValid = null;
        private static XLua.LuaDLL.lua_CSFunction setterOnPointerDown = null;
        private static XLua.LuaDLL.lua_CSFunction setterOnPointerUp = null;
        private static XLua.LuaDLL.lua_CSFunction setterOnPointerEnter = null;
        private static XLua.LuaDLL.lua_CSFunction setterOnPointerExit = null;
        private static XLua.LuaDLL.lua_CSFunction createInstanceFunction = null;
        public PointerButtonWrap()
        {
        }
        
        /// <summary>
        /// Builds both Lua-side views of PointerButton on the given Lua state: the per-instance
        /// tables first, then the class table. Each Begin call is paired with its End call, and
        /// every RegisterFunc call sits between them.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
            // Every callback in this class repeats this lookup, so any Lua state that uses this
            // wrapper must have a translator in the pool.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The 0, 12, 5, 5 figures match the registrations that follow: no metamethods, twelve
            // methods, five getters and five setters. Adding or removing a registration below
            // changes one of these tallies.
            Utils.BeginObjectRegister(typeof(PointerButton), L, translator, 0, 12, 5, 5, -1);
            
            // The string is the name Lua scripts call, for example btn:OnPointerDown(data). It
            // need not match the C# callback name, but it must match what scripts use.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerDown", _m_OnPointerDown);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerUp", _m_OnPointerUp);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerEnter", _m_OnPointerEnter);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerExit", _m_OnPointerExit);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddPointerDownListener", _m_AddPointerDownListener);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddPointerUpListener", _m_AddPointerUpListener);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddPointerEnterListener", _m_AddPointerEnterListener);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddPointerExitListener", _m_AddPointerExitListener);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemovePointerDownAllListeners", _m_RemovePointerDownAllListeners);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemovePointerUpAllListeners", _m_RemovePointerUpAllListeners);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemovePointerEnterAllListeners", _m_RemovePointerEnterAllListeners);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemovePointerExitAllListeners", _m_RemovePointerExitAllListeners);
            
			
			// Getter names are case-sensitive in Lua. IsValid keeps its capital letter while the
			// four event fields start lowercase, so btn.isValid would not reach this getter.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsValid", _g_get_IsValid);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPointerDown", _g_get_onPointerDown);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPointerUp", _g_get_onPointerUp);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPointerEnter", _g_get_onPointerEnter);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPointerExit", _g_get_onPointerExit);
            
			// Setters reuse the getter names, so reading and assigning the same field from Lua
			// goes through a matching pair, for example btn.onPointerUp = ev.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "IsValid", _s_set_IsValid);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPointerDown", _s_set_onPointerDown);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPointerUp", _s_set_onPointerUp);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPointerEnter", _s_set_onPointerEnter);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPointerExit", _s_set_onPointerExit);
            
            // Closes the instance registration. The null arguments supply none of the optional
            // extra hooks, so member lookups on instances rely only on the tables filled above.
            Utils.EndObjectRegister(typeof(PointerButton), L, translator, null, null,
                null, null, null);

            // Opens the class table, with __CreateInstance as the function run when Lua calls the
            // class. The 1, 0, 0 counts cover the single class field registered below and no
            // static getters or setters.
            Utils.BeginClassRegister(typeof(PointerButton), L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			
			
			
            
            // Places the C# Type object on the class table under UnderlyingSystemType. This is the
            // one class field counted in the BeginClassRegister call.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(PointerButton));
            
			
			
			
			
            // Must come after every class-level registration; nothing may be added to the class
            // table after this call.
            Utils.EndClassRegister(typeof(PointerButton), L, translator);
        }

        
        /// <summary>
        /// The attribute marks the static method as a native Lua callback, which AOT builds need
        /// before it can be handed to Lua as a C function. The same attribute appears on every
        /// callback in this class.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            
            // Constructor entry point. It leaves one new PointerButton on the Lua stack, or raises
            // a Lua error.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // When Lua calls the class table, the table itself arrives in slot 1, so a stack
                // top of exactly 1 means no constructor arguments. For example, PointerButton()
                // has top 1 and builds an object, while PointerButton(x) has top 2 and falls
                // through to the invalid-arguments error.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    
                    PointerButton gen_ret = new PointerButton();
                    // The translator wraps the new object for Lua. Returning 1 tells Lua that
                    // exactly one value, the instance, is the call's result.
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // The message joins the prefix with the exception's full ToString, so the Lua
                // error carries the C# type, message and stack trace.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached whenever the argument count is not one, since the only constructor path
            // handles the bare call.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to PointerButton constructor!");
            
        }
        
        
        
        
        
        
        /// <summary>
        /// Bridges btn:OnPointerDown(eventData) from Lua to the C# method. The colon call puts btn
        /// in slot 1 and the event data in slot 2.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnPointerDown(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The receiver is fetched and cast before the try block opens. The cast expects slot 1
            // to hold a wrapped PointerButton, as a colon-syntax call provides.
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    // The translator converts whatever is in slot 2 to PointerEventData. The
                    // explicit cast then requires the result to be of that type.
                    UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                    gen_to_be_invoked.OnPointerDown( _eventData );
                    
                    
                    
                    // The C# method returns void, so the wrapper reports zero Lua results.
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same shape as the pointer-down bridge, forwarding slot 2 to OnPointerUp and returning no
        /// Lua values.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnPointerUp(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                    gen_to_be_invoked.OnPointerUp( _eventData );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same shape as the pointer-down bridge, forwarding slot 2 to OnPointerEnter.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnPointerEnter(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                    gen_to_be_invoked.OnPointerEnter( _eventData );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same shape as the pointer-down bridge, forwarding slot 2 to OnPointerExit.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnPointerExit(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                    gen_to_be_invoked.OnPointerExit( _eventData );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Lets Lua add a callback to the pointer-down listeners with
        /// btn:AddPointerDownListener(fn).
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AddPointerDownListener(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    // GetDelegate turns the Lua value in slot 2, normally a function, into a
                    // UnityAction. When the C# side invokes that action, control passes back into
                    // Lua.
                    UnityEngine.Events.UnityAction call = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    // Only the matching RemovePointerDownAllListeners is registered for Lua, so a
                    // listener added here can be dropped from Lua only by clearing the whole
                    // pointer-down list.
                    gen_to_be_invoked.AddPointerDownListener( call );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down listener bridge, adding the converted UnityAction to the
        /// pointer-up listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AddPointerUpListener(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.Events.UnityAction call = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    gen_to_be_invoked.AddPointerUpListener( call );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down listener bridge, adding the converted UnityAction to the
        /// pointer-enter listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AddPointerEnterListener(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.Events.UnityAction call = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    gen_to_be_invoked.AddPointerEnterListener( call );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down listener bridge, adding the converted UnityAction to the
        /// pointer-exit listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AddPointerExitListener(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.Events.UnityAction call = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    gen_to_be_invoked.AddPointerExitListener( call );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Clears every pointer-down listener on the receiver. It takes only the receiver, and
        /// because the stack top is never checked, any extra Lua arguments are ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RemovePointerDownAllListeners(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                
                
                    
                    {
                        
                        // Runs inside the try block, so any exception from the clearing call
                        // reaches Lua as an error instead of escaping into native code.
                        gen_to_be_invoked.RemovePointerDownAllListeners(  );
                        
                        
                        
                        return 0;
                    }
                    
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down clearing bridge, applied to the pointer-up listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RemovePointerUpAllListeners(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                
                
                    
                    {
                        
                        gen_to_be_invoked.RemovePointerUpAllListeners(  );
                        
                        
                        
                        return 0;
                    }
                    
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down clearing bridge, applied to the pointer-enter listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RemovePointerEnterAllListeners(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                
                
                    
                    {
                        
                        gen_to_be_invoked.RemovePointerEnterAllListeners(  );
                        
                        
                        
                        return 0;
                    }
                    
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// Same as the pointer-down clearing bridge, applied to the pointer-exit listeners.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RemovePointerExitAllListeners(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
            try {
                
                
                
                    
                    {
                        
                        gen_to_be_invoked.RemovePointerExitAllListeners(  );
                        
                        
                        
                        return 0;
                    }
                    
                
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        
        /// <summary>
        /// Getter for btn.IsValid. Lua puts the object in slot 1, and the C# bool becomes a Lua
        /// boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_IsValid(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                // Unlike the method bridges, getters and setters fetch the receiver inside the try
                // block, so a failed cast here also becomes a Lua error.
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.IsValid);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only after a successful push, and reports the single value to Lua.
            return 1;
        }
        
        /// <summary>
        /// Getter for btn.onPointerDown. The translator pushes the event object, letting Lua call
        /// its members, for example btn.onPointerDown:Invoke(data) if the event type exposes Invoke
        /// to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_onPointerDown(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onPointerDown);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Same as the onPointerDown getter, for the onPointerUp field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_onPointerUp(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onPointerUp);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Same as the onPointerDown getter, for the onPointerEnter field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_onPointerEnter(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onPointerEnter);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Same as the onPointerDown getter, for the onPointerExit field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_onPointerExit(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onPointerExit);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Setter for btn.IsValid = value. The object is in slot 1 and the assigned value in slot
        /// 2.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_IsValid(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truthiness: only nil and false give false. So
                // btn.IsValid = 0 or btn.IsValid = "" stores true, and btn.IsValid = nil stores
                // false.
                gen_to_be_invoked.IsValid = XLua.LuaDLL.Lua.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Assignments produce no Lua values, so every setter returns 0.
            return 0;
        }
        
        /// <summary>
        /// Setter for btn.onPointerDown = ev. The value in slot 2 is converted by the translator,
        /// then cast to the nested ButtonPointerDownEvent type before it replaces the field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onPointerDown(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                // The explicit cast makes an object of any other type throw, and the catch block
                // reports that to Lua as an error. The field keeps its previous value in that
                // case, because the assignment never runs.
                gen_to_be_invoked.onPointerDown = (PointerButton.ButtonPointerDownEvent)translator.GetObject(L, 2, typeof(PointerButton.ButtonPointerDownEvent));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Same as the onPointerDown setter, converting slot 2 to ButtonPointerUpEvent for the
        /// onPointerUp field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onPointerUp(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.onPointerUp = (PointerButton.ButtonPointerUpEvent)translator.GetObject(L, 2, typeof(PointerButton.ButtonPointerUpEvent));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Same as the onPointerDown setter, converting slot 2 to ButtonPointerEnterEvent for the
        /// onPointerEnter field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onPointerEnter(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.onPointerEnter = (PointerButton.ButtonPointerEnterEvent)translator.GetObject(L, 2, typeof(PointerButton.ButtonPointerEnterEvent));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Same as the onPointerDown setter, converting slot 2 to ButtonPointerExitEvent for the
        /// onPointerExit field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onPointerExit(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                PointerButton gen_to_be_invoked = (PointerButton)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.onPointerExit = (PointerButton.ButtonPointerExitEvent)translator.GetObject(L, 2, typeof(PointerButton.ButtonPointerExitEvent));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
    }
}

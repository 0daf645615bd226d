/*
 * Exposes DragonBones.Armature to Lua through xLua. __Register first fills the object tables with
 * eleven methods, fifteen getters and eight setters, then fills the class table with a constructor
 * and UnderlyingSystemType. Each callback follows one path: find the ObjectTranslator for the Lua
 * state, read the Armature from stack slot 1, convert the remaining stack values, call the C#
 * member, push any result and return how many values were pushed. Overloaded methods choose a C#
 * overload by argument count and Lua type, and any C# exception becomes a Lua error that carries
 * the exception's text. The callbacks keep no state of their own, and Lua reaches them only after
 * __Register has run for that state.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using DragonBones;
    using System.Collections.Generic;

	
    /// <summary>
    /// The class has no fields. All of its behaviour lives in static callbacks that receive the Lua
    /// state pointer and exchange values with Lua only through that state's stack.
    /// </summary>
    public class DragonBonesArmatureWrap
    {
		
		/// <summary>
		/// Instances carry no state, and every callback is static, so nothing needs to be
		/// constructed to use the wrapper.
		/// </summary>
		public DragonBonesArmatureWrap()
		{
		}
		
        
        /// <summary>
        /// Builds the Lua-side view of Armature for state L in two phases, object members first and
        /// class members second, each opened by a Begin call and closed by its matching End call.
        /// The string names given here are the exact keys Lua code uses, so renaming one changes
        /// the Lua API.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
			// The translator is looked up per Lua state, so registration into two states uses each
			// state's own translator.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The 11, 15 and 8 equal the numbers of method, getter and setter registrations that
			// follow. Adding or removing a registration means changing the matching count here.
			Utils.BeginObjectRegister(typeof(DragonBones.Armature), L, translator, 0, 11, 15, 8, -1);
			// METHOD_IDX entries are meant for colon calls such as armature:AdvanceTime(0.016).
			// Colon syntax places the armature in slot 1 ahead of the arguments, which is where
			// each callback reads it.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dispose", _m_Dispose);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AdvanceTime", _m_AdvanceTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InvalidUpdate", _m_InvalidUpdate);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ContainsPoint", _m_ContainsPoint);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IntersectsSegment", _m_IntersectsSegment);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetBone", _m_GetBone);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetBoneByDisplay", _m_GetBoneByDisplay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetSlot", _m_GetSlot);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetSlotByDisplay", _m_GetSlotByDisplay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetBones", _m_GetBones);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetSlots", _m_GetSlots);
			// GETTER_IDX entries serve field reads such as armature.flipX. Seven members have a
			// getter but no setter below (name, armatureData, animation, proxy, eventDispatcher,
			// display and parent), so Lua code gets no registered way to assign them.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "flipX", _g_get_flipX);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "flipY", _g_get_flipY);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "cacheFrameRate", _g_get_cacheFrameRate);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "name", _g_get_name);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "armatureData", _g_get_armatureData);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "animation", _g_get_animation);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "proxy", _g_get_proxy);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "eventDispatcher", _g_get_eventDispatcher);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "display", _g_get_display);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "replacedTexture", _g_get_replacedTexture);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "clock", _g_get_clock);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "parent", _g_get_parent);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "inheritAnimation", _g_get_inheritAnimation);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "userData", _g_get_userData);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "_armatureData", _g_get__armatureData);
			// SETTER_IDX entries serve assignments such as armature.flipX = true. Both
			// armatureData and _armatureData have getters, but only the underscored one has a
			// setter.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "flipX", _s_set_flipX);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "flipY", _s_set_flipY);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "cacheFrameRate", _s_set_cacheFrameRate);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "replacedTexture", _s_set_replacedTexture);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "clock", _s_set_clock);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "inheritAnimation", _s_set_inheritAnimation);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "userData", _s_set_userData);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "_armatureData", _s_set__armatureData);
			
			
			Utils.EndObjectRegister(typeof(DragonBones.Armature), L, translator, null, null,
			    null, null, null);

			// Starts the class table with __CreateInstance as the constructor. The 1 matches the
			// single class-level registration below, and the two zeros match the absence of static
			// getter and setter registrations.
			Utils.BeginClassRegister(typeof(DragonBones.Armature), L, __CreateInstance, 1, 0, 0);
			
			
			
			// Lets Lua code read the System.Type of Armature from the class table under the key
			// UnderlyingSystemType.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DragonBones.Armature));
			
		    
			Utils.EndClassRegister(typeof(DragonBones.Armature), L, translator);
        }

        
        /// <summary>
        /// The attribute marks the method as a native lua_CSFunction callback, so ahead-of-time
        /// builds such as IL2CPP can hand it to the Lua library. Every callback below carries it
        /// for the same reason.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
			// Each callback looks the translator up again from L instead of caching it, so it
			// always works with the translator of the state that called it.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			try {
                // Only a call with no C# arguments is accepted. Calling the class table passes the
                // table itself as the first value, so Armature() leaves exactly one stack value.
                // Armature(x) leaves two and falls through to the argument error below.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
					
					DragonBones.Armature gen_ret = new DragonBones.Armature();
					// The new armature is pushed as the single result, and the returned 1 tells
					// Lua how many values are on the stack.
					translator.Push(L, gen_ret);
					
					
					
					
					
					return 1;
				}
				
			} catch(System.Exception gen_e) {
				// luaL_error raises a Lua error and does not return normally; the return statement
				// only satisfies the C# compiler. The message embeds the exception's ToString, so
				// the C# stack trace reaches the Lua side.
				return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the argument count check fails. A constructor that throws is
            // reported by the catch above instead.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to DragonBones.Armature constructor!");
            
        }
        
		
		/// <summary>
		/// Calls Dispose on the armature in slot 1 and pushes nothing. The stack count is never
		/// checked, so extra Lua arguments are silently ignored.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_Dispose(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    // If slot 1 does not hold an Armature, for instance when armature.Dispose() is
                    // written with a dot instead of a colon, the lookup, cast or call throws. The
                    // catch below then turns that exception into a Lua error.
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                        gen_to_be_invoked.Dispose(  );
                    

					
                    // Returning 0 tells Lua that Dispose produces no results.
                    return 0;
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Advances the armature by the time in slot 2 with no count or type check. lua_tonumber
		/// yields 0 for a missing or non-numeric value, so armature:AdvanceTime() advances by 0,
		/// while a numeric string such as "0.5" is converted to 0.5.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_AdvanceTime(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        // Lua numbers are doubles, so the float cast rounds. For example, 0.1 from
                        // Lua arrives as about 0.100000001, and a value beyond float range becomes
                        // infinity.
                        float _passedTime = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        
                        gen_to_be_invoked.AdvanceTime( _passedTime );
                        
                        
                        
                        return 0;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Picks one of three InvalidUpdate forms by stack size, trying three values first, then
		/// two, then one.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_InvalidUpdate(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    // The count includes the armature in slot 1. armature:InvalidUpdate("name",
                    // true) gives 3, armature:InvalidUpdate("name") gives 2, and
                    // armature:InvalidUpdate() gives 1.
                    int gen_param_count = XLua.LuaDLL.Lua.lua_gettop(L);
            
                    // Slot 2 must be nil or a string, and slot 3 a real boolean. A number in slot
                    // 2 or a nil in slot 3 fails this test, and with three values no later branch
                    // matches either, so such a call ends at the error below.
                    if(gen_param_count == 3&& (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING)&& XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TBOOLEAN) 
                    {
                        // A nil in slot 2 arrives here as a null string and is passed on as the
                        // bone name.
                        string _boneName = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                        // The type test above guarantees that slot 3 is a boolean, so this reads
                        // its actual value instead of Lua truthiness.
                        bool _updateSlotDisplay = XLua.LuaDLL.Lua.lua_toboolean(L, 3);
                        
                        gen_to_be_invoked.InvalidUpdate( _boneName, _updateSlotDisplay );
                        
                        
                        
                        return 0;
                    }
                    // Two values means the armature plus a name, under the same nil-or-string
                    // rule, and InvalidUpdate receives the name alone.
                    if(gen_param_count == 2&& (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TSTRING)) 
                    {
                        string _boneName = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                        
                        gen_to_be_invoked.InvalidUpdate( _boneName );
                        
                        
                        
                        return 0;
                    }
                    // One value means only the armature was passed, so there is nothing to
                    // type-check or convert.
                    if(gen_param_count == 1) 
                    {
                        
                        gen_to_be_invoked.InvalidUpdate(  );
                        
                        
                        
                        return 0;
                    }
                    
                    // Reached for any other count, such as four values, or when a type test above
                    // fails.
                    return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to DragonBones.Armature.InvalidUpdate!");
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Reads x and y from slots 2 and 3 without checking count or type, then pushes the Slot
		/// that ContainsPoint returns. Missing coordinates become 0, so armature:ContainsPoint()
		/// tests the point (0, 0).
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_ContainsPoint(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        float _x = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        float _y = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 3);
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.ContainsPoint( _x, _y );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Dispatches by argument count from the longest form down: eight values pass three Point
		/// arguments, seven pass two, six pass one and five pass none. In every form the segment's
		/// endpoint coordinates sit in slots 2 to 5.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_IntersectsSegment(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    int gen_param_count = XLua.LuaDLL.Lua.lua_gettop(L);
            
                    // The four coordinates must have Lua type number, so unlike the unchecked
                    // reads in ContainsPoint, a numeric string such as "1.5" fails here.
                    // Assignable tests that each of slots 6 to 8 can become a Point before
                    // GetObject converts them.
                    if(gen_param_count == 8&& XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 4) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 5) == LuaTypes.LUA_TNUMBER&&translator.Assignable<DragonBones.Point>(L, 6)&&translator.Assignable<DragonBones.Point>(L, 7)&&translator.Assignable<DragonBones.Point>(L, 8)) 
                    {
                        float _xA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        float _yA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 3);
                        float _xB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 4);
                        float _yB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 5);
                        DragonBones.Point _intersectionPointA = (DragonBones.Point)translator.GetObject(L, 6, typeof(DragonBones.Point));
                        DragonBones.Point _intersectionPointB = (DragonBones.Point)translator.GetObject(L, 7, typeof(DragonBones.Point));
                        DragonBones.Point _normalRadians = (DragonBones.Point)translator.GetObject(L, 8, typeof(DragonBones.Point));
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.IntersectsSegment( _xA, _yA, _xB, _yB, _intersectionPointA, _intersectionPointB, _normalRadians );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    // Seven values means two Point arguments. A value in slot 8 cannot reach this
                    // branch, because the count would then be eight.
                    if(gen_param_count == 7&& XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 4) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 5) == LuaTypes.LUA_TNUMBER&&translator.Assignable<DragonBones.Point>(L, 6)&&translator.Assignable<DragonBones.Point>(L, 7)) 
                    {
                        float _xA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        float _yA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 3);
                        float _xB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 4);
                        float _yB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 5);
                        DragonBones.Point _intersectionPointA = (DragonBones.Point)translator.GetObject(L, 6, typeof(DragonBones.Point));
                        DragonBones.Point _intersectionPointB = (DragonBones.Point)translator.GetObject(L, 7, typeof(DragonBones.Point));
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.IntersectsSegment( _xA, _yA, _xB, _yB, _intersectionPointA, _intersectionPointB );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    // armature:IntersectsSegment(0, 0, 10, 10, p) has six stack values counting
                    // the armature, so it lands here and only p is passed.
                    if(gen_param_count == 6&& XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 4) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 5) == LuaTypes.LUA_TNUMBER&&translator.Assignable<DragonBones.Point>(L, 6)) 
                    {
                        float _xA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        float _yA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 3);
                        float _xB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 4);
                        float _yB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 5);
                        DragonBones.Point _intersectionPointA = (DragonBones.Point)translator.GetObject(L, 6, typeof(DragonBones.Point));
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.IntersectsSegment( _xA, _yA, _xB, _yB, _intersectionPointA );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    // Five values means only the two endpoints, with no Point arguments.
                    if(gen_param_count == 5&& XLua.LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 4) == LuaTypes.LUA_TNUMBER&& XLua.LuaDLL.Lua.lua_type(L, 5) == LuaTypes.LUA_TNUMBER) 
                    {
                        float _xA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 2);
                        float _yA = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 3);
                        float _xB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 4);
                        float _yB = (float)XLua.LuaDLL.Lua.lua_tonumber(L, 5);
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.IntersectsSegment( _xA, _yA, _xB, _yB );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                    // Reached when the count is outside five to eight, or when a coordinate or
                    // Point test fails for the given count.
                    return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to DragonBones.Armature.IntersectsSegment!");
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Looks up a bone by the name in slot 2 without a type check. lua_tostring also accepts
		/// numbers, so armature:GetBone(1) searches for the name "1", and a nil or missing name is
		/// passed as null.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetBone(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        string _name = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                        
                            DragonBones.Bone gen_ret = gen_to_be_invoked.GetBone( _name );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Slot 2 is converted with typeof(object), so any Lua value is accepted, and
		/// GetBoneByDisplay alone decides whether it matches a display. The found Bone is pushed as
		/// the one result.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetBoneByDisplay(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        object _display = translator.GetObject(L, 2, typeof(object));
                        
                            DragonBones.Bone gen_ret = gen_to_be_invoked.GetBoneByDisplay( _display );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Same name handling as GetBone, but searches slots and pushes the Slot that GetSlot
		/// returns.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetSlot(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        string _name = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.GetSlot( _name );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Same conversion as GetBoneByDisplay, with the lookup done by GetSlotByDisplay and a Slot
		/// pushed back.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetSlotByDisplay(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        object _display = translator.GetObject(L, 2, typeof(object));
                        
                            DragonBones.Slot gen_ret = gen_to_be_invoked.GetSlotByDisplay( _display );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Takes nothing beyond the armature and pushes the List&lt;Bone&gt; that GetBones returns
		/// as a single result. Extra arguments are ignored.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetBones(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        
                            System.Collections.Generic.List<DragonBones.Bone> gen_ret = gen_to_be_invoked.GetBones(  );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Same shape as GetBones, but pushes the List&lt;Slot&gt; that GetSlots returns.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetSlots(System.IntPtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                
                    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                    
                    
                    {
                        
                            System.Collections.Generic.List<DragonBones.Slot> gen_ret = gen_to_be_invoked.GetSlots(  );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
        
		/// <summary>
		/// Each getter pushes one value and returns 1. That return sits after the try block, so it
		/// runs only when no exception was thrown.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_flipX(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // lua_pushboolean gives Lua a real true or false, not a wrapped C# bool.
                XLua.LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.flipX);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_flipY(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.flipY);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_cacheFrameRate(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // cacheFrameRate is pushed with xlua_pushuint, matching the xlua_touint its setter
                // uses, so the value keeps the unsigned integer conversion in both directions.
                XLua.LuaDLL.Lua.xlua_pushuint(L, gen_to_be_invoked.cacheFrameRate);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_name(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // name is pushed as a plain Lua string, and this getter is its only registered
                // accessor.
                XLua.LuaDLL.Lua.lua_pushstring(L, gen_to_be_invoked.name);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_armatureData(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.armatureData);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_animation(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.animation);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_proxy(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.proxy);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_eventDispatcher(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.eventDispatcher);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_display(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // display, replacedTexture and userData are pushed with PushAny, which chooses the
                // Lua form from the value's runtime type. For example, a string stored in userData
                // comes back as a Lua string.
                translator.PushAny(L, gen_to_be_invoked.display);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_replacedTexture(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.PushAny(L, gen_to_be_invoked.replacedTexture);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_clock(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // clock is pushed with Push, and its setter reads it back as a WorldClock, so the
                // round trip keeps that type.
                translator.Push(L, gen_to_be_invoked.clock);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_parent(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.parent);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_inheritAnimation(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.inheritAnimation);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_userData(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.PushAny(L, gen_to_be_invoked.userData);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }

		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get__armatureData(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked._armatureData);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        
        /// <summary>
        /// Each setter reads the new value from slot 2 and returns 0, because it pushes nothing.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_flipX(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truthiness: only nil and false give false, so
                // armature.flipX = 0 sets flipX to true.
                gen_to_be_invoked.flipX = XLua.LuaDLL.Lua.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only on success; a failed assignment leaves through the catch with a Lua
            // error instead.
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_flipY(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.flipY = XLua.LuaDLL.Lua.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_cacheFrameRate(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // xlua_touint converts the Lua value to uint before assignment, matching how the
                // getter pushes it.
                gen_to_be_invoked.cacheFrameRate = XLua.LuaDLL.Lua.xlua_touint(L, 2);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_replacedTexture(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // The target type is object, so any Lua value is accepted, and what gets stored is
                // whatever GetObject converts slot 2 into.
                gen_to_be_invoked.replacedTexture = translator.GetObject(L, 2, typeof(object));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_clock(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // GetObject converts slot 2 toward WorldClock, and the cast then requires the
                // result to be one. A result of any other type raises InvalidCastException, which
                // is reported as a Lua error.
                gen_to_be_invoked.clock = (DragonBones.WorldClock)translator.GetObject(L, 2, typeof(DragonBones.WorldClock));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_inheritAnimation(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // Uses the same truthiness rule as flipX: assigning nil or false clears
                // inheritAnimation, and any other value sets it.
                gen_to_be_invoked.inheritAnimation = XLua.LuaDLL.Lua.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_userData(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // Like replacedTexture, userData accepts any Lua value because the target type is
                // object.
                gen_to_be_invoked.userData = translator.GetObject(L, 2, typeof(object));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		/// <summary>
		/// Of armatureData and _armatureData, the underscored member is the only one Lua can
		/// assign.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set__armatureData(System.IntPtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DragonBones.Armature gen_to_be_invoked = (DragonBones.Armature)translator.FastGetCSObj(L, 1);
                // GetObject converts slot 2 toward ArmatureData, and the cast then requires that
                // type, so any other object surfaces as a Lua error through the catch.
                gen_to_be_invoked._armatureData = (DragonBones.ArmatureData)translator.GetObject(L, 2, typeof(DragonBones.ArmatureData));
            } catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
		
		
		
		
		
    }
}

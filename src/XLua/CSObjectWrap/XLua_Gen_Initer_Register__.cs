using System;
using System.Collections.Generic;
using XLua;

namespace XLua.CSObjectWrap
{    
    public class XLua_Gen_Initer_Register__
    {	
        /// <summary>
        /// The static constructor runs once per AppDomain, the first time the class is touched. So
        /// AddIniter is called only once, however many environments are created later.
        /// </summary>
        static XLua_Gen_Initer_Register__()
        {
		    // The initer is queued on LuaEnv and runs for every LuaEnv created after it is added.
		    // Each environment gets its own set of delayed loaders on its own translator. A LuaEnv
		    // built before this class's static constructor runs never gets these registrations, so
		    // that environment falls back to whatever access xLua provides for types with no
		    // wrapper.
		    LuaEnv.AddIniter(new Action<LuaEnv, ObjectTranslator>((luaenv, translator) => 
		    {
		            // DelayWrapLoader stores the register method against the type and does not
		            // call it yet. The wrapper's metatable is built the first time a script uses
		            // the type. A type left off this list is not wrapped here, and scripts reach
		            // it only through whatever access xLua provides without a wrapper. Registering
		            // the same type twice means the later loader takes the place of the earlier
		            // one.
		            translator.DelayWrapLoader(typeof(AssetBundleMgr), (System.Action<System.IntPtr>) AssetBundleMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(AssetBundleUtility), (System.Action<System.IntPtr>) AssetBundleUtilityWrap.__Register);
		            translator.DelayWrapLoader(typeof(BackgroundLoader), (System.Action<System.IntPtr>) BackgroundLoaderWrap.__Register);
		            translator.DelayWrapLoader(typeof(FileUpdateMgr), (System.Action<System.IntPtr>) FileUpdateMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(BinaryDataReader), (System.Action<System.IntPtr>) BinaryDataReaderWrap.__Register);
		            translator.DelayWrapLoader(typeof(Config), (System.Action<System.IntPtr>) ConfigWrap.__Register);
		            translator.DelayWrapLoader(typeof(DESEncrypt), (System.Action<System.IntPtr>) DESEncryptWrap.__Register);
		            translator.DelayWrapLoader(typeof(Init), (System.Action<System.IntPtr>) InitWrap.__Register);
		            // System.Object is registered like any other type. Lookups on an object whose
		            // own type has no wrapper can still fall back to this base wrapper.
		            translator.DelayWrapLoader(typeof(System.Object), (System.Action<System.IntPtr>) SystemObjectWrap.__Register);
		            translator.DelayWrapLoader(typeof(System.Array), (System.Action<System.IntPtr>) SystemArrayWrap.__Register);
		            translator.DelayWrapLoader(typeof(System.Convert), (System.Action<System.IntPtr>) SystemConvertWrap.__Register);
		            // The tween types are registered one by one, and Tween, Tweener and Sequence
		            // each get a separate entry. The extension classes (ShortcutExtensions*,
		            // TweenExtensions, TweenSettingsExtensions) are wrapped as static classes.
		            // Whether a script can call their methods with method syntax on the extended
		            // object depends on how the wrapper code was generated.
		            translator.DelayWrapLoader(typeof(DG.Tweening.Tween), (System.Action<System.IntPtr>) DGTweeningTweenWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions), (System.Action<System.IntPtr>) DGTweeningShortcutExtensionsWrap.__Register);
		            // ShortcutExtensions43, 46 and 50 are separate static classes. Dropping one
		            // removes only the shortcuts that class defines.
		            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions43), (System.Action<System.IntPtr>) DGTweeningShortcutExtensions43Wrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions46), (System.Action<System.IntPtr>) DGTweeningShortcutExtensions46Wrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions50), (System.Action<System.IntPtr>) DGTweeningShortcutExtensions50Wrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.EaseFactory), (System.Action<System.IntPtr>) DGTweeningEaseFactoryWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.Sequence), (System.Action<System.IntPtr>) DGTweeningSequenceWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.DOVirtual), (System.Action<System.IntPtr>) DGTweeningDOVirtualWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.Tweener), (System.Action<System.IntPtr>) DGTweeningTweenerWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.TweenExtensions), (System.Action<System.IntPtr>) DGTweeningTweenExtensionsWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.TweenParams), (System.Action<System.IntPtr>) DGTweeningTweenParamsWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.TweenSettingsExtensions), (System.Action<System.IntPtr>) DGTweeningTweenSettingsExtensionsWrap.__Register);
		            translator.DelayWrapLoader(typeof(DG.Tweening.DOTween), (System.Action<System.IntPtr>) DGTweeningDOTweenWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Application), (System.Action<System.IntPtr>) UnityEngineApplicationWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Mathf), (System.Action<System.IntPtr>) UnityEngineMathfWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Camera), (System.Action<System.IntPtr>) UnityEngineCameraWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.LayerMask), (System.Action<System.IntPtr>) UnityEngineLayerMaskWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.RaycastHit), (System.Action<System.IntPtr>) UnityEngineRaycastHitWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Sprite), (System.Action<System.IntPtr>) UnityEngineSpriteWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Texture2D), (System.Action<System.IntPtr>) UnityEngineTexture2DWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Vector2), (System.Action<System.IntPtr>) UnityEngineVector2Wrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Vector3), (System.Action<System.IntPtr>) UnityEngineVector3Wrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Vector4), (System.Action<System.IntPtr>) UnityEngineVector4Wrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Quaternion), (System.Action<System.IntPtr>) UnityEngineQuaternionWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Color), (System.Action<System.IntPtr>) UnityEngineColorWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Color32), (System.Action<System.IntPtr>) UnityEngineColor32Wrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Ray), (System.Action<System.IntPtr>) UnityEngineRayWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Rect), (System.Action<System.IntPtr>) UnityEngineRectWrap.__Register);
		            // UnityEngine.Object, Component and MonoBehaviour sit under most engine types
		            // listed here, so their members are shared by every wrapped subclass.
		            translator.DelayWrapLoader(typeof(UnityEngine.Object), (System.Action<System.IntPtr>) UnityEngineObjectWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.GameObject), (System.Action<System.IntPtr>) UnityEngineGameObjectWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Component), (System.Action<System.IntPtr>) UnityEngineComponentWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Transform), (System.Action<System.IntPtr>) UnityEngineTransformWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.RectTransform), (System.Action<System.IntPtr>) UnityEngineRectTransformWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.RectTransformUtility), (System.Action<System.IntPtr>) UnityEngineRectTransformUtilityWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.MonoBehaviour), (System.Action<System.IntPtr>) UnityEngineMonoBehaviourWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.AssetBundle), (System.Action<System.IntPtr>) UnityEngineAssetBundleWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.AudioClip), (System.Action<System.IntPtr>) UnityEngineAudioClipWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.AudioSource), (System.Action<System.IntPtr>) UnityEngineAudioSourceWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Material), (System.Action<System.IntPtr>) UnityEngineMaterialWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Time), (System.Action<System.IntPtr>) UnityEngineTimeWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Animation), (System.Action<System.IntPtr>) UnityEngineAnimationWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Animator), (System.Action<System.IntPtr>) UnityEngineAnimatorWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.QualitySettings), (System.Action<System.IntPtr>) UnityEngineQualitySettingsWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.WWW), (System.Action<System.IntPtr>) UnityEngineWWWWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.AssetBundleCreateRequest), (System.Action<System.IntPtr>) UnityEngineAssetBundleCreateRequestWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Shader), (System.Action<System.IntPtr>) UnityEngineShaderWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.TextAsset), (System.Action<System.IntPtr>) UnityEngineTextAssetWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Screen), (System.Action<System.IntPtr>) UnityEngineScreenWrap.__Register);
		            // ScreenOrientation is an enum and gets its own wrapper, so scripts can read
		            // its values by name.
		            translator.DelayWrapLoader(typeof(UnityEngine.ScreenOrientation), (System.Action<System.IntPtr>) UnityEngineScreenOrientationWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.SleepTimeout), (System.Action<System.IntPtr>) UnityEngineSleepTimeoutWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.EventObject), (System.Action<System.IntPtr>) DragonBonesEventObjectWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.AnimationState), (System.Action<System.IntPtr>) DragonBonesAnimationStateWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.Animation), (System.Action<System.IntPtr>) DragonBonesAnimationWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.Armature), (System.Action<System.IntPtr>) DragonBonesArmatureWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.UI.Image), (System.Action<System.IntPtr>) UnityEngineUIImageWrap.__Register);
		            // A closed generic type needs its own entry and its own wrapper class.
		            // List<int> and List<LuaTable> are wrapped, but any other List<T> is not
		            // covered by these two lines.
		            translator.DelayWrapLoader(typeof(System.Collections.Generic.List<int>), (System.Action<System.IntPtr>) SystemCollectionsGenericList_1_SystemInt32_Wrap.__Register);
		            // The elements are LuaTable references held on the C# side. Each one keeps its
		            // script table alive until the list lets go of it.
		            translator.DelayWrapLoader(typeof(System.Collections.Generic.List<LuaTable>), (System.Action<System.IntPtr>) SystemCollectionsGenericList_1_XLuaLuaTable_Wrap.__Register);
		            translator.DelayWrapLoader(typeof(System.BitConverter), (System.Action<System.IntPtr>) SystemBitConverterWrap.__Register);
		            translator.DelayWrapLoader(typeof(System.IO.MemoryStream), (System.Action<System.IntPtr>) SystemIOMemoryStreamWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.TextMesh), (System.Action<System.IntPtr>) UnityEngineTextMeshWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Renderer), (System.Action<System.IntPtr>) UnityEngineRendererWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.Canvas), (System.Action<System.IntPtr>) UnityEngineCanvasWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.UI.GraphicRaycaster), (System.Action<System.IntPtr>) UnityEngineUIGraphicRaycasterWrap.__Register);
		            // Both networking types come from the NetFrameWork namespace and are wrapped
		            // separately. Exposing one does not expose the other.
		            translator.DelayWrapLoader(typeof(NetFrameWork.NetSystem), (System.Action<System.IntPtr>) NetFrameWorkNetSystemWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragButton), (System.Action<System.IntPtr>) DragButtonWrap.__Register);
		            translator.DelayWrapLoader(typeof(PointerButton), (System.Action<System.IntPtr>) PointerButtonWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragArea), (System.Action<System.IntPtr>) DragAreaWrap.__Register);
		            translator.DelayWrapLoader(typeof(PlatformWork.MultiPlatform), (System.Action<System.IntPtr>) PlatformWorkMultiPlatformWrap.__Register);
		            translator.DelayWrapLoader(typeof(NetFrameWork.WebRequest), (System.Action<System.IntPtr>) NetFrameWorkWebRequestWrap.__Register);
		            translator.DelayWrapLoader(typeof(RecordMgr), (System.Action<System.IntPtr>) RecordMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(CaptureMgr), (System.Action<System.IntPtr>) CaptureMgrWrap.__Register);
		            translator.DelayWrapLoader(typeof(CaptureTexture), (System.Action<System.IntPtr>) CaptureTextureWrap.__Register);
		            translator.DelayWrapLoader(typeof(BuglyAgent), (System.Action<System.IntPtr>) BuglyAgentWrap.__Register);
		            translator.DelayWrapLoader(typeof(UnityEngine.ImageConversion), (System.Action<System.IntPtr>) UnityEngineImageConversionWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.UnityFactory), (System.Action<System.IntPtr>) DragonBonesUnityFactoryWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.UnityArmatureComponent), (System.Action<System.IntPtr>) DragonBonesUnityArmatureComponentWrap.__Register);
		            translator.DelayWrapLoader(typeof(DragonBones.DragonBoneEventDispatcher), (System.Action<System.IntPtr>) DragonBonesDragonBoneEventDispatcherWrap.__Register);
		            translator.DelayWrapLoader(typeof(AnsycImage), (System.Action<System.IntPtr>) AnsycImageWrap.__Register);
		            translator.DelayWrapLoader(typeof(TableViewItem), (System.Action<System.IntPtr>) TableViewItemWrap.__Register);
		            translator.DelayWrapLoader(typeof(TableView), (System.Action<System.IntPtr>) TableViewWrap.__Register);
		            // This wraps a project extension class in the DG.Tweening namespace. Its name
		            // must stay exactly as declared, or this typeof will not compile.
		            translator.DelayWrapLoader(typeof(DG.Tweening.MelsarelExtension.DOTweenExteion), (System.Action<System.IntPtr>) DGTweeningMelsarelExtensionDOTweenExteionWrap.__Register);
				    // Lets a script table stand in wherever C# expects an IEnumerator, so scripts
				    // can supply enumerator objects, for example to start a coroutine. This is a
				    // bridge for an interface, not a type wrapper, so it goes through
				    // AddInterfaceBridgeCreator and not DelayWrapLoader. The bridge is built only
				    // when a table is converted to IEnumerator.
				    translator.AddInterfaceBridgeCreator(typeof(System.Collections.IEnumerator), SystemCollectionsIEnumeratorBridge.__Create);
        }
		));
        }
    }
    
}

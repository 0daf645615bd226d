/*
 * Declares, as static lists found through their attributes, which types and members the xLua
 * binding generator works with. Types in the two LuaCallCSharp lists get wrappers so Lua scripts
 * can call them. Types in the CSharpCallLua list get adapters so C# can hold Lua functions or
 * tables as those delegate and interface types. The BlackList names members the wrappers leave
 * out. The lists only shape generated code, so edits reach the wrappers only when generation runs
 * again.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The class holds no logic; its only members are the four static lists, each built by its field
/// initializer.
/// </summary>
public static class LuaGenConfig
{
    /// <summary>
    /// Engine, tween, DragonBones and system types that Lua may call into. Generic types appear
    /// only as closed instantiations such as List&lt;int&gt; and List&lt;LuaTable&gt;, because
    /// wrappers are made per concrete type; another element type needs its own entry. Extension
    /// classes such as ShortcutExtensions are listed so their methods can be bound.
    /// System.Action&lt;string&gt; and ScreenOrientation also sit in CSharpCallLua: here they are
    /// exposed for Lua to use, there they get adapters. GenFlag.No is the attribute's default flag.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static List<Type> LuaCallCSharp = new List<Type>() {
     typeof(System.Object),
    typeof(System.Array),
    typeof(System.Convert),
    typeof(DG.Tweening.Tween),
    typeof(DG.Tweening.ShortcutExtensions),
    typeof(DG.Tweening.ShortcutExtensions43),
    typeof(DG.Tweening.ShortcutExtensions46),
    typeof(DG.Tweening.ShortcutExtensions50),
    typeof(DG.Tweening.EaseFactory),
    typeof(DG.Tweening.Sequence),
    typeof(DG.Tweening.DOVirtual),
    typeof(DG.Tweening.Tweener),
    typeof(DG.Tweening.TweenExtensions),
    typeof(DG.Tweening.TweenParams),
    typeof(DG.Tweening.TweenSettingsExtensions),
    typeof(DG.Tweening.DOTween),
    typeof(UnityEngine.Application),
    typeof(UnityEngine.Mathf),
    typeof(UnityEngine.Camera),
    typeof(UnityEngine.LayerMask),
    typeof(UnityEngine.RaycastHit),
    typeof(UnityEngine.Sprite),
    typeof(UnityEngine.Texture2D),
    typeof(UnityEngine.Vector2),
    typeof(UnityEngine.Vector3),
    typeof(UnityEngine.Vector4),
    typeof(UnityEngine.Quaternion),
    typeof(UnityEngine.Color),
    typeof(UnityEngine.Color32),
    typeof(UnityEngine.Ray),
    typeof(UnityEngine.Rect),
    typeof(UnityEngine.Object),
    typeof(UnityEngine.GameObject),
    typeof(UnityEngine.Component),
    typeof(UnityEngine.Transform),
    typeof(UnityEngine.RectTransform),
    typeof(UnityEngine.RectTransformUtility),
    typeof(UnityEngine.MonoBehaviour),
    typeof(UnityEngine.AssetBundle),
    typeof(UnityEngine.AudioClip),
    typeof(UnityEngine.AudioSource),
    typeof(UnityEngine.Material),
    typeof(UnityEngine.Time),
    typeof(UnityEngine.Animation),
    typeof(UnityEngine.Animator),
    typeof(UnityEngine.QualitySettings),
    typeof(UnityEngine.WWW),
    typeof(UnityEngine.AssetBundleCreateRequest),
    typeof(UnityEngine.Shader),
    typeof(UnityEngine.TextAsset),
    typeof(UnityEngine.Screen),
    typeof(UnityEngine.ScreenOrientation),
    typeof(UnityEngine.SleepTimeout),
    typeof(DragonBones.EventObject),
    typeof(DragonBones.AnimationState),
    typeof(DragonBones.Animation),
    typeof(DragonBones.Armature),
    typeof(UnityEngine.UI.Image),
    typeof(System.Collections.Generic.List<int>),
    typeof(System.Collections.Generic.List<XLua.LuaTable>),
    typeof(System.BitConverter),
    typeof(System.Action<string>),
    typeof(System.IO.MemoryStream),
    typeof(UnityEngine.TextMesh),
    typeof(UnityEngine.Renderer),
    typeof(UnityEngine.Canvas),
    typeof(UnityEngine.UI.GraphicRaycaster),
    };

    /// <summary>
    /// A second list with the same attribute, holding the program's own types plus a few
    /// DragonBones and Unity ones; the generator gathers every attributed list, so the split only
    /// affects grouping. NetFrameWork.NetSystem is exposed here, yet its OnDisable member stays
    /// hidden through the BlackList below.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static List<Type> LuaCallCSharpCore = new List<Type>() {
     typeof(NetFrameWork.NetSystem),
    typeof(AssetBundleMgr),
    typeof(FileUpdateMgr),
    typeof(BinaryDataReader),
    typeof(Config),
    typeof(DragButton),
    typeof(PointerButton),
    typeof(DragArea),
    typeof(PlatformWork.MultiPlatform),
    typeof(NetFrameWork.WebRequest),
    typeof(RecordMgr),
    typeof(CaptureMgr),
    typeof(CaptureTexture),
    typeof(BuglyAgent),
    typeof(DESEncrypt),
    typeof(UnityEngine.ImageConversion),
    typeof(DragonBones.UnityFactory),
    typeof(DragonBones.UnityArmatureComponent),
    typeof(DragonBones.DragonBoneEventDispatcher),
    };

    /// <summary>
    /// Delegate, interface and enum types that C# code may receive from Lua. A Lua function becomes
    /// a delegate through code generated for its exact listed type, so Action&lt;bool, int,
    /// string&gt; and Action&lt;bool, int, float&gt; are separate entries, and a new callback
    /// signature needs its own line. Interfaces such as IEnumerator get a bridge so a Lua table can
    /// stand in for them.
    /// </summary>
    [XLua.CSharpCallLua]
    public static List<Type> CSharpCallLua = new List<Type>() {
     typeof(System.Action),
    typeof(DG.Tweening.TweenCallback),
    typeof(DG.Tweening.EaseFunction),
    typeof(DG.Tweening.AutoPlay),
    typeof(DG.Tweening.AxisConstraint),
    typeof(DG.Tweening.Ease),
    typeof(DG.Tweening.LogBehaviour),
    typeof(DG.Tweening.LoopType),
    typeof(DG.Tweening.PathMode),
    typeof(DG.Tweening.PathType),
    typeof(DG.Tweening.RotateMode),
    typeof(DG.Tweening.ScrambleMode),
    typeof(DG.Tweening.TweenType),
    typeof(DG.Tweening.UpdateType),
    typeof(System.Func<Double, Double, Double>),
    typeof(System.Func<string, DragonBones.EventObject>),
    typeof(System.Action<string>),
    typeof(System.Action<Double>),
    typeof(System.Action<bool>),
    typeof(System.Action<bool, int, string>),
    typeof(System.Action<bool, int, float>),
    typeof(System.Action<UnityEngine.GameObject, int>),
    typeof(System.Action<UnityEngine.WWW>),
    typeof(System.Action<UnityEngine.WWW, string>),
    typeof(System.Action<FileUpdateMgr.Down_www, string>),
    typeof(System.Action<string, int, bool, byte[]>),
    typeof(DragonBones.ListenerDelegate<DragonBones.EventObject>),
    typeof(UnityEngine.Events.UnityAction),
    typeof(UnityEngine.Events.UnityAction<bool>),
    typeof(UnityEngine.Events.UnityAction<float>),
    typeof(UnityEngine.Events.UnityAction<string>),
    typeof(UnityEngine.Events.UnityAction<UnityEngine.Vector2>),
    typeof(UnityEngine.Events.UnityAction<UnityEngine.Vector3>),
    typeof(System.Collections.IEnumerator),
    typeof(NetFrameWork.NetStateEvent),
    typeof(NetFrameWork.ReceiveDataEvent),
    typeof(NetFrameWork.ENetConnectState),
    typeof(UnityEngine.WrapMode),
    typeof(UnityEngine.ScreenOrientation),
    typeof(UnityEngine.RenderMode),
    };

    /// <summary>
    /// Members left out of the generated wrappers. Each inner list holds the full type name and the
    /// member name, then, when present, the full names of the parameter types, which pick one
    /// overload. For example, the first FileInfo entry hides only the GetAccessControl overload
    /// taking AccessControlSections.
    /// </summary>
    [XLua.BlackList]
    public static List<List<string>> BlackList = new List<List<string>>()  {
        new List<string>(){"UnityEngine.WWW", "movie"},
        new List<string>(){"UnityEngine.Texture2D", "alphaIsTransparency"},
        new List<string>(){"UnityEngine.Security", "GetChainOfTrustValue"},
        new List<string>(){"UnityEngine.CanvasRenderer", "onRequestRebuild"},
        new List<string>(){"UnityEngine.Light", "areaSize"},
        new List<string>(){"UnityEngine.AnimatorOverrideController", "PerformOverrideClipListCleanup"},
        new List<string>(){"UnityEngine.Application", "ExternalEval"},
        new List<string>(){"UnityEngine.Application", "isWebPlayer"},
        new List<string>(){"UnityEngine.Application", "srcValue"},
        new List<string>(){"UnityEngine.GameObject", "networkView"},
        new List<string>(){"UnityEngine.Component", "networkView"},
        new List<string>(){"System.IO.FileInfo", "GetAccessControl", "System.Security.AccessControl.AccessControlSections"},
        new List<string>(){"System.IO.FileInfo", "SetAccessControl", "System.Security.AccessControl.FileSecurity"},
        new List<string>(){"System.IO.DirectoryInfo", "GetAccessControl", "System.Security.AccessControl.AccessControlSections"},
        new List<string>(){"System.IO.DirectoryInfo", "SetAccessControl", "System.Security.AccessControl.DirectorySecurity"},
        new List<string>(){"System.IO.DirectoryInfo", "CreateSubdirectory", "System.String", "System.Security.AccessControl.DirectorySecurity"},
        new List<string>(){"System.IO.DirectoryInfo", "Create", "System.Security.AccessControl.DirectorySecurity"},
        new List<string>(){"UnityEngine.MonoBehaviour", "runInEditMode"},
        new List<string>(){"NetFrameWork.NetSystem", "OnDisable"},
    };
}

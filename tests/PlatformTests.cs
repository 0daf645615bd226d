/*
 * Checks MultiPlatform's calls from Lua as AndroidJavaObject.calls records them, and the answers
 * that return when Lua calls UnitySendMessage on the UnityPlayer class, which delivers a message
 * to a GameObject by name. The constructor makes a Main Camera object's MultiPlatform the Instance
 * and runs Prelude, which defines mp, the got list, cb to build callbacks that append kind=value,
 * and send. Calls turns the recorded Java calls into strings and Got joins what callbacks
 * received. PointerButton and BackgroundLoader are driven from the same LuaEnv.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PlatformWork;
using UnityEngine;
using XLua;
using Xunit;
using static TestSupport;

// The platform jobs' Lua surface: MultiPlatform against the Android stand-in (Lua plays the native side
// through UnitySendMessage), PointerButton and the Armature through their wrappers, BackgroundLoader.
[Collection("engine")]
public class PlatformTests : EngineTest
{
  /// <summary>
  /// got is a global table, so Got and later chunks see what callbacks appended.
  /// </summary>
  const string Prelude = @"
mp = CS.PlatformWork.MultiPlatform.Instance
got = {}
function cb(kind) return function(s) got[#got + 1] = kind .. '=' .. s end end
function send(obj, method, msg)
  CS.UnityEngine.AndroidJavaClass('com.unity3d.player.UnityPlayer'):CallStatic('UnitySendMessage', obj, method, msg)
end
";

  /// <summary>
  /// A LuaEnv of its own, disposed after base.Dispose.
  /// </summary>
  readonly LuaEnv env = new LuaEnv();

  public PlatformTests()
  {
    GameObject camera = new GameObject("Main Camera");
    // Answers below are addressed to this object by its name, Main Camera.
    camera.tag = "MainCamera";
    MultiPlatform.Instance = camera.AddComponent<MultiPlatform>();
    env.DoString(Prelude);
  }

  public override void Dispose()
  {
    // Cleared first because the function it may hold belongs to env.
    LuaManager.s_luaEvent = null;
    base.Dispose();
    env.Dispose();
  }

  /// <summary>
  /// Gives the chunk's first return value, or null when it returns nothing.
  /// </summary>
  object Lua(string chunk) { return env.DoString(chunk).FirstOrDefault(); }

  string Got() { return (string)Lua("return table.concat(got, ' ')"); }

  // The calls since the engine was reset, one "class method arg,arg" each; for the activity, the class
  // is left out and so is the new activity object that each bridge call makes.
  static List<string> Calls()
  {
    bool activity(string c) { return c == Bridge_android.activity_name; }
    // The recorded list is read under a lock on itself.
    lock (AndroidJavaObject.calls)
      return AndroidJavaObject.calls.Where(c => c.method != "UnitySendMessage" && !(activity(c.className) && c.method == "<init>")).Select(c =>
        (activity(c.className) ? "" : c.className + " ") + c.method + " " +
        string.Join(",", c.args.Select(a => a is AndroidJavaObject o ? "<" + o.className + ">" : a))).ToList();
  }

  [Fact]
  public void PlatformCallsReachAndroidAsTheBridgePassesThem()
  {
    // Each call returns true when given a callback, unlike the nil cases in the last test.
    Assert.Equal(true, Lua(@"
return mp:thirdPartyLogin(mp.WECHAT, cb('login')) and mp:thirdPartyLogout(mp.QQ, cb('logout'))
  and mp:thirdPartyRoleInfo(mp.HW, '{""lv"":3}', cb('role')) and mp:thirdPartyVerified(mp.VIVO, cb('ver'))
  and mp:shareToTarget(mp.WECHAT_CIRCLE, cb('share'), 'title', 'text', nil, nil, true)
  and mp:shareToTarget(mp.WECHAT, cb('share'), 't', 'c', 'http://u', 'a.png', false)
  and mp:thirdPartyPay(mp.WECHAT, '{""fee"":1}', cb('pay')) and mp:alipayPay('order', cb('ali')) and mp:alipayAuth('auth', cb('auth'))"));
    Lua(@"mp:copyToClipboard('hi'); mp:getClipboard(); mp:getBatteryLevel(cb('b')); mp:getSignedState(cb('s'))
mp:requestLocation(cb('l')); mp:metersBetweenLocation('{}'); mp:startRecord('r.amr', 8000, cb('r')); mp:stopRecord(); mp:cancelRecord()
mp:openBrowser('http://127.0.0.1/'); mp:gotoApp('com.x', '{}'); mp:getStartData(); mp:openVideo('v.mp4'); mp:openVideo('v.mp4', 2)
mp:getMachineId(); mp:checkPackInfo('com.x'); mp:getOldPlatformUserInfo()
mp:thirdPartyConfigWeb(mp.WECHAT, nil); mp:thirdPartyConfigAmap(mp.AMAP, nil)");
    Assert.Equal(true, Lua("return mp:InstallBundle('/tmp/a.apk')"));
    // Each bridge call passes the platform constant, any payload, and the name of the method the
    // answer comes back to; getMachineId goes out as getUUID, the config calls send the settings
    // as JSON, and InstallBundle's steps end in startActivity.
    Assert.Equal(new[] {
      "thirdPartyLogin 0,thirdPartyLoginCall", "thirdPartyLogout 4,thirdPartyLogoutCall",
      "thirdPartyRoleInfo 8,{\"lv\":3},thirdPartyRoleInfoCall", "thirdPartyVerified 7,thirdPartyVerifiedCall",
      "shareToTarget 1,title,text,,,true,shareToTargetCall", "shareToTarget 0,t,c,http://u,a.png,false,shareToTargetCall",
      "thirdPartyPay 0,{\"fee\":1},thirdPartyPayCall", "AlipayPay order", "AlipayAuth auth",
      "copyToClipboard hi", "getClipboard ", "getBatteryLevel getBatteryLevelCall", "getSignedState getSignedStateCall",
      "requestLocation requestLocationCall", "metersBetweenLocation {}", "startRecord r.amr,8000", "stopRecord ", "cancelRecord ",
      "openBrowser http://127.0.0.1/", "gotoApp com.x,{}", "getStartData ", "openVideo v.mp4", "openVideo v.mp4,2",
      "getUUID ", "checkPackInfo com.x", "getOldPlatformUserInfo ",
      "thirdPartyConfig 0," + JsonUtility.ToJson(MultiPlatform.WeChat), "thirdPartyConfig 2," + JsonUtility.ToJson(MultiPlatform.amapCfg),
      "com.unity3d.player.UnityPlayer currentActivity ", "java.lang.Object getApplicationContext ", "java.lang.Object getPackageName ",
      "android.content.Intent ACTION_VIEW ", "android.content.Intent <init> ", "android.content.Intent FLAG_ACTIVITY_NEW_TASK ", "android.content.Intent FLAG_GRANT_READ_URI_PERMISSION ",
      "java.io.File <init> /tmp/a.apk",
      "android.support.v4.content.FileProvider getUriForFile <java.lang.Object>,.FileProvider,<java.io.File>",
      "android.content.Intent setDataAndType <java.lang.Object>,application/vnd.android.package-archive",
      "android.content.Intent addFlags 0", "android.content.Intent addFlags 0", "java.lang.Object startActivity <android.content.Intent>",
    }, Calls());
    Assert.Contains("AppID", JsonUtility.ToJson(MultiPlatform.WeChat));
    // Nothing answered, so no callback ran.
    Assert.Equal("", Got());
  }

  [Fact]
  public void NativeAnswersReachLuaThroughMainCamera()
  {
    GameObject init = new GameObject("Init");
    // The Init object receives onReceivePlatformMessage and passes it to s_luaEvent as
    // EVENT_RECEIVE_PLATFORM_MSG.
    init.AddComponent<Init>();
    LuaManager.s_luaEvent = (LuaFunction)Lua("return function(name, msg) got[#got + 1] = name .. '=' .. msg end");
    Lua(@"mp:thirdPartyLogin(mp.WECHAT, cb('login')); mp:setToastEvent(cb('toast')); mp:getBatteryLevel(cb('battery'))
send('Main Camera', 'thirdPartyLoginCall', '{""code"":1}'); send('Main Camera', 'thirdPartyLoginCall', '{""code"":2}')
send('Main Camera', 'g_NativeToast', 'a'); send('Main Camera', 'g_NativeToast', 'b')
send('Main Camera', 'getBatteryLevelCall', '80'); send('Main Camera', 'getBatteryLevelCall', '79')
send('Init', 'onReceivePlatformMessage', 'push')");
    // The login answer is taken once, so code 2 is dropped; toasts and battery levels arrive each
    // time.
    Assert.Equal("login={\"code\":1} toast=a toast=b battery=80 battery=79 EVENT_RECEIVE_PLATFORM_MSG=push", Got());
  }

  [Fact]
  public void PointerButtonWrapperFiresListenersWhileValid()
  {
    // Each listener fires once while valid; with IsValid false nothing fires, and after the Remove
    // calls nothing does either, so every count stays 1.
    Assert.Equal("1 1 1 1 false", Lua(@"
local n = {0, 0, 0, 0}
local b = CS.UnityEngine.GameObject('button'):AddComponent(typeof(CS.PointerButton))
b:AddPointerDownListener(function() n[1] = n[1] + 1 end); b:AddPointerUpListener(function() n[2] = n[2] + 1 end)
b:AddPointerEnterListener(function() n[3] = n[3] + 1 end); b:AddPointerExitListener(function() n[4] = n[4] + 1 end)
b:OnPointerDown(nil); b:OnPointerUp(nil); b:OnPointerEnter(nil); b:OnPointerExit(nil)
b.IsValid = false
b:OnPointerDown(nil); b:OnPointerUp(nil); b:OnPointerEnter(nil); b:OnPointerExit(nil)
local valid = b.IsValid
b.IsValid = true
b:RemovePointerDownAllListeners(); b:RemovePointerUpAllListeners(); b:RemovePointerEnterAllListeners(); b:RemovePointerExitAllListeners()
b:OnPointerDown(nil); b:OnPointerUp(nil); b:OnPointerEnter(nil); b:OnPointerExit(nil)
return table.concat(n, ' ') .. ' ' .. tostring(valid)"));
  }

  [Fact]
  public void BackgroundLoaderWorksOffThreadThenCallsBackOnMainWithKey()
  {
    int main = Thread.CurrentThread.ManagedThreadId;
    // StartLoad returns true; the work records its thread id, and the callback reports the key,
    // its own thread and the worker's.
    Assert.Equal(true, Lua(@"
local Thread = CS.System.Threading.Thread
return CS.BackgroundLoader.Instance:StartLoad(function() worker = Thread.CurrentThread.ManagedThreadId; Thread.Sleep(50) end,
  function(key) done = key .. ' ' .. Thread.CurrentThread.ManagedThreadId .. ' ' .. tostring(worker) end)"));
    StepUntil(() => Lua("return done") != null);
    string[] done = ((string)Lua("return done")).Split(' ');
    // The key is a positive number; the callback runs on the test's thread, the work on another.
    Assert.True(long.Parse(done[0]) > 0);
    Assert.Equal(main.ToString(), done[1]);
    Assert.NotEqual(main.ToString(), done[2]);
    // Work that throws still ends with its callback.
    string failed = null;
    // Work that throws still gets its callback with a key.
    Assert.True(BackgroundLoader.Instance.StartLoad(() => throw new System.InvalidOperationException("work fails"), key => failed = key));
    StepUntil(() => failed != null);
  }

  [Fact]
  public void NativeCallbacksAreOneShotUntilAskedAgain()
  {
    Lua(@"mp:thirdPartyLogout(0, cb('logout')); mp:thirdPartyRoleInfo(0, '', cb('role')); mp:thirdPartyVerified(0, cb('ver'))
mp:shareToTarget(0, cb('share'), 't', 'c', 'u', 'i', false); mp:thirdPartyPay(0, '', cb('pay')); mp:alipayPay('', cb('ali'))
mp:alipayAuth('', cb('auth')); mp:startRecord('r', 8000, cb('rec'))
for _, m in ipairs({'thirdPartyLogoutCall', 'thirdPartyRoleInfoCall', 'thirdPartyVerifiedCall', 'shareToTargetCall',
    'thirdPartyPayCall', 'alipayPayCallback', 'alipayAuthCallback', 'g_NativeRecord'}) do
  send('Main Camera', m, '1'); send('Main Camera', m, '2')
end
mp:thirdPartyPay(0, '', cb('pay')); send('Main Camera', 'thirdPartyPayCall', '3')");
    // Each callback takes only the first answer; asking for a payment again re-arms it, so the
    // later '3' arrives.
    Assert.Equal("logout=1 role=1 ver=1 share=1 pay=1 ali=1 auth=1 rec=1 pay=3", Got());
  }

  [Fact]
  public void NilCallbackAsksNothing()
  {
    // With a nil callback these calls return false and reach no Java class, so nothing is
    // recorded.
    Assert.Equal(false, Lua(@"return mp:thirdPartyLogin(0, nil) or mp:thirdPartyLogout(0, nil) or mp:thirdPartyRoleInfo(0, '', nil)
  or mp:thirdPartyVerified(0, nil) or mp:shareToTarget(0, nil, 't', 'c', 'u', 'i', false) or mp:thirdPartyPay(0, '', nil)
  or mp:alipayPay('', nil) or mp:alipayAuth('', nil)"));
    Assert.Empty(AndroidJavaObject.calls);
    // The kinds that always reach the native side send an empty method name: nothing is called back.
    Lua(@"mp:getBatteryLevel(cb('b')); mp:getBatteryLevel(nil); mp:requestLocation(nil); mp:getSignedState(nil)
send('Main Camera', 'getBatteryLevelCall', '1'); send('Main Camera', 'requestLocationCall', '1'); send('Main Camera', 'getSignedStateCall', '1')");
    // The nil getBatteryLevel goes out with an empty method name, and afterwards not even the
    // callback from the first call hears the answer, so got stays empty.
    Assert.Equal(new[] { "getBatteryLevel getBatteryLevelCall", "getBatteryLevel ", "requestLocation ", "getSignedState " }, Calls());
    Assert.Equal("", Got());
  }
}

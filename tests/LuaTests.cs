/*
 * Runs Lua through LuaManager's shared LuaEnv to check that modules load from encrypted, zipped
 * bundles under the asset bundle folder, that Lua reaches C# types through their wrappers, and
 * that C# failures arrive in Lua as errors. The constructor points streamingAssetsPath at dir and
 * calls DESEncrypt.Init before taking the environment, so bundles written here are read back with
 * the same cipher. Scripts report results through Config values or Lua assert. Dispose reloads
 * Config after the base cleanup so later tests see the files again, not the values scripts set in
 * memory.
 */
using System;
using System.IO;
using UnityEngine;
using XLua;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class LuaTests : EngineTest
{
  /// <summary>
  /// The environment belongs to LuaManager, so Dispose leaves it open.
  /// </summary>
  readonly LuaEnv env;

  public LuaTests()
  {
    Application.streamingAssetsPath = dir;
    DESEncrypt.Init();
    env = LuaManager.Instance.luaEnv;
  }

  public override void Dispose()
  {
    base.Dispose();
    Config.Load();
  }

  // A bundle as the engine stand-in reads it: a ZIP of one entry, after DESEncrypt.
  void WriteLuaBundle(string bundle, string entry, string code)
  {
    // Bundle names carry subfolders such as main/lua, so the folder is created before the file is
    // written.
    string path = Path.Combine(AssetBundleUtility.GetAssetBundleFolder(), bundle);
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    File.WriteAllBytes(path, DESEncrypt.DesEncrypt(Zip(entry, code)));
  }

  void Run(string chunk)
  {
    // $DIR becomes dir with forward slashes, so Lua string literals do not take its backslashes as
    // escapes.
    env.DoString(chunk.Replace("$DIR", dir.Replace("\\", "/")), "test");
  }

  [Fact]
  public void ScriptRequiredFromABundleReachesCSharpAndGetsEvents()
  {
    // The module named main/lua/luatest in require below is found in this bundle,
    // main/lua/luatest.u3d, through its entry luatest.lua.
    WriteLuaBundle("main/lua/luatest.u3d", "luatest.lua", @"
      local M = {}
      function M.start()
        CS.Config.SetValue('lua.k', 'v')
        local go = CS.UnityEngine.GameObject('x')
        local item = go:AddComponent(typeof(CS.TableViewItem))
        item.Index = 3
        local s1 = CS.StringUtility.Substring('ab,cd', 0, 2)
        local s2, nextPos = CS.StringUtility.Substring('ab,cd', 0, 5, ',', 0)
        CS.Config.SetValue('lua.result', table.concat({ CS.Config.GetValue('lua.k'), go.name,
          item.Index, s1, s2, nextPos,
          CS.NetFrameWork.ENetConnectState.ConnectOK, tostring(CS.NetInterface.Instance ~= nil),
          CS.DownLoadItemManager.TimeOut }, ' '))
      end
      function M.onevent(name, arg) CS.Config.SetValue('lua.event', name .. ' ' .. tostring(arg)) end
      return M");
    // As Init joins LuaManager: a script env over the globals, main required into it, functions read back.
    LuaTable scriptEnv = env.NewTable();
    // With __index set to the globals, the chunk reads CS and require from the globals while its
    // own assignments to start and onevent stay in scriptEnv.
    LuaTable meta = env.NewTable();
    meta.Set("__index", env.Global);
    scriptEnv.SetMetaTable(meta);
    // Disposing releases only this C# reference; scriptEnv still holds the metatable on the Lua
    // side.
    meta.Dispose();
    // Passing scriptEnv as the chunk's environment is what puts start and onevent into it, where
    // Get reads them back.
    env.DoString("local m = require 'main/lua/luatest' start, onevent = m.start, m.onevent", "MainEntry", scriptEnv);
    scriptEnv.Get<Action>("start")();
    // s_luaEvent is set only around the send and cleared before scriptEnv goes, so no later event
    // calls into a disposed table.
    LuaManager.s_luaEvent = scriptEnv.Get<LuaFunction>("onevent");
    LuaManager.SendEventToLua("EVENT_APP_FOCUS", true);
    LuaManager.s_luaEvent = null;
    scriptEnv.Dispose();

    // Traced: 'v' from lua.k, 'x' the object's name, Index 3, 'ab' from the range 0 to 2, 'ab'
    // again with next position 3 when the token stops at ',', ConnectOK as 1, an existing
    // NetInterface.Instance, and TimeOut 20.
    Assert.Equal("v x 3 ab ab 3 1 true 20", Config.GetValue("lua.result"));
    Assert.Equal("EVENT_APP_FOCUS true", Config.GetValue("lua.event"));

    // A module in no bundle is left to Lua's other searchers.
    File.WriteAllText(Path.Combine(dir, "plain.lua"), "return 'plain'");
    // Prepending dir to package.path lets the standard file searcher find plain.lua once the
    // bundle lookup has nothing.
    Run(@"package.path = '$DIR/?.lua;' .. package.path
      assert(require('plain') == 'plain')");
  }

  [Fact]
  public void WrappersBindTheirTypesForLua()
  {
    Run(@"
      local go = CS.UnityEngine.GameObject('net')
      local net = go:AddComponent(typeof(CS.NetFrameWork.NetSystem))
      CS.NetFrameWork.NetSystem.Instance = net
      assert(CS.NetFrameWork.NetSystem.Instance == net and net.gameObject == go)
      assert(CS.NetFrameWork.NetSystem.c_MaxPacketSize == 65535)
      assert(not pcall(function() return net.OnDisable end))
      local got
      net:SetReceiveData(function(sr) got = { sr:Length(), sr:Serialize(0) } end)
      net:RecieveLocalData('\0\0\0\0\7\0\0\0')
      assert(got[1] == 8 and got[2] == 7)
      local states = {}
      net:SetNetStateEvent(function(s) states[#states + 1] = s end)
      net:OnNetStateEvent(CS.NetFrameWork.ENetConnectState.ConnectError)
      assert(states[1] == CS.NetFrameWork.ENetConnectState.ConnectError)

      local arm = CS.DragonBones.Armature()
      arm.flipX = true
      arm.cacheFrameRate = 24
      local bone = CS.DragonBones.Bone()
      bone.name = 'head'
      arm:GetBones():Add(bone)
      assert(arm.flipX and arm.cacheFrameRate == 24 and arm:GetBone('head') == bone and arm:GetBone('tail') == nil)

      CS.CaptureTexture.Instance:TextureTwoTransToOne(CS.UnityEngine.Rect(0, 0, 4, 4), 'shot', 'png', '$DIR',
        nil, CS.UnityEngine.Rect(0, 0, 1, 1), '')
      assert(CS.CaptureTexture.IsRun)
      assert(CS.CaptureMgr.SaveTextureToPNG(CS.UnityEngine.Texture2D(2, 2), '$DIR/t.png'))
      CS.NetFrameWork.NetSystem.Instance = nil");
    // Three engine frames are enough for the capture to write shot.png and clear IsRun, which the
    // asserts below check.
    for (int i = 0; i < 3; i++) EngineHost.Step();
    Assert.True(File.Exists(Path.Combine(dir, "shot.png")));
    Assert.True(File.Exists(Path.Combine(dir, "t.png")));
    Assert.False(CaptureTexture.IsRun);
  }

  [Fact]
  public void CSharpExceptionsAndBadCallsAreLuaErrorsThatPcallCatches()
  {
    // Connecting to port 1 fails inside C# and reaches pcall as a 'c# exception' message; a wrong
    // argument to the Armature constructor and an error raised in a receive handler come back
    // through pcall the same way.
    Run(@"
      local net = CS.UnityEngine.GameObject('net'):AddComponent(typeof(CS.NetFrameWork.NetSystem))
      local ok, e = pcall(net.Connect, net, '127.0.0.1', 1, false)
      assert(not ok and e:find('c# exception', 1, true), e)
      ok, e = pcall(CS.DragonBones.Armature, 1)
      assert(not ok and e:find('invalid arguments to DragonBones.Armature constructor', 1, true))
      net:SetReceiveData(function() error('bad packet') end)
      ok, e = pcall(net.RecieveLocalData, net, '\0\0\0\0')
      assert(not ok and e:find('bad packet', 1, true))");
  }
}

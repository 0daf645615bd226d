/*
 * Drives a whole boot in the test engine: each test builds a scene with a tagged camera holding
 * MultiPlatform, a tagged Canvas and an Init component, then steps EngineHost frames. It judges
 * the result by the Debug log lines that logMessageReceived collects and by the files left in the
 * persistent folder. The game content either comes from an init.7z packed into StreamingAssets or
 * is laid, already unpacked, straight into the persistent folder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using static TestSupport;

// The boot through Init, and the rules it rests on: first run against a later run, log
// rotation, a missing main bundle, a damaged init.7z.
[Collection("engine")]
public class BootTests : EngineTest
{
  /// <summary>
  /// The main script stored in main.u3d. Each hook logs, so the tests read the call order from the
  /// log. lateUpdate quits when n reaches 3, which ends the run after three updates and leads to
  /// ondestroy. The expected 'config sample' line comes from __require with config.lua.
  /// </summary>
  const string MainLua = @"
local n = 0
function __require(name) CS.UnityEngine.Debug.Log('config ' .. require(name).name) end
function start() CS.UnityEngine.Debug.Log('start'); CS.LuaManager.Instance:LoadConfig() end
function update() n = n + 1; CS.UnityEngine.Debug.Log('update ' .. n) end
function lateUpdate() CS.UnityEngine.Debug.Log('lateUpdate ' .. n); if n == 3 then CS.UnityEngine.Application.Quit() end end
function onevent(name, v) CS.UnityEngine.Debug.Log('onevent ' .. name .. ' ' .. tostring(v)) end
function ondestroy() CS.UnityEngine.Debug.Log('ondestroy') end
";

  /// <summary>
  /// Every log line received: plain text for LogType.Log, otherwise prefixed with the type, so
  /// errors read as "Exception ..." and the tests match on that prefix.
  /// </summary>
  readonly List<string> logs = new List<string>();

  public BootTests()
  {
    Fresh();
    Application.persistentDataPath = Path.Combine(dir, "persistent");
    Application.streamingAssetsPath = Path.Combine(dir, "StreamingAssets");
    Directory.CreateDirectory(Application.persistentDataPath);
    Directory.CreateDirectory(Application.streamingAssetsPath);
    Application.logMessageReceived += (text, stack, type) => logs.Add(type == LogType.Log ? text : type + " " + text);
  }

  public override void Dispose()
  {
    Fresh();
    base.Dispose();
  }

  // The content of init.7z, laid in a folder: version files and File/Android.
  static void Lay(string folder, bool withMain = true)
  {
    string files = Path.Combine(folder, "File", "Android");
    Directory.CreateDirectory(Path.Combine(files, "main", "lua"));
    File.WriteAllText(Path.Combine(folder, "version.txt"), "1");
    File.WriteAllText(Path.Combine(folder, "version_origin.txt"), "1");
    File.WriteAllText(Path.Combine(files, "file.txt"), "");
    File.WriteAllBytes(Path.Combine(files, "Android"), Zip("assetbundlemanifest", "main/lua/main.u3d\nmain/lua/config.u3d\n"));
    File.WriteAllBytes(Path.Combine(files, "module_dependency.u3d"), Zip("module_dependency.txt", "main: main\n"));
    File.WriteAllBytes(Path.Combine(files, "main", "lua", "config.u3d"), Zip("config.lua", "return { name = 'sample' }"));
    // Without main.u3d the manifest still names it, which sets up the missing-bundle case.
    if (withMain) File.WriteAllBytes(Path.Combine(files, "main", "lua", "main.u3d"), Zip("main.lua", MainLua));
  }

  // Packs the content into StreamingAssets/init.7z with the 7z command; false when 7z is missing.
  bool Pack()
  {
    string content = Path.Combine(dir, "content");
    Lay(content);
    try {
      // 7z adds everything in the content folder, with paths relative to it because the working
      // directory is '.'; -bd turns off its progress indicator. Output is read to the end before
      // waiting, so a full pipe cannot stall the process. A Win32Exception, raised when there is
      // no 7z to start, gives false.
      Process p = Process.Start(new ProcessStartInfo("7z", "a -bd \"" + Path.Combine(Application.streamingAssetsPath, "init.7z") + "\" .") {
        WorkingDirectory = content, RedirectStandardOutput = true
      });
      p.StandardOutput.ReadToEnd();
      p.WaitForExit();
      return p.ExitCode == 0;
    } catch (System.ComponentModel.Win32Exception) {
      return false;
    }
  }

  static GameObject Scene()
  {
    GameObject camera = new GameObject("Main Camera");
    camera.tag = "MainCamera";
    camera.AddComponent<PlatformWork.MultiPlatform>();
    GameObject canvas = new GameObject("Canvas");
    canvas.tag = "Canvas";
    new GameObject("Init").AddComponent<Init>();
    return canvas;
  }

  [Fact]
  public void BootRunsMainLuaFromTheBundles()
  {
    // Without 7z the content is laid unpacked, so the boot and the Lua hooks are still tested, but
    // the unpack is not.
    if (!Pack()) Lay(Application.persistentDataPath);
    Scene();
    EngineHost.Run(10);

    Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "File", "Android", "main", "lua", "main.u3d")));
    Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "owned_modules.txt")));
    List<string> lua = logs.FindAll(l => l.StartsWith("start") || l.StartsWith("config") || l.StartsWith("update") || l == "ondestroy");
    Assert.Equal(new[] { "start", "config sample", "update 1", "update 2", "update 3", "ondestroy" }, lua);
    // Lines logged while n is still 0 are not counted and exactly three others must appear. The
    // next line requires lateUpdate 1 to come directly after update 1.
    Assert.Equal(3, logs.FindAll(l => l.StartsWith("lateUpdate ") && l != "lateUpdate 0").Count);
    Assert.Equal(logs.IndexOf("update 1") + 1, logs.IndexOf("lateUpdate 1"));
  }

  [Fact]
  public void LaterRunDoesNotUnpackMovesTheOldLogAndShowsTheLogo()
  {
    Lay(Application.persistentDataPath);
    string p = Application.persistentDataPath;
    // version.txt reads 7 and init.7z is three bytes that are not an archive; after the run
    // version.txt must still read 7, so no unpack replaced it.
    File.WriteAllText(p + "/version.txt", "7");
    File.WriteAllText(p + "/log.txt", "old run\n");
    File.WriteAllText(p + "/log2.txt", "older run\n");
    File.WriteAllBytes(Application.streamingAssetsPath + "/init.7z", new byte[] { 1, 2, 3 });
    string folder = AssetBundleUtility.GetAssetBundleFolder();
    Directory.CreateDirectory(folder + "/main/ui/login");
    File.WriteAllBytes(folder + "/main/ui/login/logo.u3d", Zip("logo.prefab", ""));
    GameObject canvas = Scene();
    new GameObject("splash").transform.SetParent(canvas.transform, false);

    // After one frame the splash child is gone and the logo prefab from logo.u3d is the canvas's
    // only child.
    EngineHost.Step();
    Assert.Equal(1, canvas.transform.childCount);
    Assert.Equal("logo", canvas.transform.GetChild(0).gameObject.name);
    EngineHost.Run(10);

    Assert.Equal("7", File.ReadAllText(p + "/version.txt"));
    // The last run's log.txt becomes log2.txt and the older one is dropped. The new log.txt holds
    // lines stamped with two-digit date and time fields.
    Assert.Equal("old run\n", File.ReadAllText(p + "/log2.txt"));
    Assert.Matches(@"\[\d\d-\d\d \d\d:\d\d:\d\d\]\[Log\] update 1", File.ReadAllText(p + "/log.txt"));
    Assert.Equal(new[] { "onevent EVENT_APP_FOCUS true", "onevent EVENT_APP_PAUSE false" }, logs.FindAll(l => l.StartsWith("onevent")));
    Assert.Contains("ondestroy", logs);
  }

  [Fact]
  public void MissingMainBundleStopsTheBootWithTheLoadersError()
  {
    Lay(Application.persistentDataPath, false);
    Scene();
    EngineHost.Step();
    EngineHost.Step();
    Assert.DoesNotContain(logs, l => l.StartsWith("start") || l.StartsWith("update"));
    // The loader's exception is logged and the main script's start never runs.
    Assert.Contains(logs, l => l.StartsWith("Exception") && l.Contains("module 'main/lua/main' not found"));
  }

  [Fact]
  public void DamagedArchiveEndsTheFirstRunUnpack()
  {
    File.WriteAllBytes(Application.streamingAssetsPath + "/init.7z", new byte[] { 1, 2, 3 });
    Scene();
    // With only three bytes for init.7z and an empty persistent folder, the first-run unpack must
    // end by logging a DirectoryNotFoundException within the bound of 3000.
    StepUntil(() => logs.Exists(l => l.StartsWith("Exception DirectoryNotFoundException")), 3000);
  }
}

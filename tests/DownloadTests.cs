/*
 * Exercises the update and download code through Lua calls against a loopback HttpListener whose
 * replies come from Answer. files holds bodies by path, first overrides a path once, fail forces a
 * status or a cut reply, and held paths wait on gate. The constructor resets the managers'
 * singletons and loads Handler. Lay writes local version 1 state and the server's state, and Lua
 * runs a chunk and steps frames until a closing log line. The tests then check the events, request
 * counts and files on disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using XLua;
using Xunit;
using static TestSupport;

// Hot update, full package, version check, modules, assets and the download manager, driven from Lua
// as the game drives them, against an update server on loopback (HttpListener).
[Collection("engine")]
public class DownloadTests : EngineTest
{
  /// <summary>
  /// __require drops the cached module first, so a config fetched by an update is required anew.
  /// onevent logs every argument through tostring, so absent values appear as nil in the expected
  /// lines. It answers EVENT_UPDATE_START by starting the update at once.
  /// </summary>
  const string Handler = @"
local D = CS.UnityEngine.Debug
FU, AB = CS.FileUpdateMgr.Instance, CS.AssetBundleMgr
function __require(name) package.loaded[name] = nil; D.Log('config ' .. require(name).name) end
function onevent(...)
  local t = {}
  for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
  D.Log(table.concat(t, ' '))
  if ... == 'EVENT_UPDATE_START' then FU:StartUpdate() end
end
";
  /// <summary>
  /// Each line is module: dependencies joined by |, so battle needs common and shop needs common
  /// and main. The same text goes into the local bundle and the server's module_dependency.txt.
  /// </summary>
  const string Deps = "main: main\nbattle: common\nshop: common|main\n";

  readonly List<string> logs = new List<string>();
  readonly HttpListener http = new HttpListener();
  readonly string url;
  // What the server holds by path; first: served once before files; fail: 404 (200: no body), or 0
  // to cut the answer short; held: answered only once the gate opens.
  readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(), first = new Dictionary<string, byte[]>();
  readonly Dictionary<string, int> fail = new Dictionary<string, int>();
  readonly HashSet<string> held = new HashSet<string>();
  /// <summary>
  /// Path and query of every request; both Answer and Hits lock it.
  /// </summary>
  readonly List<string> hits = new List<string>();
  readonly ManualResetEventSlim gate = new ManualResetEventSlim(false);
  readonly List<string> serverLines = new List<string>();

  public DownloadTests()
  {
    Fresh();
    // The singletons are cleared by reflection so each test gets fresh managers, and
    // DownLoadItemManager gets a new host object through go.
    Field(typeof(FileUpdateMgr), "instance").SetValue(null, null);
    Field(typeof(DownLoadItemManager), "s_Instance").SetValue(null, null);
    Field(typeof(DownLoadItemManager), "go").SetValue(null, new GameObject("download_item"));
    Init.is_updating = false;
    DownLoadItemManager.TimeOut = 1;
    DESEncrypt.Init();
    Application.persistentDataPath = dir + "/persistent";
    Application.streamingAssetsPath = dir + "/StreamingAssets";
    Application.logMessageReceived += (text, stack, type) => logs.Add(type == LogType.Log ? text : type + " " + text);
    PlatformWork.MultiPlatform.Instance = new GameObject("Main Camera").AddComponent<PlatformWork.MultiPlatform>();
    url = Serve(http, Answer);

    LuaEnv env = LuaManager.Instance.luaEnv;
    LuaTable meta = env.NewTable();
    meta.Set("__index", env.Global);
    // config falls back to the Lua globals through __index. s_luaEvent points at Handler's
    // onevent, so events raised from C# land in the log.
    LuaManager.Instance.config = env.NewTable();
    LuaManager.Instance.config.SetMetaTable(meta);
    env.DoString(Handler);
    LuaManager.s_luaEvent = env.Global.Get<LuaFunction>("onevent");
  }

  public override void Dispose()
  {
    // The gate opens before the listener stops, so handlers blocked on held paths can return.
    gate.Set();
    http.Stop();
    DownLoadItemManager.TimeOut = 20;
    Init.is_updating = false;
    base.Dispose();
  }

  readonly IDictionary loaded = (IDictionary)Field(typeof(AssetBundleMgr), "loadedAssetBundles").GetValue(null);

  void Answer(HttpListenerContext ctx)
  {
    string path = ctx.Request.Url.AbsolutePath;
    byte[] body;
    int code;
    lock (hits) hits.Add(ctx.Request.Url.PathAndQuery);
    if (held.Contains(path)) gate.Wait();
    lock (files) {
      // A fail entry of 0 promises 9 bytes, sends 1 and aborts, so the client sees a cut reply.
      // Paths with no entry leave code at 0. A code of 404 or 200 wins over any body in files, and
      // 200 sends no body.
      if (fail.TryGetValue(path, out code) && code == 0) {
        ctx.Response.ContentLength64 = 9;
        ctx.Response.OutputStream.Write(new byte[1], 0, 1);
        ctx.Response.Abort();
        return;
      }
      // A first body is served once and removed, so the next request for that path gets files.
      if (first.TryGetValue(path, out body)) first.Remove(path);
      else if (!files.TryGetValue(path, out body)) code = 404;
    }
    if (code != 0) ctx.Response.StatusCode = code;
    else ctx.Response.OutputStream.Write(body, 0, body.Length);
    ctx.Response.Close();
  }

  /// <summary>
  /// Counts hits equal to path or to path plus a query. With under, every hit starting with path
  /// counts, so "/" counts all requests.
  /// </summary>
  int Hits(string path, bool under = false) { lock (hits) return hits.Count(h => h == path || h.StartsWith(under ? path : path + "?")); }

  List<string> Events() { return logs.FindAll(l => l.StartsWith("EVENT_") || l.StartsWith("config ")); }

  // Runs Lua, then frames until a log line starts with one of until (by default the update's end).
  void Lua(string chunk, params string[] until)
  {
    if (until.Length == 0) until = new[] { "EVENT_UPDATE_END", "EVENT_UPDATE_ERROR" };
    // Only lines logged after this point count, so an end event from an earlier call cannot end
    // the wait.
    int from = logs.Count;
    LuaManager.Instance.DoString(chunk);
    StepUntil(() => logs.Skip(from).Any(l => until.Any(l.StartsWith)));
  }

  static string Md5(byte[] b) { return AssetBundleUtility.GetMd5ByBuffer(b); }

  string Local(string path) { return Application.persistentDataPath + "/File/Android/" + path; }

  // Bundles by threes (module, path, ZIP), a later one replacing an earlier one of its path: laid in
  // the local folder, or on the server LZMA-compressed. Gives the file.txt lines.
  List<string> Put(IEnumerable<object> bundles, bool server)
  {
    object[] b = bundles.ToArray();
    List<string> lines = new List<string>(), paths = new List<string>();
    for (int i = 0; i < b.Length; i += 3) {
      string path = (string)b[i + 1];
      byte[] raw = (byte[])b[i + 2], lz = Lzma(raw, raw.Length);
      if (server) {
        files["/" + path] = lz;
      } else {
        Directory.CreateDirectory(Path.GetDirectoryName(Local(path)));
        File.WriteAllBytes(Local(path), raw);
      }
      // Each line is module|MD5 of the raw bytes|path|raw length|MD5 of the LZMA body. The server
      // holds the LZMA body and the local folder holds the raw bytes.
      string line = b[i] + "|" + Md5(raw) + "|" + path + "|" + raw.Length + "|" + Md5(lz);
      // A later bundle with the same path replaces the earlier line at its old position.
      if (paths.Contains(path)) lines[paths.IndexOf(path)] = line;
      else { paths.Add(path); lines.Add(line); }
    }
    return lines;
  }

  // Local version 1 with the manifest, module_dependency and main/lua/config ('old') bundles and
  // local; the server's info.txt, module_dependency.txt, file.txt and bundles: the same and server.
  void Lay(string info, object[] local, object[] server, string manifest = "main/lua/config.u3d\nmodule_dependency.u3d\n", string serverManifest = null)
  {
    object[] common = { "", "Android", Zip("assetbundlemanifest", manifest), "", "module_dependency.u3d", Zip("module_dependency.txt", Deps),
      "main", "main/lua/config.u3d", Zip("config.lua", "return { name = 'old' }") };
    File.WriteAllLines(Local("file.txt"), Put(common.Concat(local), false));
    File.WriteAllText(Application.persistentDataPath + "/version.txt", "1");
    File.WriteAllText(Application.persistentDataPath + "/version_origin.txt", "1");
    AssetBundleMgr.Init();

    files["/info.txt"] = Encoding.UTF8.GetBytes(info);
    files["/module_dependency.txt"] = Encoding.UTF8.GetBytes(Deps);
    // The manifest entry is swapped only after the local copy is written, so the server's manifest
    // can differ from the local one.
    if (serverManifest != null) common[2] = Zip("assetbundlemanifest", serverManifest);
    serverLines.AddRange(Put(common.Concat(server), true));
    byte[] list = Encoding.UTF8.GetBytes(string.Join("\n", serverLines) + "\n");
    files["/file.txt"] = Lzma(list, list.Length);
  }

  [Fact]
  public void HotUpdateDownloadsWhatChangedAndLoadsIt()
  {
    byte[] config = Zip("config.lua", "return { name = 'new' }"), same = Zip("a.txt", "same");
    const string manifest = "main/lua/config.u3d\nmain/a.u3d\nmodule_dependency.u3d\n";
    Lay("status$1\nversion$2\ntimeout$3\n", new object[] { "main", "main/a.u3d", same, "main", "main/gone.u3d", Zip("g.txt", "g") },
      new object[] { "main", "main/lua/config.u3d", config, "main", "main/a.u3d", same, "battle", "battle/b.u3d", Zip("b.txt", "b") },
      manifest, manifest + "battle/b.u3d\n");
    Lua("FU:CheckUpdate('" + url + "', nil)");

    // serverLines[0] is the manifest line, and its fourth field is the raw length. The manifests
    // differ, so the download is the manifest plus the new config: two files. a.u3d has the same
    // MD5 and battle is not among the local modules, so neither is requested.
    int size = int.Parse(serverLines[0].Split('|')[3]) + config.Length;
    Assert.Equal(new[] {
      "EVENT_UPDATE_INFO_PROP status 1", "EVENT_UPDATE_INFO_PROP version 2", "EVENT_UPDATE_INFO_PROP timeout 3",
      "EVENT_UPDATE_START " + size + " nil", "EVENT_UPDATE_PROGRESS 0 2 " + size, "EVENT_UPDATE_PROGRESS 1 2 " + size,
      "EVENT_UPDATE_PROGRESS 2 2 " + size, "config new", "EVENT_UPDATE_END 2 nil true" }, Events());
    Assert.Equal(3, DownLoadItemManager.TimeOut);
    // Bundles are requested with v= set to the MD5 of the served LZMA body.
    Assert.Contains("/main/lua/config.u3d?v=" + Md5(files["/main/lua/config.u3d"]), hits);
    Assert.Equal(0, Hits("/main/a.u3d") + Hits("/battle/b.u3d"));
    Assert.Equal(config, File.ReadAllBytes(Local("main/lua/config.u3d")));
    Assert.False(File.Exists(Local("main/gone.u3d")));
    // The local file.txt becomes the server's list without battle's lines, and gone.u3d, which the
    // server lacks, is deleted.
    Assert.Equal(serverLines.Where(l => !l.StartsWith("battle")), File.ReadAllLines(Local("file.txt")));
    Assert.Equal("2", File.ReadAllText(Application.persistentDataPath + "/version.txt"));
    Assert.Contains("'new'", ((TextAsset)AssetBundleMgr.GetAsset("lua/config", null, "main")).text);

    logs.Clear();
    // A second check with a nil url reports 0 files at END, and the timeout property now comes
    // after END.
    Lua("FU:CheckUpdate(nil, nil)");
    Assert.Equal(new[] { "EVENT_UPDATE_INFO_PROP status 1", "EVENT_UPDATE_INFO_PROP version 2", "config new", "EVENT_UPDATE_END 0 nil", "EVENT_UPDATE_INFO_PROP timeout 3" }, Events());
  }

  [Fact]
  public void NewFullPackageIsDownloadedAndInstalled()
  {
    Lay("status$0\nbundle$2|" + url + "/game.apk\nversion$2\n", new object[0], new object[0]);
    files["/game.apk"] = Encoding.UTF8.GetBytes("apk");
    Lua("FU:CheckUpdate('" + url + "', nil)", "EVENT_NEW_BUNDLE_DOWNLOADED");

    // The package is saved under the MD5 of its url, passed to java.io.File and opened through
    // startActivity; module_dependency.txt is never fetched.
    string bundle = "2|" + url + "/game.apk", apk = Application.persistentDataPath + "/" + AssetBundleUtility.GetMd5ByUrl(url + "/game.apk");
    Assert.Equal(new[] { "EVENT_UPDATE_INFO_PROP status 0", "EVENT_UPDATE_INFO_PROP bundle " + bundle,
      "EVENT_NEW_BUNDLE_FOUND " + bundle, "EVENT_NEW_BUNDLE_DOWNLOADED " + bundle }, Events());
    Assert.Equal("apk", File.ReadAllText(apk));
    Assert.Contains(AndroidJavaObject.calls, c => c.className == "java.io.File" && c.method == "<init>" && (string)c.args[0] == apk);
    Assert.Contains(AndroidJavaObject.calls, c => c.method == "startActivity");
    Assert.Equal(0, Hits("/module_dependency.txt"));
  }

  [Fact]
  public void VersionCheckTellsServerAndLocalVersion()
  {
    Lay("status$1\nversion$3\n", new object[0], new object[0]);
    // The first info.txt reply equals the local version, so CheckUpdate changes nothing.
    // CheckIfNeedUpdate then sees 3 and reports the server version before the local one.
    first["/info.txt"] = Encoding.UTF8.GetBytes("version$1\n");
    Lua("FU:CheckUpdate('" + url + "', nil)");
    logs.Clear();
    Lua("FU:CheckIfNeedUpdate()", "EVENT_CHECK_UPDATE");
    Assert.Equal(new[] { "EVENT_CHECK_INFO_PROP status 1", "EVENT_CHECK_INFO_PROP version 3", "EVENT_CHECK_UPDATE 3 1" }, Events());
  }

  [Fact]
  public void ModulesAreAddedWithDependenciesAndRemoved()
  {
    byte[] ui = Zip("ui.txt", "ui"), tex = Zip("tex.txt", "tex");
    Lay("version$2\n", new object[0], new object[] { "battle", "battle/ui.u3d", ui, "common", "common/tex.u3d", tex, "battle", "battle/copy.u3d", tex,
      "shop", "shop/s.u3d", Zip("s.txt", "s") });
    first["/info.txt"] = Encoding.UTF8.GetBytes("version$1\n");
    Lua("FU:CheckUpdate('" + url + "', nil)");
    Lua("assert(AB.TryAddModule('battle') and not AB.TryAddModule('battle') and AB.HasModule('common'))");

    // Adding battle pulls in common: three files, counting the copy with tex's content, while shop
    // stays out.
    Assert.Equal("EVENT_UPDATE_END 3 battle false", Events()[^1]);
    Assert.Equal(ui, File.ReadAllBytes(Local("battle/ui.u3d")));
    Assert.Equal(tex, File.ReadAllBytes(Local("common/tex.u3d")));
    Assert.Equal(tex, File.ReadAllBytes(Local("battle/copy.u3d")));
    Assert.False(File.Exists(Local("shop/s.u3d")));
    string owned = Application.persistentDataPath + "/owned_modules.txt";
    Assert.Equal(new[] { "battle", "common" }, File.ReadAllLines(owned).OrderBy(m => m));

    Assert.True(AssetBundleMgr.DirectlyAddModule("shop"));
    Assert.False(AssetBundleMgr.DirectlyAddModule("shop"));
    Assert.False(AssetBundleMgr.RemoveModule("main"));
    Assert.True(AssetBundleMgr.HasModule("main"));
    // Removing battle deletes its own file but keeps common/tex, which only goes once shop, the
    // other module needing common, is removed too; main cannot be removed.
    Assert.True(AssetBundleMgr.RemoveModule("battle"));
    Assert.False(File.Exists(Local("battle/ui.u3d")));
    Assert.True(File.Exists(Local("common/tex.u3d")));
    Assert.Equal(new[] { "common", "shop" }, File.ReadAllLines(owned).OrderBy(m => m));
    Assert.True(AssetBundleMgr.RemoveModule("shop"));
    Assert.False(File.Exists(Local("common/tex.u3d")));
    Assert.True(File.Exists(Local("main/lua/config.u3d")) && AssetBundleMgr.HasModule("main"));
    Assert.False(AssetBundleMgr.HasModule("common"));
    Assert.Empty(File.ReadAllLines(owned));
  }

  [Fact]
  public void AssetsLoadWithCountedDependencies()
  {
    // In this manifest battle/ui.u3d depends on common/tex.u3d and main/m.u3d. m.u3d exists only
    // in the streaming folder, config.u3d in both, and the persistent copy is the one read.
    Lay("", new object[] { "battle", "battle/ui.u3d", Zip("hello.txt", "hi"), "common", "common/tex.u3d", Zip("t.txt", "t"),
      "main", "main/lua/config.u3d", Zip("config.lua", "persistent") }, new object[0],
      "battle/ui.u3d: common/tex.u3d|main/m.u3d\ncommon/tex.u3d\nmain/m.u3d\n");
    string streaming = AssetBundleUtility.GetStreamingAssetBundleFolder();
    Directory.CreateDirectory(streaming + "/main/lua");
    File.WriteAllBytes(streaming + "/main/m.u3d", Zip("m.txt", "from streaming"));
    File.WriteAllBytes(streaming + "/main/lua/config.u3d", Zip("config.lua", "streaming"));
    Func<string, int> count = k => (int)loaded[k].GetType().GetField("dependenceCount").GetValue(loaded[k]);

    Assert.Equal("hi", ((TextAsset)AssetBundleMgr.GetAsset("ui", "hello", "battle")).text);
    Assert.Equal("hi", ((TextAsset)AssetBundleMgr.GetAsset("ui.u3d", null, "battle")).text);
    // Two GetAsset calls on one bundle, by asset name and by file name, give each bundle in the
    // chain a count of 2.
    Assert.Equal(new[] { 2, 2, 2 }, new[] { count("battle/ui.u3d"), count("common/tex.u3d"), count("main/m.u3d") });
    Assert.Equal("from streaming", ((TextAsset)AssetBundleMgr.LoadAsset(AssetBundleMgr.LoadAssetBundle("main/m.u3d"), null)).text);
    AssetBundleMgr.UnLoadAssetBundle("ui", "battle");
    Assert.Equal(3, loaded.Count);
    AssetBundleMgr.UnLoadAssetBundle("ui", "battle");
    // After the second unload only main/m.u3d is left, as it was also loaded once directly.
    Assert.Equal(new[] { "main/m.u3d" }, loaded.Keys.Cast<string>());

    Assert.Equal("persistent", ((TextAsset)AssetBundleMgr.GetLuaAsset("main/lua/config")).text);
    Assert.True(loaded.Contains("main/lua/config.u3d"));
    AssetBundleMgr.UnLoadLuaAsset("lua/config", "main");
    Assert.False(loaded.Contains("main/lua/config.u3d"));
  }

  [Fact]
  public void DownloadManagerQueuesCachesAndSaves()
  {
    Dictionary<string, string> got = new Dictionary<string, string>();
    int calls = 0;
    Action<string, int, bool, byte[]> done = (u, flag, up, bytes) => { calls++; got[u.Substring(url.Length)] = flag + " " + Encoding.UTF8.GetString(bytes); };
    for (int i = 1; i <= 8; i++) {
      files["/q" + i] = Encoding.UTF8.GetBytes("q" + i);
      held.Add("/q" + i);
    }
    files["/s"] = Encoding.UTF8.GetBytes("saved");
    DownLoadItemManager m = DownLoadItemManager.Instance;
    for (int i = 1; i <= 8; i++) m.DownloadItem(url + "/q" + i, done);
    m.DownloadItem(url + "/q7", done);
    // Eight held downloads plus a repeat of q7: six requests start and stay at six while the rest
    // wait. Once the gate opens, every call, the repeat included, gets its callback with flag 0.
    StepUntil(() => Hits("/", true) == 6, 3000);
    Thread.Sleep(100);
    Assert.Equal(6, Hits("/", true));
    Assert.True(m.isDown(url + "/q6") && !m.isDown(url + "/q7"));
    gate.Set();
    StepUntil(() => calls == 9);
    Assert.Equal(Enumerable.Range(1, 8).Select(i => "0 q" + i), Enumerable.Range(1, 8).Select(i => got["/q" + i]));
    Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));

    got.Clear();
    m.DownloadItem(url + "/q1", done);
    // The repeated q1 is answered within the call, before any frame.
    Assert.Equal("0 q1", got["/q1"]);
    // With the last argument true the body is also saved under File/Androiddownload by URL MD5. A
    // new manager instance then answers s from that file within the call.
    m.DownloadItem(url + "/s", done, "", true);
    StepUntil(() => got.Count == 2);
    string saved = Application.persistentDataPath + "/File/Androiddownload/" + AssetBundleUtility.GetMd5ByUrl(url + "/s");
    Assert.Equal("saved", File.ReadAllText(saved));
    Field(typeof(DownLoadItemManager), "s_Instance").SetValue(null, null);
    got.Clear();
    DownLoadItemManager.Instance.DownloadItem(url + "/s", done);
    Assert.Equal("0 saved", got["/s"]);
    Assert.Equal(10, Hits("/", true));

    // A missing file logs DownloadUrlFileResult error; once served, the callback gets the text,
    // and the 12# form reads a 5 by 3 texture.
    Lua("FU:DownloadUrlFile('" + url + "/t.txt', nil)", "DownloadUrlFileResult error");
    files["/t.txt"] = Encoding.UTF8.GetBytes("text");
    Lua("FU:DownloadUrlFile('" + url + "/t.txt', function(w, u) CS.UnityEngine.Debug.Log('www again ' .. w.text) end)", "www again");
    files["/img.png"] = new Texture2D(5, 3).EncodeToPNG();
    Lua("FU:DownloadUrlFile('10#" + url + "/t.txt', function(w, u) CS.UnityEngine.Debug.Log('www ' .. w.text) end)", "www");
    Lua("FU:DownloadUrlFile('12#" + url + "/img.png', function(w, u) CS.UnityEngine.Debug.Log('www ' .. w.texture.width .. 'x' .. w.texture.height) end)", "www 5");
    Assert.Equal(new[] { "www again text", "www text", "www 5x3" }, logs.Where(l => l.StartsWith("www")));
  }

  [Fact]
  public void FailedDownloadsGiveFlagWithoutData()
  {
    fail["/bad"] = 404;
    fail["/drop"] = 0;
    Dictionary<string, string> got = new Dictionary<string, string>();
    foreach (string p in new[] { "/bad", "/drop" })
      DownLoadItemManager.Instance.DownloadItem(url + p, (u, flag, up, bytes) => got[p] = flag + " " + (bytes == null));
    StepUntil(() => got.Count == 2);
    // A 404 gives flag 1 and a cut reply flag 2, both with null data.
    Assert.Equal(new[] { "1 True", "2 True" }, new[] { got["/bad"], got["/drop"] });
  }

  [Theory]
  [InlineData("/info.txt", 404, "11")]
  [InlineData("/info.txt", 0, "12")]
  [InlineData("/module_dependency.txt", 404, "41")]
  [InlineData("/module_dependency.txt", 0, "42")]
  [InlineData("/file.txt", 404, "31")]
  [InlineData("/file.txt", 0, "32")]
  [InlineData("/battle/ui.u3d", 404, "1 battle")]
  [InlineData("/battle/ui.u3d", 0, "2 battle")]
  [InlineData("/battle/ui.u3d", 200, "1 battle")]
  public void UpdateErrorsAfterTwoTries(string path, int status, string code)
  {
    Lay("version$2\n", new object[0], new object[] { "battle", "battle/ui.u3d", Zip("ui.txt", "ui") });
    fail[path] = status;
    Lua("AB.DirectlyAddModule('battle'); FU:CheckUpdate('" + url + "', 'battle')");
    Assert.Equal(new[] { "EVENT_UPDATE_ERROR " + code }, Events().Where(e => e.StartsWith("EVENT_UPDATE_ERROR")));
    // Every failing step is requested twice before the single error. A bundle's code ends with its
    // module, which is then dropped; an empty 200 reply counts like a 404.
    Assert.Equal(2, Hits(path));
    Assert.Equal(!code.EndsWith("battle"), AssetBundleMgr.HasModule("battle"));
  }

  [Fact]
  public void BadMd5DownloadsTheFileAgain()
  {
    byte[] config = Zip("config.lua", "return { name = 'new' }");
    Lay("version$2\n", new object[0], new object[] { "main", "main/lua/config.u3d", config });
    // The first reply for config is garbage, so the file is fetched again and the update still
    // ends with one file.
    first["/main/lua/config.u3d"] = Encoding.UTF8.GetBytes("garbage");
    Lua("FU:CheckUpdate('" + url + "', nil)");
    Assert.Equal("EVENT_UPDATE_END 1 nil true", Events()[^1]);
    Assert.Equal(2, Hits("/main/lua/config.u3d"));
    Assert.Equal(config, File.ReadAllBytes(Local("main/lua/config.u3d")));
  }

  [Fact]
  public void StopUpdateDropsDownloadsAndQueue()
  {
    List<object> many = new List<object>();
    for (int i = 0; i < 8; i++) {
      many.AddRange(new object[] { "main", "main/f" + i + ".u3d", Zip("f.txt", "f" + i) });
      held.Add("/main/f" + i + ".u3d");
    }
    Lay("version$2\n", new object[0], many.ToArray());
    Lua("FU:CheckUpdate('" + url + "', nil)", "EVENT_UPDATE_PROGRESS");
    StepUntil(() => Hits("/main/f", true) == 6, 3000);
    files["/plain"] = Encoding.UTF8.GetBytes("plain");
    string plain = null;
    DownLoadItemManager.Instance.DownloadItem(url + "/plain", (u, flag, up, bytes) => plain = flag + " " + Encoding.UTF8.GetString(bytes));
    // Six bundle requests are held when StopUpdate ends the update with error 4. Afterwards no
    // progress or bundle requests follow and version.txt stays 1, while the separate plain
    // download still completes.
    Lua("FU:StopUpdate()", "EVENT_UPDATE_ERROR");
    gate.Set();
    // Frames with short sleeps give the released replies time to arrive, so any late progress
    // would show.
    for (int i = 0; i < 20; i++) { EngineHost.Step(); Thread.Sleep(5); }
    StepUntil(() => plain != null, 3000);
    Assert.Equal("0 plain", plain);
    Assert.Equal("EVENT_UPDATE_ERROR 4", Events()[^1]);
    Assert.Single(Events().Where(e => e.StartsWith("EVENT_UPDATE_PROGRESS")));
    Assert.Equal(6, Hits("/main/f", true));
    Assert.Equal("1", File.ReadAllText(Application.persistentDataPath + "/version.txt"));
  }
}

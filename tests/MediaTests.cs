/*
 * Drives the download components against a local HttpListener whose handler, Answer, serves byte
 * arrays from files by path, echoes /echo and keeps the last POST in posted. Results are watched
 * through two shared channels: events gathers the lines that ListenInLua's onevent writes through
 * Debug.Log, and posted shows the raw form the server last saw. Each test advances engine frames
 * with StepUntil until a callback or event has arrived, and only then asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using NetFrameWork;
using WebRequest = NetFrameWork.WebRequest;
using UnityEngine;
using Xunit;
using static TestSupport;

// The media jobs (async images, HTTP requests, voice upload and play, replays) against an
// HttpListener on 127.0.0.1, then the rules they rest on.
[Collection("engine")]
public class MediaTests : EngineTest
{
  readonly HttpListener http = new HttpListener();
  readonly string host;
  /// <summary>
  /// Bodies keyed by absolute URL path; tests add an entry before requesting it.
  /// </summary>
  readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
  /// <summary>
  /// Event arguments as Lua logged them, "event " prefix removed, in arrival order.
  /// </summary>
  readonly List<string> events = new List<string>();
  /// <summary>
  /// Set only by ListenInLua; Dispose disposes it if present.
  /// </summary>
  XLua.LuaEnv lua;
  string posted;  // content type, a blank line, then the last POST body (a byte a char)

  public MediaTests()
  {
    host = Serve(http, Answer);
    // Only lines that start with "event " are kept; other log output passes by.
    Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("event ")) events.Add(text.Substring(6)); };
  }

  public override void Dispose()
  {
    // Cleared before the LuaEnv is disposed so nothing can call a function of a closed
    // environment.
    LuaManager.s_luaEvent = null;
    if (lua != null) lua.Dispose();
    http.Stop();
    base.Dispose();
  }

  // Files by path; /echo answers with the method, query and body; anything else is a 404.
  void Answer(HttpListenerContext ctx)
  {
    MemoryStream body = new MemoryStream();
    ctx.Request.InputStream.CopyTo(body);
    byte[] reply;
    // Latin1 maps each byte to one char, so binary bodies such as the uploaded mp3 compare byte
    // for byte.
    if (ctx.Request.HttpMethod == "POST") posted = ctx.Request.ContentType + "\n\n" + Encoding.Latin1.GetString(body.ToArray());
    // The reply is method, query and body joined by spaces; a GET with ?a=1&b=2 and no body gives
    // "GET ?a=1&b=2 ".
    if (ctx.Request.Url.AbsolutePath == "/echo")
      reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " " + ctx.Request.Url.Query + " " + Encoding.UTF8.GetString(body.ToArray()));
    else if (!files.TryGetValue(ctx.Request.Url.AbsolutePath, out reply)) {
      // Unknown paths answer 404 with an empty body.
      ctx.Response.StatusCode = 404;
      reply = new byte[0];
    }
    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
    ctx.Response.Close();
  }

  // Lua's onevent logs each event as "event a b c".
  void ListenInLua(string onEventBody = "")
  {
    lua = new XLua.LuaEnv();
    // The optional prefix code runs first; then each argument, nil included since select('#')
    // counts it, goes through tostring and the line is logged so the listener above records it.
    lua.DoString("function onevent(...) " + onEventBody + @"
      local t = {} for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
      CS.UnityEngine.Debug.Log('event ' .. table.concat(t, ' ')) end");
    LuaManager.s_luaEvent = lua.Global.Get<XLua.LuaFunction>("onevent");
  }

  static byte[] Png(int w, int h)
  {
    return new Texture2D(w, h).EncodeToPNG();
  }

  static string DownloadFolder()
  {
    // Downloads land here under the MD5 of their URL, as the first image test reads back.
    return Application.persistentDataPath + "/File/" + AssetBundleUtility.GetCurrentPlatformName() + "download/";
  }

  [Fact]
  public void AsyncImageShowsDownloadAndSavesIt()
  {
    ListenInLua();
    files["/a.png"] = Png(40, 30);
    AnsycImage image = new GameObject("img").AddComponent<AnsycImage>();
    // The '1#' prefix is not part of the address: the file is cached under the MD5 of the URL
    // without it, while the event reports it as 1#url with true.
    image.StartLoadUrl("1#" + host + "/a.png");
    StepUntil(() => image.done);

    Assert.NotNull(image.sprite);
    Assert.Equal(new[] { "EVENT_ANSYC_IMAGE_LOADED 1#" + host + "/a.png true" }, events);
    Assert.Equal(files["/a.png"], File.ReadAllBytes(DownloadFolder() + AssetBundleUtility.GetMd5ByUrl(host + "/a.png")));

    // The next address replaces the sprite: the one loaded before goes with its texture.
    Sprite first = image.sprite;
    files["/b.png"] = Png(8, 8);
    image.StartLoadUrl(host + "/b.png");
    StepUntil(() => events.Count == 2);
    // Unity's == reports destroyed objects as null, so this checks that the earlier sprite and its
    // texture were destroyed once the second one loaded.
    Assert.True(first == null && first.texture == null && image.sprite != null);
  }

  [Fact]
  public void WebRequestGetsPostsAndReportsErrors()
  {
    WebRequest web = new GameObject("web").AddComponent<WebRequest>();
    List<string> replies = new List<string>();
    Action<bool, int, string> cb = (ok, tag, body) => replies.Add(tag + " " + ok + " " + body);
    // GetData returns true once started; for a GET the data becomes the query, so the echo shows
    // ?a=1&b=2 and an empty body.
    Assert.True(web.GetData(host + "/echo", cb, "a=1&b=2", 1, false));
    StepUntil(() => replies.Count == 1);
    // With the post flag the data goes as a form body: the space is encoded as '+' and the query
    // is empty, hence two spaces after POST.
    web.GetData(host + "/echo", cb, "a=1&b=x y", 2, true);
    StepUntil(() => replies.Count == 2);
    // A 404 reaches the callback as false with a body starting with the status code.
    web.GetData(host + "/none", cb, null, 3, false);
    StepUntil(() => replies.Count == 3);

    Assert.Equal("1 True GET ?a=1&b=2 ", replies[0]);
    Assert.Equal("2 True POST  a=1&b=x+y", replies[1]);
    Assert.StartsWith("3 False 404", replies[2]);
    Assert.StartsWith("application/x-www-form-urlencoded", posted);
  }

  [Fact]
  public void VoiceUploadsAsMultipartThenPlaysAndIsDeleted()
  {
    Assert.True(RecordMgr.TryStartRecording());
    // Eleven blocks of 14400 samples of a sine; played back below, the clip is expected to last
    // between 10.9 and 11.2 seconds.
    float[] samples = new float[14400 * 11];
    for (int i = 0; i < samples.Length; i++) samples[i] = (float)Math.Sin(i * 0.05) * 0.5f;
    RecordMgr.SetClipData(samples);
    string mp3 = dir + "/voice.mp3";
    RecordMgr.MakeMp3File(mp3);
    WebRequest web = new GameObject("web").AddComponent<WebRequest>();
    List<string> names = new List<string>();
    for (int n = 0; n < 3; n++) {
      // Each reply records the posted form; the name field is the tag, an index and the file name,
      // expected as 0, 1 and then 0 again over the three uploads.
      web.UploadWWWData(host + "/upload", 42, (ok, tag, body) => names.Add(posted), mp3, 5);
      // The lambda reads n at each check, so every pass waits for its own reply before the next
      // upload starts.
      StepUntil(() => names.Count > n);
    }
    Assert.Contains("name=\"name\"", names[0]);
    Assert.Contains("\r\n\r\n42_0_voice.mp3\r\n", names[0]);
    Assert.Contains("\r\n\r\n42_1_voice.mp3\r\n", names[1]);
    Assert.Contains("\r\n\r\n42_0_voice.mp3\r\n", names[2]);
    Assert.StartsWith("multipart/form-data; boundary=", names[0]);
    Assert.Contains("name=\"file\"", names[0]);
    // The file part carries the mp3 bytes unchanged, compared through Latin1 like posted.
    Assert.Contains("\r\n\r\n" + Encoding.Latin1.GetString(File.ReadAllBytes(mp3)) + "\r\n--", names[0]);

    float length = -1;
    // A failed or mismatched callback sets length to 0 rather than leaving -1, so the wait below
    // ends either way and the range check then fails.
    web.GetWWWData(mp3, (ok, tag, len) => length = ok && tag == 7 ? len : 0, null, 7);
    StepUntil(() => length >= 0);
    Assert.InRange(length, 10.9f, 11.2f);
    // Playing the local file deletes it afterwards.
    Assert.False(File.Exists(mp3));
  }

  [Fact]
  public void ReplayIsReadFromLuaDuringTheEvent()
  {
    // The prefix code reads the replay through BinaryDataReader while the EVENT_REPLAY_DATA event
    // is handled, so its line is logged before the event's own line.
    ListenInLua(@"if ... == 'EVENT_REPLAY_DATA' then local R = CS.BinaryDataReader
      CS.UnityEngine.Debug.Log('event replay ' .. R.ReadInt32() .. ' ' .. R.ReadString() .. ' ' .. R.ReadInt16() .. ' ' .. R.ReadUInt8() .. ' ' .. R.ReadString()) end");
    MemoryStream ms = new MemoryStream();
    BinaryWriter w = new BinaryWriter(ms);
    // Layout read back in order: a 32-bit 7, a NUL-terminated UTF-8 name, a 16-bit -1234, the byte
    // 200, then a 300-byte NUL-terminated string, all little-endian as BinaryWriter writes.
    w.Write(7); w.Write(Encoding.UTF8.GetBytes("玩家\0")); w.Write((short)-1234); w.Write((byte)200); w.Write(Encoding.UTF8.GetBytes(new string('e', 300) + "\0"));
    files["/rep/game1.rep"] = ms.ToArray();
    // The requested name contains a space, yet the file is served as game1.rep, so the request is
    // expected to leave the space out.
    FileUpdateMgr.Instance.LoadReplayFile(host + "/rep", "game 1.rep");
    StepUntil(() => events.Count >= 2);
    FileUpdateMgr.Instance.LoadReplayFile(host + "/rep", "none.rep");
    // The missing replay adds no event: the wait only ends its download, and the assert below
    // still expects two lines.
    StepUntil(() => !DownLoadItemManager.Instance.isDown(host + "/rep/none.rep"));

    Assert.Equal(new[] { "replay 7 玩家 -1234 200 " + new string('e', 300), "EVENT_REPLAY_DATA" }, events);
  }

  class FormProbe : WebRequest
  {
    /// <summary>
    /// Exposes the protected GetRequestWWWForm so the encoded form body can be read as text.
    /// </summary>
    public string Form(string content) { return Encoding.UTF8.GetString(GetRequestWWWForm(content).data); }
  }

  [Fact]
  public void PostDataSplitsIntoFormFieldsAtAmpersandAndEquals()
  {
    FormProbe probe = new GameObject("p").AddComponent<FormProbe>();
    Assert.Equal("", probe.Form(null));
    Assert.Equal("a=1&b=x+y", probe.Form("a=1&b=x y"));
    // Traced: a=b=c keeps only a=b, k without '=' becomes k=, the empty piece between && becomes
    // =, and c= stays c=.
    Assert.Equal("a=b&k=&=&c=", probe.Form("a=b=c&k&&c="));
  }

  [Fact]
  public void AsyncImageShowsOnlyNewestQueuedUrlAndReportsFailures()
  {
    ListenInLua();
    files["/a.png"] = Png(40, 30);
    files["/b.png"] = Png(64, 16);
    files["/c.png"] = Png(8, 8);
    AnsycImage image = new GameObject("img").AddComponent<AnsycImage>();
    image.StartLoadUrl(host + "/a.png");
    image.StartLoadUrl(host + "/b.png");
    image.StartLoadUrl(host + "/c.png");
    // Three calls in a row leave the image loading; only the newest, c.png, is shown and reported.
    Assert.True(image.is_loading);
    StepUntil(() => image.done);
    Assert.Equal(new[] { "EVENT_ANSYC_IMAGE_LOADED 1#" + host + "/c.png true" }, events);
    // Without the '1#' prefix the download is not written to the cache folder.
    Assert.False(File.Exists(DownloadFolder() + AssetBundleUtility.GetMd5ByUrl(host + "/c.png")));

    AnsycImage failed = new GameObject("img2").AddComponent<AnsycImage>();
    failed.StartLoadUrl(host + "/missing.png");
    StepUntil(() => events.Count > 1);
    // A failed load leaves done and is_loading false and no sprite, and the event reports 0#url
    // with false.
    Assert.False(failed.done);
    Assert.False(failed.is_loading);
    Assert.Null(failed.sprite);
    Assert.Equal("EVENT_ANSYC_IMAGE_LOADED 0#" + host + "/missing.png false", events[1]);

    // An image destroyed during its load is told nothing.
    AnsycImage gone = new GameObject("img3").AddComponent<AnsycImage>();
    gone.StartLoadUrl(host + "/b.png");
    // Destroying the object while its download runs is expected to produce no event and leave
    // is_loading false.
    UnityEngine.Object.Destroy(gone.gameObject);
    StepUntil(() => !DownLoadItemManager.Instance.isDown(host + "/b.png"));
    Assert.Equal(2, events.Count);
    Assert.False(gone.is_loading);
  }
}

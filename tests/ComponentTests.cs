using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ComponentTests : IDisposable
{
  readonly string dir = Path.Combine(Path.GetTempPath(), "srcgaps_" + Guid.NewGuid().ToString("N"));

  public ComponentTests()
  {
    EngineHost.Reset();
    Application.persistentDataPath = dir;
  }

  public void Dispose() { EngineHost.Reset(); if (Directory.Exists(dir)) Directory.Delete(dir, true); }

  static void StepUntil(Func<bool> done)
  {
    for (int i = 0; i < 500 && !done(); i++) { EngineHost.Step(); Thread.Sleep(10); }
  }

  [Fact]
  public void RecordedClipSurvivesGetAndSetClipData()
  {
    Assert.True(RecordMgr.TryStartRecording());
    float[] samples = new float[14400 * 11];
    for (int i = 0; i < samples.Length; i++) samples[i] = (float)Math.Sin(i * 0.05) * 0.5f;
    RecordMgr.SetClipData(samples);
    AudioClip clip = RecordMgr.SetClipData(RecordMgr.GetClipData());
    float[] back = new float[samples.Length];
    clip.GetData(back, 0);
    for (int i = 0; i < samples.Length; i += 97) Assert.True(Math.Abs(samples[i] - back[i]) < 1e-3f, "sample " + i);
  }

  [Fact]
  public void FirstRunUnpacksInit7zThenCallsBack()
  {
    Application.streamingAssetsPath = dir + "/sa";
    Directory.CreateDirectory(dir + "/sa");
    File.WriteAllBytes(dir + "/sa/init.7z", Convert.FromBase64String(FileTests.Init7z));
    int calls = 0;
    FileLocalMgr.Instance.Init(() => calls++);
    StepUntil(() => calls > 0);
    Assert.Equal("main|x", File.ReadAllText(dir + "/File/Android/file.txt"));
    File.Delete(dir + "/sa/init.7z");
    FileLocalMgr.Instance.Init(() => calls++);
    Assert.Equal(2, calls);
  }

  [Fact]
  public void CaptureTextureSavesRectWithOverlay()
  {
    Color red = new Color(1, 0, 0, 1);
    Texture2D overlay = new Texture2D(2, 2, TextureFormat.ARGB32, false);
    overlay.SetPixels(new[] { red, red, red, red });
    CaptureTexture.Instance.TextureTwoTransToOne(new Rect(0, 0, 8, 6), "shot", "png", dir + "/cap", overlay, new Rect(3, 2, 2, 2), "");
    Assert.True(CaptureTexture.IsRun);
    StepUntil(() => !CaptureTexture.IsRun);
    Texture2D saved = new Texture2D(1, 1);
    Assert.True(saved.LoadImage(File.ReadAllBytes(dir + "/cap/shot.png")));
    Assert.Equal(8, saved.width);
    Assert.Equal(red, saved.GetPixel(4, 3));
    Assert.NotEqual(red, saved.GetPixel(0, 0));
  }

  [Fact]
  public void DownloadsSaveUnderMd5OfUrlInNewFolders()
  {
    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    HttpListener http = new HttpListener();
    http.Prefixes.Add("http://127.0.0.1:" + port + "/");
    http.Start();
    ThreadPool.QueueUserWorkItem(_ =>
    {
      try
      {
        while (true)
        {
          HttpListenerContext ctx = http.GetContext();
          byte[] body = System.Text.Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath);
          ctx.Response.OutputStream.Write(body, 0, body.Length);
          ctx.Response.Close();
        }
      }
      catch (Exception) { }
    });
    try
    {
      string url = "http://127.0.0.1:" + port + "/bundle.apk";
      HttpDownloadItem item = new GameObject("d").AddComponent<HttpDownloadItem>();
      item.Init(url, dir + "/a/b");
      bool done = false;
      item.StartDownload(() => done = true);
      StepUntil(() => done);
      Assert.Equal(dir + "/a/b/" + AssetBundleUtility.GetMd5ByUrl(url), item.saveFilePath);
      Assert.Equal("/bundle.apk", File.ReadAllText(item.saveFilePath));

      string url2 = "http://127.0.0.1:" + port + "/x?v=1";
      WebRequestDownloadItem web = new GameObject("w").AddComponent<WebRequestDownloadItem>();
      web.Init(url2, dir + "/c");
      int flag = -1;
      web.StartDownload((u, f, up, bytes) => flag = f);
      StepUntil(() => flag >= 0);
      Assert.Equal(0, flag);
      Assert.Equal("/x", File.ReadAllText(dir + "/c/" + AssetBundleUtility.GetMd5ByUrl(url2)));
    }
    finally { http.Stop(); }
  }
}

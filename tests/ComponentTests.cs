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

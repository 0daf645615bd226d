using System.IO;
using System.Net;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class ComponentTests : EngineTest
{
  [Fact]
  public void DownloadsSaveUnderMd5OfUrlInNewFolders()
  {
    HttpListener http = new HttpListener();
    string host = Serve(http, ctx =>
    {
      byte[] body = System.Text.Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath);
      ctx.Response.OutputStream.Write(body, 0, body.Length);
      ctx.Response.Close();
    });
    try
    {
      string url = host + "/bundle.apk";
      HttpDownloadItem item = new GameObject("d").AddComponent<HttpDownloadItem>();
      item.Init(url, dir + "/a/b");
      bool done = false;
      item.StartDownload(() => done = true);
      StepUntil(() => done);
      Assert.Equal(dir + "/a/b/" + AssetBundleUtility.GetMd5ByUrl(url), item.saveFilePath);
      Assert.Equal("/bundle.apk", File.ReadAllText(item.saveFilePath));

      string url2 = host + "/x?v=1";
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

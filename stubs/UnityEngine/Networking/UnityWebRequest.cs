// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over HttpClient.
using System;

namespace UnityEngine.Networking
{
  public class UnityWebRequest : IDisposable
  {
    WebJob job;

    public string url { get; set; }
    /// Seconds; 0 waits for ever.
    public int timeout { get; set; }
    public DownloadHandler downloadHandler { get; private set; }

    public static UnityWebRequest Get(string uri)
    {
      return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() };
    }

    public UnityWebRequestAsyncOperation Send()
    {
      job = new WebJob(url, null, null, timeout);
      downloadHandler.job = job;
      return new UnityWebRequestAsyncOperation(this);
    }

    public bool isDone { get { return job != null && job.isDone; } }
    /// No connection, timed out or aborted.
    public bool isNetworkError { get { return isDone && job.error != null; } }
    public bool isHttpError { get { return isDone && job.error == null && job.status >= 400; } }

    public string error
    {
      get
      {
        if (isNetworkError) return job.error;
        return isHttpError ? "HTTP/1.1 " + job.status + " " + job.reason : null;
      }
    }

    public float downloadProgress
    {
      get
      {
        if (job == null) return 0f;
        if (job.isDone) return 1f;
        return job.total > 0 ? (float)job.received / job.total : 0f;
      }
    }

    public ulong downloadedBytes { get { return job == null ? 0 : (ulong)job.received; } }

    public void Dispose()
    {
      if (job != null) job.Abort();
    }
  }

  public class DownloadHandler
  {
    internal WebJob job;

    public byte[] data { get { return job != null && job.isDone ? job.data : null; } }
  }

  /// Done when its request ends.
  public class UnityWebRequestAsyncOperation : AsyncOperation
  {
    public UnityWebRequest webRequest { get; private set; }

    internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

    public override bool isDone { get { return webRequest.isDone; } }
  }
}

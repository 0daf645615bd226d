// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over HttpClient and file reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
  /// One request on a background thread: http(s) through HttpClient, any other URL read as a file.
  /// Its results are complete once isDone is true.
  internal sealed class WebJob
  {
    static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

    readonly CancellationTokenSource cancel = new CancellationTokenSource();
    volatile bool done;
    volatile bool aborted;
    public byte[] data;
    public long status;
    public string reason;
    public string error;  // no connection, timed out, aborted or no such file
    public long received;
    public long total = -1;

    public bool isDone { get { return done; } }

    public WebJob(string url, byte[] body, string contentType, int timeoutSec)
    {
      if (timeoutSec > 0) cancel.CancelAfter(timeoutSec * 1000);
      Task.Run(() => Run(url, body, contentType));
    }

    public void Abort()
    {
      aborted = true;
      cancel.Cancel();
    }

    async Task Run(string url, byte[] body, string contentType)
    {
      try {
        if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
          await Fetch(url, body, contentType);
        } else {
          data = File.ReadAllBytes(LocalPath(url));
          received = total = data.Length;
        }
      } catch (OperationCanceledException) {
        error = aborted ? "Request aborted" : "Request timeout";
      } catch (HttpRequestException) {
        error = "Cannot connect to destination host";
      } catch (Exception e) {
        error = e.Message;
      }
      done = true;
    }

    async Task Fetch(string url, byte[] body, string contentType)
    {
      HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
      if (body != null) {
        request.Content = new ByteArrayContent(body);
        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
      }
      using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token)) {
        status = (long)response.StatusCode;
        reason = response.ReasonPhrase;
        total = response.Content.Headers.ContentLength ?? -1;
        Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token);
        MemoryStream ms = new MemoryStream();
        byte[] buffer = new byte[16384];
        int n;
        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0) {
          ms.Write(buffer, 0, n);
          received += n;
        }
        data = ms.ToArray();
      }
    }

    static string LocalPath(string url)
    {
      Uri uri;
      if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url;
      return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.LocalPath : url.Substring(7);
    }
  }

  public class WWW : CustomYieldInstruction, IDisposable
  {
    readonly WebJob job;

    public WWW(string url)
    {
      this.url = url;
      job = new WebJob(url, null, null, 0);
    }

    public WWW(string url, WWWForm form)
    {
      this.url = url;
      job = new WebJob(url, form.data, form.headers["Content-Type"], 0);
    }

    public string url { get; private set; }
    public bool isDone { get { return job.isDone; } }
    public override bool keepWaiting { get { return !job.isDone; } }

    /// Set for a failed request and for an HTTP status of 400 or more.
    public string error
    {
      get
      {
        if (!job.isDone) return null;
        if (job.error != null) return job.error;
        return job.status >= 400 ? job.status + " " + job.reason : null;
      }
    }

    public byte[] bytes { get { return job.isDone && job.data != null ? job.data : new byte[0]; } }
    public string text { get { return TextAsset.Decode(bytes); } }

    public Texture2D texture
    {
      get
      {
        // If the bytes do not decode, this returns the 2×2 texture with every byte still zero.
        // Unity gives a small question-mark image in that case.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(bytes);
        return tex;
      }
    }

    public void LoadImageIntoTexture(Texture2D texture)
    {
      // If the bytes do not decode, the texture is left as it was. Unity puts a small
      // question-mark image into it instead.
      texture.LoadImage(bytes);
    }

    /// Decodes MP3; data that does not decode gives an empty clip.
    public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
    {
      // threeD and audioType are ignored, so the bytes are always read as MP3. Unity picks the
      // decoder from audioType.
      try {
        NLayer.MpegFile mp3 = new NLayer.MpegFile(new MemoryStream(bytes));
        List<float> samples = new List<float>();
        float[] buffer = new float[8192];
        int n;
        while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0) {
          samples.AddRange(new ArraySegment<float>(buffer, 0, n));
        }
        AudioClip clip = AudioClip.Create(string.Empty, samples.Count / mp3.Channels, mp3.Channels, mp3.SampleRate, stream);
        clip.SetData(samples.ToArray(), 0);
        return clip;
      } catch (Exception) {
        return AudioClip.Create(string.Empty, 0, 1, 44100, stream);
      }
    }

    public void Dispose()
    {
      job.Abort();
    }
  }

  /// Form fields, sent url-encoded, or as multipart/form-data once binary data is added.
  public class WWWForm
  {
    readonly List<string> names = new List<string>();
    readonly List<byte[]> values = new List<byte[]>();
    readonly List<string> fileNames = new List<string>();  // null for a text field
    readonly string boundary = "----" + Guid.NewGuid().ToString("N");
    bool multipart;

    public void AddField(string fieldName, string value)
    {
      names.Add(fieldName);
      values.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
      fileNames.Add(null);
    }

    public void AddBinaryData(string fieldName, byte[] contents)
    {
      names.Add(fieldName);
      values.Add(contents ?? new byte[0]);
      fileNames.Add("file.dat");
      multipart = true;
    }

    public Dictionary<string, string> headers
    {
      get
      {
        Dictionary<string, string> h = new Dictionary<string, string>();
        h["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
        return h;
      }
    }

    public byte[] data
    {
      get
      {
        MemoryStream ms = new MemoryStream();
        for (int i = 0; i < names.Count; i++) {
          if (!multipart) {
            Write(ms, (i > 0 ? "&" : "") + WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i])));
            continue;
          }
          Write(ms, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\"");
          if (fileNames[i] == null)
            Write(ms, "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
          else
            Write(ms, "; filename=\"" + fileNames[i] + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
          ms.Write(values[i], 0, values[i].Length);
          Write(ms, "\r\n");
        }
        if (multipart) Write(ms, "--" + boundary + "--\r\n");
        return ms.ToArray();
      }
    }

    static void Write(MemoryStream ms, string s)
    {
      byte[] b = Encoding.UTF8.GetBytes(s);
      ms.Write(b, 0, b.Length);
    }
  }
}

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// A fresh engine and a temporary folder (the persistent data path) for each test.
public abstract class EngineTest : IDisposable
{
  protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

  protected EngineTest()
  {
    EngineHost.Reset();
    Directory.CreateDirectory(dir);
    Application.persistentDataPath = dir;
  }

  public virtual void Dispose()
  {
    EngineHost.Reset();
    if (Directory.Exists(dir)) Directory.Delete(dir, true);
  }
}

public static class TestSupport
{
  public static int FreePort()
  {
    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    return port;
  }

  // Starts the listener on 127.0.0.1 at a free port, each request answered on a thread of its own;
  // gives the server's URL.
  public static string Serve(HttpListener http, Action<HttpListenerContext> answer)
  {
    string url = "http://127.0.0.1:" + FreePort();
    http.Prefixes.Add(url + "/");
    http.Start();
    new Thread(() =>
    {
      while (true) {
        HttpListenerContext ctx;
        try { ctx = http.GetContext(); } catch (Exception) { return; }
        new Thread(() => { try { answer(ctx); } catch (Exception) { } }) { IsBackground = true }.Start();
      }
    }) { IsBackground = true }.Start();
    return url;
  }

  // Runs frames, a short sleep between them, until done or the time is up.
  public static void StepUntil(Func<bool> done, int ms = 10000)
  {
    Stopwatch sw = Stopwatch.StartNew();
    while (!done() && sw.ElapsedMilliseconds < ms) { EngineHost.Step(); Thread.Sleep(2); }
    Assert.True(done());
  }

  public static FieldInfo Field(Type type, string name) { return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }

  // A fresh engine, Lua state and bundle cache: a boot keeps them in statics.
  public static void Fresh()
  {
    EngineHost.Reset();
    LuaManager.s_luaEvent = null;
    if (LuaManager.luaenv != null) LuaManager.Instance.Release();
    Field(typeof(LuaManager), "s_Instance").SetValue(null, null);
    ((IDictionary)Field(typeof(AssetBundleMgr), "loadedAssetBundles").GetValue(null)).Clear();
  }

  // A bundle as the engine stand-in reads it (before DESEncrypt): a ZIP of one entry.
  public static byte[] Zip(string entry, string text)
  {
    MemoryStream ms = new MemoryStream();
    using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
    using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open())) w.Write(text);
    return ms.ToArray();
  }

  // RecordMgr's layout: 5 property bytes, 8-byte size (-1: unknown, end marker), data
  public static byte[] Lzma(byte[] data, long size)
  {
    MemoryStream outMs = new MemoryStream();
    SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
    encoder.SetCoderProperties(new[] { SevenZip.CoderPropID.EndMarker }, new object[] { size < 0 });
    encoder.WriteCoderProperties(outMs);
    for (int i = 0; i < 8; i++)
      outMs.WriteByte((byte)(size >> (8 * i)));
    encoder.Code(new MemoryStream(data), outMs, data.Length, -1, null);
    return outMs.ToArray();
  }
}

using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The host's part of a player: the data folders, the scene's objects (Main Camera, Canvas, Init)
// and the frame loop, until Application.Quit() or the time limit.
public static class Program
{
  public static int Main(string[] args)
  {
    if (args.Length < 1) {
      Console.Error.WriteLine("usage: Example <data folder> [seconds]");
      return 2;
    }
    string data = Path.GetFullPath(args[0]);
    float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : float.PositiveInfinity;

    Application.persistentDataPath = Path.Combine(data, "persistent");
    Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
    Directory.CreateDirectory(Application.persistentDataPath);

    GameObject camera = new GameObject("Main Camera");
    camera.tag = "MainCamera";
    camera.AddComponent<Camera>();
    camera.AddComponent<PlatformWork.MultiPlatform>();
    new GameObject("Canvas").tag = "Canvas";
    new GameObject("Init").AddComponent<Init>();

    EngineHost.Run(seconds);
    return 0;
  }
}

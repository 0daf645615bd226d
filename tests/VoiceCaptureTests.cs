using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class VoiceCaptureTests : EngineTest
{
  static float[] Sine(int n)
  {
    float[] samples = new float[n];
    for (int i = 0; i < n; i++) samples[i] = (float)Math.Sin(i * 0.05) * 0.5f;
    return samples;
  }

  // Seconds of sound in an MP3 file, decoded sample by sample.
  static double Mp3Seconds(string path)
  {
    NLayer.MpegFile mp3 = new NLayer.MpegFile(path);
    float[] buffer = new float[8192];
    long total = 0;
    int n;
    while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0) total += n;
    return (double)total / mp3.Channels / mp3.SampleRate;
  }

  static Texture2D Load(string path)
  {
    Texture2D tex = new Texture2D(1, 1);
    Assert.True(tex.LoadImage(File.ReadAllBytes(path)));
    return tex;
  }

  [Fact]
  public void RecordsPlaysAndMakesWavAndMp3()
  {
    Assert.True(RecordMgr.TryStartRecording());
    Thread.Sleep(1100);
    RecordMgr.EndRecording(out int seconds, out AudioClip clip);
    Assert.Equal(1, seconds);
    Assert.Equal(14400, clip.frequency);
    RecordMgr.SetClipData(Sine(clip.samples));
    Assert.Equal(clip.length, RecordMgr.playRecord(clip));

    byte[] wav = RecordMgr.EncodeToWAV(clip).ToArray();
    using (var reader = new NAudio.Wave.WaveFileReader(new MemoryStream(wav))) {
      Assert.Equal(NAudio.Wave.WaveFormatEncoding.Pcm, reader.WaveFormat.Encoding);
      Assert.Equal(16, reader.WaveFormat.BitsPerSample);
      Assert.Equal(14400, reader.WaveFormat.SampleRate);
      Assert.Equal(1, reader.WaveFormat.Channels);
      Assert.Equal(clip.samples * 2L, reader.Length);
      Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
    }

    string mp3 = dir + "/voice.mp3";
    File.WriteAllText(mp3, "old");
    RecordMgr.MakeMp3File(mp3);
    Assert.InRange(Mp3Seconds(mp3), clip.length - 0.1, clip.length + 0.1);
    File.WriteAllBytes(dir + "/voice.wav", wav);
    RecordMgr.WaveFileToMP3File(dir + "/voice.wav", dir + "/fromwav.mp3");
    Assert.InRange(Mp3Seconds(dir + "/fromwav.mp3"), clip.length - 0.1, clip.length + 0.1);
  }

  [Fact]
  public void CaptureMgrSavesScreenAndTexture()
  {
    CaptureMgr.CaptureByUnity("screen.png");
    Texture2D screen = Load(dir + "/screen.png");
    Assert.Equal(Screen.width, screen.width);
    Assert.Equal(Screen.height, screen.height);

    Texture2D tex = new Texture2D(5, 3);
    for (int y = 0; y < 3; y++)
      for (int x = 0; x < 5; x++) tex.SetPixel(x, y, new Color(x / 4f, y / 2f, 0.6f, (x + 1) / 5f));
    Assert.True(CaptureMgr.SaveTextureToPNG(tex, dir + "/tex.png"));
    Texture2D back = Load(dir + "/tex.png");
    Assert.Equal(tex.width, back.width);
    Assert.Equal(tex.GetPixels(), back.GetPixels());
  }

  [Fact]
  public void CaptureTextureSavesRectWithOverlay()
  {
    Color red = new Color(1, 0, 0, 1);
    Texture2D overlay = new Texture2D(2, 2, TextureFormat.ARGB32, false);
    overlay.SetPixels(new[] { red, red, red, red });
    CaptureTexture.Instance.TextureTwoTransToOne(new Rect(10, 20, 8, 6), "shot", "png", dir + "/cap", overlay, new Rect(3, 2, 2, 2), "");
    Assert.True(CaptureTexture.IsRun);
    for (int i = 0; i < 100 && CaptureTexture.IsRun; i++) {
      Assert.False(File.Exists(dir + "/cap/shot.png"));
      EngineHost.Step();
    }
    Assert.False(CaptureTexture.IsRun);
    Texture2D saved = Load(dir + "/cap/shot.png");
    Assert.Equal(8, saved.width);
    Assert.Equal(6, saved.height);
    Assert.Equal(red, saved.GetPixel(3, 2));
    Assert.Equal(red, saved.GetPixel(4, 3));
    Assert.NotEqual(red, saved.GetPixel(5, 3));
    Assert.NotEqual(red, saved.GetPixel(2, 2));
  }

  [Fact]
  public void UnderASecondGivesNoClip()
  {
    Assert.True(RecordMgr.TryStartRecording());
    RecordMgr.EndRecording(out int seconds, out AudioClip clip);
    Assert.Equal(0, seconds);
    Assert.Null(clip);
  }

  // GetClipData compresses the 16-bit samples twice; SetClipData must undo both.
  [Fact]
  public void ClipDataRoundTripsTo16Bits()
  {
    Assert.True(RecordMgr.TryStartRecording());
    float[] samples = Sine(14400 * 11);
    RecordMgr.SetClipData(samples);
    byte[] data = RecordMgr.GetClipData();
    byte[] pcm = SevenZip.SevenZipHelper.UnzipBuffer(SevenZip.SevenZipHelper.UnzipBuffer(data, false), false);
    Assert.Equal(samples.Length * 2, pcm.Length);
    Assert.Equal((short)(samples[40] * 32767), BitConverter.ToInt16(pcm, 80));

    RecordMgr.SetClipData(new float[samples.Length]);
    AudioClip clip = RecordMgr.SetClipData(data);
    float[] back = new float[samples.Length];
    clip.GetData(back, 0);
    for (int i = 0; i < samples.Length; i++) Assert.True(Math.Abs(samples[i] - back[i]) <= 1f / 32767, "sample " + i);
  }
}

/*
 * Tests voice recording, audio encoding and screen or texture capture, each run in a fresh engine
 * with a temporary persistent data folder. Outputs are checked with independent decoders: NAudio
 * for the WAV header, NLayer for MP3 duration and StbImageSharp for PNG pixels. The shared
 * "engine" collection keeps these tests from running in parallel with others in that collection.
 */
extern alias NAudioCore;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class VoiceCaptureTests : EngineTest
{
  static float[] Sine(int n)
  {
    float[] samples = new float[n];
    // Amplitude 0.5 stays inside [-1, 1], so conversion to 16 bits does not clip; one period is
    // about 126 samples.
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
    // The sample count spans all channels, so it is divided by channels and then by rate: 14400
    // mono samples at 14400 Hz give 1 s.
    return (double)total / mp3.Channels / mp3.SampleRate;
  }

  // RGBA rows top-down, as in the file.
  static StbImageSharp.ImageResult Load(string path)
  {
    return StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(path), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
  }

  static Texture2D PngTexture(byte[] rgba, int w, int h)
  {
    MemoryStream ms = new MemoryStream();
    new StbImageWriteSharp.ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
    Texture2D tex = new Texture2D(1, 1);
    Assert.True(tex.LoadImage(ms.ToArray()));
    return tex;
  }

  // The pixel at (x, y) counted from the bottom left, as the engine counts; RGBA from the low byte.
  static uint Pixel(StbImageSharp.ImageResult image, int x, int y)
  {
    // Rows are flipped: in a 6-row image, y = 2 is row 3 from the top, so pixel (3, 2) at width 8
    // starts at byte ((3 * 8) + 3) * 4 = 108.
    return BitConverter.ToUInt32(image.Data, ((image.Height - 1 - y) * image.Width + x) * 4);
  }

  [Fact]
  public void RecordsPlaysAndMakesWavAndMp3()
  {
    Assert.True(RecordMgr.TryStartRecording());
    // Sleeping 1.1 s gives at least one whole second, and the assert expects whole seconds only.
    Thread.Sleep(1100);
    RecordMgr.EndRecording(out int seconds, out AudioClip clip);
    Assert.Equal(1, seconds);
    Assert.Equal(14400, clip.frequency);
    // The recording is replaced with a known sine so that the encodings below have defined
    // content.
    RecordMgr.SetClipData(Sine(clip.samples));
    Assert.Equal(clip.length, RecordMgr.playRecord(clip));

    byte[] wav = RecordMgr.EncodeToWAV(clip).ToArray();
    using (var reader = new NAudioCore::NAudio.Wave.WaveFileReader(new MemoryStream(wav))) {
      Assert.Equal(NAudioCore::NAudio.Wave.WaveFormatEncoding.Pcm, reader.WaveFormat.Encoding);
      Assert.Equal(16, reader.WaveFormat.BitsPerSample);
      Assert.Equal(14400, reader.WaveFormat.SampleRate);
      Assert.Equal(1, reader.WaveFormat.Channels);
      // 16-bit mono gives two bytes of data per sample.
      Assert.Equal(clip.samples * 2L, reader.Length);
      // The RIFF size at offset 4 counts everything after its tag and size field, hence length
      // minus 8.
      Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
    }

    string mp3 = dir + "/voice.mp3";
    // A stale file is put in place first; the duration check then proves MakeMp3File replaced it
    // with the current recording.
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
    StbImageSharp.ImageResult screen = Load(dir + "/screen.png");
    Assert.Equal(Screen.width, screen.Width);
    Assert.Equal(Screen.height, screen.Height);

    byte[] rgba = new byte[5 * 3 * 4];
    // Multiplying by 17 gives varied bytes that wrap past 255, so a lost or swapped channel would
    // change Data.
    for (int i = 0; i < rgba.Length; i++) rgba[i] = (byte)(i * 17);
    Assert.True(CaptureMgr.SaveTextureToPNG(PngTexture(rgba, 5, 3), dir + "/tex.png"));
    StbImageSharp.ImageResult back = Load(dir + "/tex.png");
    Assert.Equal(5, back.Width);
    Assert.Equal(rgba, back.Data);
  }

  [Fact]
  public void CaptureTextureSavesRectWithOverlay()
  {
    const uint red = 0xFF0000FF;
    // As little-endian bytes, FF 00 00 FF is opaque red in RGBA order, matching how Pixel reads
    // it.
    Texture2D overlay = PngTexture(Enumerable.Repeat(BitConverter.GetBytes(red), 4).SelectMany(p => p).ToArray(), 2, 2);
    CaptureTexture.Instance.TextureTwoTransToOne(new Rect(10, 20, 8, 6), "shot", "png", dir + "/cap", overlay, new Rect(3, 2, 2, 2), "");
    Assert.True(CaptureTexture.IsRun);
    // The capture finishes over later frames; the file must not appear while IsRun is set, and at
    // most 100 frames are stepped.
    for (int i = 0; i < 100 && CaptureTexture.IsRun; i++) {
      Assert.False(File.Exists(dir + "/cap/shot.png"));
      EngineHost.Step();
    }
    Assert.False(CaptureTexture.IsRun);
    StbImageSharp.ImageResult saved = Load(dir + "/cap/shot.png");
    Assert.Equal(8, saved.Width);
    Assert.Equal(6, saved.Height);
    // The overlay covers (3, 2) to (4, 3) in the 8 by 6 capture, counted from the bottom left; (5,
    // 3) and (2, 2) lie just outside it.
    Assert.Equal(red, Pixel(saved, 3, 2));
    Assert.Equal(red, Pixel(saved, 4, 3));
    Assert.NotEqual(red, Pixel(saved, 5, 3));
    Assert.NotEqual(red, Pixel(saved, 2, 2));
  }

  [Fact]
  public void UnderASecondGivesNoClip()
  {
    Assert.True(RecordMgr.TryStartRecording());
    // Ending at once gives zero seconds and no clip.
    RecordMgr.EndRecording(out int seconds, out AudioClip clip);
    Assert.Equal(0, seconds);
    Assert.Null(clip);
  }

  // GetClipData compresses the 16-bit samples twice; SetClipData must undo both.
  [Fact]
  public void ClipDataRoundTripsTo16Bits()
  {
    Assert.True(RecordMgr.TryStartRecording());
    // Eleven seconds at 14400 Hz is 158400 samples.
    float[] samples = Sine(14400 * 11);
    RecordMgr.SetClipData(samples);
    byte[] data = RecordMgr.GetClipData();
    byte[] pcm = SevenZip.SevenZipHelper.UnzipBuffer(SevenZip.SevenZipHelper.UnzipBuffer(data, false), false);
    Assert.Equal(samples.Length * 2, pcm.Length);
    // Sample 40 starts at byte 80 because each sample takes two bytes, scaled by 32767 and
    // truncated.
    Assert.Equal((short)(samples[40] * 32767), BitConverter.ToInt16(pcm, 80));

    // Zeroing the clip first means that the values checked below can only come from data.
    RecordMgr.SetClipData(new float[samples.Length]);
    AudioClip clip = RecordMgr.SetClipData(data);
    float[] back = new float[samples.Length];
    clip.GetData(back, 0);
    // The tolerance is one 16-bit step.
    for (int i = 0; i < samples.Length; i++) Assert.True(Math.Abs(samples[i] - back[i]) <= 1f / 32767, "sample " + i);
  }
}

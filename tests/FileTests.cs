/*
 * Checks two file formats: Config's key=value text file kept in dir, and WaveFormatExtraData's
 * round trip of a WAVE fmt chunk. The config test chains save, remove, reload and file deletion,
 * so each assert depends on the state the step before left behind.
 */
using System.IO;
using NAudio.Wave;
using Xunit;

[Collection("engine")]
public class FileTests : EngineTest
{
  [Fact]
  public void ConfigSavesAndLoadsThroughConfigTxt()
  {
    Config.Load();
    Assert.Null(Config.GetValue("a"));
    Config.SetValue("a", "1");
    // The value holds '=' itself; reading back x=y below shows that only the first '=' separates
    // key from value.
    Config.SetValue("b", "x=y");
    // Setting an existing key again keeps its place, so the saved file lists a with its newer
    // value before b.
    Config.SetValue("a", "2");
    Config.Save();
    Assert.Equal(new[] { "a=2", "b=x=y" }, File.ReadAllLines(Path.Combine(dir, "config.txt")));
    Config.RemoveKey("a");
    // Removing a key that was never set is expected to pass without an exception.
    Config.RemoveKey("missing");
    Assert.Null(Config.GetValue("a"));
    // RemoveKey changed memory only: without a Save, Load brings a=2 back from config.txt.
    Config.Load();
    Assert.Equal("2", Config.GetValue("a"));
    Assert.Equal("x=y", Config.GetValue("b"));
    File.Delete(Path.Combine(dir, "config.txt"));
    // With config.txt deleted, Load leaves no keys, so nothing set before carries over.
    Config.Load();
    Assert.Null(Config.GetValue("b"));
  }

  /// <summary>
  /// Builds the chunk from its 4-byte length field on: the 18 bytes of WAVEFORMATEX fields plus
  /// extraSize, then the cbSize word and the extra bytes themselves.
  /// </summary>
  static byte[] FmtChunk(short extraSize, params byte[] extra)
  {
    MemoryStream ms = new MemoryStream();
    BinaryWriter w = new BinaryWriter(ms);
    w.Write(18 + extraSize);
    w.Write((short)2); w.Write((short)1); w.Write(8000); w.Write(4096); w.Write((short)256); w.Write((short)4);
    w.Write(extraSize);
    w.Write(extra);
    return ms.ToArray();
  }

  [Fact]
  public void WaveFormatExtraDataReadsAndWritesFmtChunk()
  {
    byte[] chunk = FmtChunk(4, 1, 2, 3, 4);
    WaveFormatExtraData fmt = new WaveFormatExtraData(new BinaryReader(new MemoryStream(chunk)));
    Assert.Equal(8000, fmt.SampleRate);
    // ExtraData can be longer than the bytes read, so only its first four are compared.
    Assert.Equal(new byte[] { 1, 2, 3, 4 }, fmt.ExtraData[..4]);
    MemoryStream outMs = new MemoryStream();
    fmt.Serialize(new BinaryWriter(outMs));
    Assert.Equal(chunk, outMs.ToArray());
    // A cbSize of 101 is expected to be refused with InvalidDataException rather than read.
    Assert.Throws<InvalidDataException>(() => new WaveFormatExtraData(new BinaryReader(new MemoryStream(FmtChunk(101, new byte[101])))));
  }
}

using System;
using System.IO;
using NAudio.Wave.BRIRERA;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class FileTests : EngineTest
{
  [Fact]
  public void ConfigSavesAndLoadsThroughConfigTxt()
  {
    Config.Load();
    Assert.Null(Config.GetValue("a"));
    Config.SetValue("a", "1");
    Config.SetValue("b", "x=y");
    Config.SetValue("a", "2");
    Config.Save();
    Assert.Equal(new[] { "a=2", "b=x=y" }, File.ReadAllLines(Path.Combine(dir, "config.txt")));
    Config.RemoveKey("a");
    Config.RemoveKey("missing");
    Assert.Null(Config.GetValue("a"));
    Config.Load();
    Assert.Equal("2", Config.GetValue("a"));
    Assert.Equal("x=y", Config.GetValue("b"));
    File.Delete(Path.Combine(dir, "config.txt"));
    Config.Load();
    Assert.Null(Config.GetValue("b"));
  }

  [Fact]
  public void DesEncryptThenDecryptGivesInputBack()
  {
    DESEncrypt.Init();
    byte[] plain = new byte[30000];
    new System.Random(1).NextBytes(plain);
    byte[] data = (byte[])plain.Clone();
    Assert.Equal(plain, DESEncrypt.DesDecrypt(DESEncrypt.DesEncrypt(data)));
  }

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
    Assert.Equal(new byte[] { 1, 2, 3, 4 }, fmt.ExtraData[..4]);
    MemoryStream outMs = new MemoryStream();
    fmt.Serialize(new BinaryWriter(outMs));
    Assert.Equal(chunk, outMs.ToArray());
    Assert.Throws<InvalidDataException>(() => new WaveFormatExtraData(new BinaryReader(new MemoryStream(FmtChunk(101, new byte[101])))));
  }

  [Fact]
  public void AssetBundleUtilityPathsAndMd5()
  {
    Application.streamingAssetsPath = dir + "/sa";
    Assert.Equal("File/Android", AssetBundleUtility.fileFolderName);
    Assert.Equal("Android", AssetBundleUtility.GetPlatformName(RuntimePlatform.Android));
    Assert.Equal(dir + "/File/Android", AssetBundleUtility.GetAssetBundleFolder());
    Assert.Equal(dir + "/sa/File/Android", AssetBundleUtility.GetStreamingAssetBundleFolder());
    Assert.Equal("900150983cd24fb0d6963f7d28e17f72", AssetBundleUtility.GetMd5ByUrl("abc"));
    Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", AssetBundleUtility.GetMd5ByBuffer(new byte[0]));
  }

  // version.txt and File/Android/file.txt, made by 7z
  internal const string Init7z = "N3q8ryccAARkKSedjgAAAAAAAAAiAAAAAAAAABj/RC8BAAZtYWlufHg3AAAAgTMHrg/Oha6S96Bt85fwn+Bzo/TAs1CZRKAJreQxY06cNpFAlWT6FnqUGZJ9fDHzEPyWQHxuyI4t8e59nwW/vkOK7N9bIPCkxES+8Lkrx2h6tA6XfH2Q6XcU2j4dCaNbSusMyeXTWmKzvrKC1BsB78A/erofCDaPQAfbmpNRYAAAFwYLAQmAgwAHCwEAASMDAQEFXQAQAAAMgNYKAWm+1WoAAA==";

  [Fact]
  public void SevenZipUnpacksArchiveAndLzmaFiles()
  {
    SevenZip.SevenZipHelper.UnzipMemory(new MemoryStream(Convert.FromBase64String(Init7z)), dir);
    Assert.Equal("7", File.ReadAllText(Path.Combine(dir, "version.txt")));
    Assert.Equal("main|x", File.ReadAllText(Path.Combine(dir, "File/Android/file.txt")));

    byte[] plain = System.Text.Encoding.UTF8.GetBytes(new string('a', 500) + "|end");
    byte[] packed = Lzma(plain, plain.Length);
    Assert.Equal(plain, SevenZip.SevenZipHelper.UnzipBuffer(packed, true));
    string path = Path.Combine(dir, "file.txt.tmp");
    File.WriteAllBytes(path, Lzma(plain, -1));
    SevenZip.SevenZipHelper.UnzipToSameNameFile(path);
    Assert.Equal(plain, File.ReadAllBytes(path));
    Assert.ThrowsAny<Exception>(() => SevenZip.SevenZipHelper.UnzipBuffer(new byte[3], false));
  }
}

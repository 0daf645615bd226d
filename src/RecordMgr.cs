/*
 * Records microphone audio into one shared AudioClip and converts it for transfer, playback or MP3
 * export. TryStartRecording starts a non-looping capture of up to 11 seconds at 14400 Hz on the
 * default device. EndRecording stops it and reports the whole seconds captured. GetClipData turns
 * the clip into 16-bit samples compressed twice with LZMA, and SetClipData reverses that into the
 * same clip. MakeMp3File builds a WAV stream in memory from the clip and encodes it with LAME.
 */
using UnityEngine;
using System.Text;
using System;

public class RecordMgr
{
  private static int maxRecordTime = 11;
  private static int samplingRate = 14400;

  private static AudioClip clip;

  public static bool TryStartRecording()
  {
    try {
      // Ending any capture first lets a new one start even if an earlier one was never stopped.
      // Any exception from the Microphone calls returns false instead of propagating.
      Microphone.End(null);
      clip = Microphone.Start(null, false, maxRecordTime, samplingRate);
    } catch (Exception) {
      return false;
    }

    return true;
  }

  public static void EndRecording(out int length, out AudioClip outClip)
  {
    int recordPos = Microphone.GetPosition(null);
    if (Microphone.IsRecording(null))
    {
      // GetPosition counts samples, so integer division gives whole seconds rounded down. For
      // example, 30000 samples at 14400 Hz is 2 seconds.
      length = recordPos / samplingRate;
    }
    else
    {
      // A non-looping capture stops by itself once the clip is full, so a capture that is no
      // longer recording counts as the full 11 seconds.
      length = maxRecordTime;
    }
    Microphone.End(null);

    // Under one second the caller gets null, but the shared clip keeps what was recorded.
    if (length < 1)
    {
      outClip = null;
      return;
    }

    outClip = clip;
  }

  public static byte[] GetClipData()
  {
    return GetData(clip);
  }

  public static AudioClip SetClipData(byte[] bytes)
  {
    // Decoded samples overwrite the shared clip from its start, so the clip must already exist
    // from an earlier recording.
    SetData(clip, bytes);
    return clip;
  }

  public static AudioClip SetClipData(float[] samples)
  {
    clip.SetData(samples, 0);
    return clip;
  }

  public static float playRecord(AudioClip _clip)
  {
    // Each call creates a new object, which is destroyed after maxRecordTime + 1 = 12 seconds
    // whatever the clip length. The return value is the clip length in seconds.
    GameObject talkObject = new GameObject("TalkAudio");

    AudioSource talkSource = (AudioSource)talkObject.AddComponent(typeof(AudioSource));

    float recordTime = 0;
    if (_clip != null) {
      talkSource.clip = _clip;
      recordTime = _clip.length;
    }
    else {
      talkSource.clip = clip;
      recordTime = clip.length;
    }

    // face the voice source to the AudioListener
    talkSource.volume = 1;
    talkSource.panStereo = 0;
    talkSource.spatialBlend = 0;

    talkSource.Play();

    MonoBehaviour.Destroy(talkObject, maxRecordTime + 1);
    return recordTime;
  }


  public static byte[] GetData(AudioClip clip)
  {
    // Samples are interleaved, so a stereo clip of 1000 frames gives 2000 floats and 4000 bytes.
    float[] samples = new float[clip.samples * clip.channels];
    clip.GetData(samples, 0);
    byte[] outData = new byte[samples.Length * 2];
    int rescaleFactor = 32767;

    for (int i = 0; i < samples.Length; i++) {
      // Scaling by 32767 maps the range -1 to 1 onto 16-bit values. For example, 0.5 becomes 16383
      // after the cast truncates toward zero.
      short value = (short)(samples[i] * rescaleFactor);
      byte[] temp = BitConverter.GetBytes(value);

      outData[i * 2] = temp[0];
      outData[i * 2 + 1] = temp[1];
    }

    LogSystem.Instance.Log("GetData length=" + outData.Length);
    // The data is compressed twice, so SetData must decompress twice.
    byte[] outZipData = compressBytes(outData);
    LogSystem.Instance.Log("GetData2  length=" + outZipData.Length);

    return outZipData;
  }

  public static void SetData(AudioClip clip, byte[] bytes)
  {
    bytes = deCompressBytes(bytes);

    float[] samples = new float[bytes.Length / 2];
    int rescaleFactor = 32767;

    for (int i = 0; i < bytes.Length / 2; i++) {
      // Each sample is rebuilt low byte first. Bytes 0xFF, 0x7F give 32767, which is 1.0. Bytes
      // 0x00, 0x80 give 32768, which the cast to short wraps to -32768.
      short convert = (short)(bytes[2 * i] + bytes[2 * i + 1] * 256);
      samples[i] = (float)convert / rescaleFactor;
    }

    clip.SetData(samples, 0);
  }


  /// <summary>
  /// Same 16-bit conversion as GetData but without compression, giving raw PCM for the WAV data
  /// chunk.
  /// </summary>
  public static byte[] GetData16(AudioClip clip)
  {
    float[] samples = new float[clip.samples * clip.channels];
    clip.GetData(samples, 0);
    byte[] outData = new byte[samples.Length * 2];
    int rescaleFactor = 32767;

    for (int i = 0; i < samples.Length; i++) {
      short temshort = (short)(samples[i] * rescaleFactor);
      Byte[] temdata = System.BitConverter.GetBytes(temshort);
      temdata.CopyTo(outData, i * 2);
    }
    return outData;
  }


  public static void WaveFileToMP3File(string waveFileName, string mp3FileName, NAudio.Lame.LAMEPreset bitRate = NAudio.Lame.LAMEPreset.ABR_32)
  {
    using (NAudio.Wave.WaveFileReader reader = new NAudio.Wave.WaveFileReader(waveFileName)) {
      using (NAudio.Lame.LameMP3FileWriter writer = new NAudio.Lame.LameMP3FileWriter(mp3FileName, reader.WaveFormat, bitRate)) {
        // The copy itself is done by ExtendUtility.CopyTo. Both the reader and the writer are
        // disposed when it returns or throws.
        ExtendUtility.CopyTo(reader, writer);
      }
    }
  }

  public static void WaveBytesToMP3File(System.IO.MemoryStream memoryStream, string mp3FileName, NAudio.Lame.LAMEPreset bitRate = NAudio.Lame.LAMEPreset.ABR_32)
  {
    using (NAudio.Wave.WaveFileReader reader = new NAudio.Wave.WaveFileReader(memoryStream)) {
      using (NAudio.Lame.LameMP3FileWriter writer = new NAudio.Lame.LameMP3FileWriter(mp3FileName, reader.WaveFormat, bitRate)) {
        ExtendUtility.CopyTo(reader, writer);
      }
    }
  }

  public static void MakeMp3File(string mp3FileName)
  {
    IOManager.Instance.DeleteFile(mp3FileName);
    WaveBytesToMP3File(EncodeToWAV(clip), mp3FileName, NAudio.Lame.LAMEPreset.ABR_32);
  }

  public static System.IO.MemoryStream EncodeToWAV(AudioClip clip)
  {
    System.IO.MemoryStream stream = new System.IO.MemoryStream();
    // Reserves 44 zero bytes for the header, so the sample data can be written first and the
    // header filled in once the total length is known.
    stream.Write(new byte[44], 0, 44);

    byte[] Sampledata = GetData16(clip);
    stream.Write(Sampledata, 0, Sampledata.Length);

    stream.Seek(0, System.IO.SeekOrigin.Begin);

    byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");  //文件标识符
    stream.Write(riff, 0, 4);

    // This is computed after the data is written. For example, a mono 11-second clip at 14400 Hz
    // has 158400 samples, so 316800 data bytes and a 316844-byte stream, which makes this field
    // 316836.
    byte[] chunkSize = System.BitConverter.GetBytes((int)(stream.Length - 8));  //文件长度
    stream.Write(chunkSize, 0, 4);

    byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");  //文件类型
    stream.Write(wave, 0, 4);

    byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");    //文件标识符描述
    stream.Write(fmt, 0, 4);

    byte[] subChunk1 = System.BitConverter.GetBytes(16);       //Wav文件头大小，数值大小一般为16
    stream.Write(subChunk1, 0, 4);

    UInt16 pcmFormat = 1; //PCM量化格式码

    byte[] audioFormat = System.BitConverter.GetBytes(pcmFormat);
    stream.Write(audioFormat, 0, 2);

    // GetBytes of an int returns four bytes and only the first two are written, which are the low
    // half on a little-endian host.
    byte[] numChannels = System.BitConverter.GetBytes(clip.channels);
    stream.Write(numChannels, 0, 2);

    byte[] sampleRate = System.BitConverter.GetBytes(clip.frequency);
    stream.Write(sampleRate, 0, 4);

    // For that same mono 14400 Hz clip, this is 28800 bytes per second, and the block align below
    // is 2.
    byte[] byteRate = System.BitConverter.GetBytes(clip.frequency * clip.channels * 2); // sampleRate * bytesPerSample*number of channels
    stream.Write(byteRate, 0, 4);

    UInt16 blockAlign = (ushort)(clip.channels * 2);
    stream.Write(System.BitConverter.GetBytes(blockAlign), 0, 2);

    UInt16 bps = 16;
    byte[] bitsPerSample = System.BitConverter.GetBytes(bps);
    stream.Write(bitsPerSample, 0, 2);

    byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
    stream.Write(datastring, 0, 4);

    byte[] subChunk2 = System.BitConverter.GetBytes(clip.samples * clip.channels * 2);
    stream.Write(subChunk2, 0, 4);

    stream.Seek(0, System.IO.SeekOrigin.Begin);

    return stream;
  }

  private static byte[] compressBytes(byte[] sourceByte)
  {
    System.IO.MemoryStream input = new System.IO.MemoryStream(sourceByte);
    LogSystem.Instance.Log("compressBytes length=" + input.Length);

    // 在压缩
    byte[] b1 = compressStream(input);
    // 把相同的再压2边
    System.IO.MemoryStream input2 = new System.IO.MemoryStream(b1);
    // The second pass compresses the first pass's whole output, header included.
    return compressStream(input2);
  }


  private static byte[] deCompressBytes(byte[] sourceByte)
  {
    System.IO.MemoryStream input = new System.IO.MemoryStream(sourceByte);
    return deCompressStream(new System.IO.MemoryStream(deCompressStream(input)));
  }

  // 这是7zip压缩算法
  private static byte[] compressStream(System.IO.Stream sourceStream)
  {
    // The output holds the 5-byte LZMA properties, then the input length as 8 little-endian bytes,
    // then the compressed data. This is the layout deCompressStream reads back.
    System.IO.MemoryStream streamOut = new System.IO.MemoryStream();
    bool reduceSize = false;
    int dictionary = 1 << 21; // 2M
    if (!reduceSize) {
      dictionary = 1 << 23; // 8M
    }
    int posStateBits = 2;
    int litContextBits = 3;
    int litPosBits = 0;
    int algorithm = 2;
    int numFastBytes = 128;
    String mf = "bt4";
    bool eos = false;
    SevenZip.CoderPropID[] propIDs =  {
      SevenZip.CoderPropID.DictionarySize,
      SevenZip.CoderPropID.PosStateBits,
      SevenZip.CoderPropID.LitContextBits,
      SevenZip.CoderPropID.LitPosBits,
      SevenZip.CoderPropID.Algorithm,
      SevenZip.CoderPropID.NumFastBytes,
      SevenZip.CoderPropID.MatchFinder,
      SevenZip.CoderPropID.EndMarker
    };
    object[] properties = {
      dictionary,
      posStateBits,
      litContextBits,
      litPosBits,
      algorithm,
      numFastBytes,
      mf,
      eos
    };

    SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
    encoder.SetCoderProperties(propIDs, properties);
    encoder.WriteCoderProperties(streamOut);
    long fileSize = sourceStream.Length;
    LogSystem.Instance.Log("compressStream length=" + sourceStream.Length);
    for (int i = 0; i < 8; i++) {
      streamOut.WriteByte((Byte)(fileSize >> (8 * i)));
    }
    LogSystem.Instance.Log("compressStream streamOut length=" + streamOut.Length);
    encoder.Code(sourceStream, streamOut, sourceStream.Length, -1, null);

    LogSystem.Instance.Log("compressStream streamOut length=" + streamOut.Length);
    byte[] outByte = new byte[streamOut.Length];

    streamOut.Position = 0;
    streamOut.Read(outByte, 0, outByte.Length);

    // Both streams are closed here, including the input passed in by the caller.
    sourceStream.Close();
    streamOut.Close();

    return outByte;
  }

  // 这是7zip解压缩算法
  private static byte[] deCompressStream(System.IO.Stream sourceStream)
  {
    System.IO.MemoryStream streamOut = new System.IO.MemoryStream();

    byte[] properties = new byte[5];
    // Fewer than 5 property bytes, or fewer than 8 size bytes below, throws before any decoding
    // starts.
    if (sourceStream.Read(properties, 0, 5) != 5)
      throw (new Exception("input .lzma is too short"));
    SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
    decoder.SetDecoderProperties(properties);


    long outSize = 0;
    for (int i = 0; i < 8; i++) {
      int v = sourceStream.ReadByte();
      if (v < 0) {
        throw (new System.Exception("Can't Read 1"));
      }

      outSize |= ((long)(byte)v) << (8 * i);
    }

    // Everything after the 13-byte header is treated as compressed data, and decoding produces
    // outSize bytes.
    long compressedSize = sourceStream.Length - sourceStream.Position;
    decoder.Code(sourceStream, streamOut, compressedSize, outSize, null);

    byte[] outByte = new byte[streamOut.Length];

    streamOut.Position = 0;
    streamOut.Read(outByte, 0, outByte.Length);

    sourceStream.Close();
    streamOut.Close();

    return outByte;
  }

}

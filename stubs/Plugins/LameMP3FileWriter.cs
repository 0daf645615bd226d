// Replacement for NAudio.Lame: MP3 encoding through Debian's libmp3lame.so.0 (P/Invoke).
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace NAudio.Lame
{
  /// LAME's own preset numbers: ABR_n is an average bit rate of n kbps.
  public enum LAMEPreset
  {
    /// <summary>
    /// Only ABR_32 is defined here. NAudio.Lame's LAMEPreset also has the other ABR rates and named
    /// presets such as STANDARD.
    /// </summary>
    ABR_32 = 32
  }

  /// A write-only stream: 16-bit PCM in the given format goes in, MP3 frames come out.
  public class LameMP3FileWriter : Stream
  {
    const string Lib = "libmp3lame.so.0";
    [DllImport(Lib)] static extern IntPtr lame_init();
    [DllImport(Lib)] static extern int lame_set_in_samplerate(IntPtr gfp, int rate);
    [DllImport(Lib)] static extern int lame_set_num_channels(IntPtr gfp, int channels);
    [DllImport(Lib)] static extern int lame_set_preset(IntPtr gfp, int preset);
    [DllImport(Lib)] static extern int lame_init_params(IntPtr gfp);
    [DllImport(Lib)] static extern int lame_encode_buffer(IntPtr gfp, short[] left, short[] right, int samples, byte[] mp3buf, int size);
    [DllImport(Lib)] static extern int lame_encode_buffer_interleaved(IntPtr gfp, short[] pcm, int samples, byte[] mp3buf, int size);
    [DllImport(Lib)] static extern int lame_encode_flush(IntPtr gfp, byte[] mp3buf, int size);
    [DllImport(Lib)] static extern UIntPtr lame_get_lametag_frame(IntPtr gfp, byte[] buffer, UIntPtr size);
    [DllImport(Lib)] static extern int lame_close(IntPtr gfp);

    readonly Stream output;
    readonly int blockAlign;
    readonly byte[] pcm = new byte[1 << 16];
    readonly short[] samples = new short[1 << 15];
    readonly byte[] mp3 = new byte[(1 << 16) * 5 / 8 + 7200];
    int pcmBytes;
    IntPtr lame;

    public LameMP3FileWriter(string outFileName, WaveFormat format, LAMEPreset quality)
    {
      // Only 16-bit PCM is accepted here, while NAudio.Lame's writer also takes 32-bit IEEE float
      // input.
      if (format.BitsPerSample != 16 || format.Channels < 1 || format.Channels > 2)
        throw new ArgumentException("MP3 encoding takes 16-bit PCM, mono or stereo: " + format);
      blockAlign = 2 * format.Channels;
      lame = lame_init();
      lame_set_in_samplerate(lame, format.SampleRate);
      lame_set_num_channels(lame, format.Channels);
      lame_set_preset(lame, (int)quality);
      if (lame_init_params(lame) < 0) {
        lame_close(lame);
        lame = IntPtr.Zero;
        throw new ArgumentException("LAME does not take this format: " + format);
      }
      output = new FileStream(outFileName, FileMode.Create, FileAccess.Write);
    }

    public override bool CanRead { get { return false; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return true; } }
    public override long Length { get { throw new NotSupportedException(); } }
    public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
    public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override void Flush() { output.Flush(); }

    public override void Write(byte[] buffer, int offset, int count)
    {
      while (count > 0) {
        int n = Math.Min(count, pcm.Length - pcmBytes);
        Buffer.BlockCopy(buffer, offset, pcm, pcmBytes, n);
        pcmBytes += n;
        offset += n;
        count -= n;
        if (pcmBytes == pcm.Length)
          Encode();
      }
    }

    // Encodes the whole sample frames held; a split frame's bytes wait for the next write.
    void Encode()
    {
      int frames = pcmBytes / blockAlign, used = frames * blockAlign;
      Buffer.BlockCopy(pcm, 0, samples, 0, used);
      int n = blockAlign == 4 ? lame_encode_buffer_interleaved(lame, samples, frames, mp3, mp3.Length)
        : lame_encode_buffer(lame, samples, samples, frames, mp3, mp3.Length);
      if (n < 0)
        throw new IOException("LAME encoding failed: " + n);
      output.Write(mp3, 0, n);
      pcmBytes -= used;
      Buffer.BlockCopy(pcm, used, pcm, 0, pcmBytes);
    }

    /// Ends the MP3, fills in its VBR header at the start of the file and closes it.
    protected override void Dispose(bool disposing)
    {
      try {
        if (disposing && lame != IntPtr.Zero) {
          Encode();
          int n = lame_encode_flush(lame, mp3, mp3.Length);
          if (n > 0)
            output.Write(mp3, 0, n);
          int tag = (int)lame_get_lametag_frame(lame, mp3, (UIntPtr)mp3.Length);
          if (tag > 0) {
            output.Position = 0;
            output.Write(mp3, 0, tag);
          }
        }
      } finally {
        if (lame != IntPtr.Zero)
          lame_close(lame);
        lame = IntPtr.Zero;
        if (disposing)
          output.Dispose();
        base.Dispose(disposing);
      }
    }
  }
}

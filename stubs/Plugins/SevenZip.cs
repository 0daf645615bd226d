// Replacement for the LZMA SDK's C# coder (SevenZip.Compression.LZMA): hands on to SharpCompress's LZMA.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
  public enum CoderPropID
  {
    DictionarySize,
    PosStateBits,
    LitContextBits,
    LitPosBits,
    NumFastBytes,
    MatchFinder,
    Algorithm,
    EndMarker
  }

  public interface ICodeProgress { }
}

namespace SevenZip.Compression.LZMA
{
  /// Classic LZMA: the caller writes the 5 property bytes (WriteCoderProperties) and the size itself.
  /// SharpCompress's encoder always works with lc=3, lp=0, pb=2 and bt4, so only those are accepted.
  public class Encoder
  {
    const int LitContextBits = 3, LitPosBits = 0, PosStateBits = 2;
    int dictionarySize = 1 << 22;
    int numFastBytes = 32;
    bool endMarker;

    public void SetCoderProperties(CoderPropID[] propIDs, object[] properties)
    {
      for (int i = 0; i < propIDs.Length; i++) {
        object value = properties[i];
        switch (propIDs[i]) {
          case CoderPropID.DictionarySize: dictionarySize = (int)value; break;
          case CoderPropID.NumFastBytes: numFastBytes = (int)value; break;
          case CoderPropID.EndMarker: endMarker = (bool)value; break;
          case CoderPropID.Algorithm: break;
          case CoderPropID.MatchFinder:
            if (!"bt4".Equals(((string)value).ToLowerInvariant()))
              throw new ArgumentException("match finder not supported: " + value);
            break;
          default:
            int fixedValue = propIDs[i] == CoderPropID.PosStateBits ? PosStateBits
              : propIDs[i] == CoderPropID.LitContextBits ? LitContextBits : LitPosBits;
            if ((int)value != fixedValue)
              throw new ArgumentException(propIDs[i] + " must be " + fixedValue);
            break;
        }
      }
    }

    public void WriteCoderProperties(Stream outStream)
    {
      outStream.WriteByte((byte)((PosStateBits * 5 + LitPosBits) * 9 + LitContextBits));
      for (int i = 0; i < 4; i++)
        outStream.WriteByte((byte)(dictionarySize >> (8 * i)));
    }

    /// Encodes inSize bytes (all that is left when -1) of inStream onto outStream, leaving it open.
    /// No caller asks for progress: none is reported.
    public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
    {
      long read = 0;
      LzmaEncoderProperties properties = new LzmaEncoderProperties(endMarker, dictionarySize, numFastBytes);
      using (LzmaStream lzma = new LzmaStream(properties, false, new KeepOpenStream(outStream))) {
        byte[] buffer = new byte[1 << 16];
        int n;
        while ((inSize < 0 || read < inSize)
          && (n = inStream.Read(buffer, 0, (int)(inSize < 0 ? buffer.Length : Math.Min(buffer.Length, inSize - read)))) > 0) {
          lzma.Write(buffer, 0, n);
          read += n;
        }
      }
    }

    /// Lets LzmaStream dispose its output without closing the caller's stream.
    class KeepOpenStream : Stream
    {
      readonly Stream inner;
      public KeepOpenStream(Stream inner) { this.inner = inner; }
      public override bool CanRead { get { return false; } }
      public override bool CanSeek { get { return false; } }
      public override bool CanWrite { get { return true; } }
      public override long Length { get { return inner.Length; } }
      public override long Position { get { return inner.Position; } set { throw new NotSupportedException(); } }
      public override void Flush() { inner.Flush(); }
      public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
      public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
      public override void SetLength(long value) { throw new NotSupportedException(); }
      public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
    }
  }

  public class Decoder
  {
    readonly SharpCompress.Compressors.LZMA.Decoder decoder = new SharpCompress.Compressors.LZMA.Decoder();

    public void SetDecoderProperties(byte[] properties)
    {
      decoder.SetDecoderProperties(properties);
    }

    /// outSize -1: the data ends with an end marker. No progress is reported.
    public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
    {
      if (outSize == 0)
        return; // SharpCompress takes an empty stream without end marker for bad data
      decoder.Code(inStream, outStream, inSize, outSize, null);
    }
  }
}

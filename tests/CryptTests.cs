/*
 * Checks the network cipher's encoder and decoder on per-packet key change and bad arguments. It
 * also checks ByteRingBuffer's length-prefixed packs and raw bytes, including writes and reads
 * that wrap past the end of a 16-byte buffer.
 */
using System;
using System.IO;
using NetFrameWork;
using Xunit;

public class CryptTests
{
  [Fact]
  public void KeyChangesPerPacketAndBadArgumentsGiveZero()
  {
    CDefNetCryptEncoder encoder = new CDefNetCryptEncoder();
    // The same three bytes encoded twice under one key give different output, so the encoder's
    // state moves on with each packet.
    encoder.SetPublicKey(BitConverter.GetBytes(1u), 4);
    byte[] a = { 1, 2, 3 }, b = { 1, 2, 3 };
    encoder.Encode(a, 3);
    encoder.Encode(b, 3);
    Assert.NotEqual(a, b);
    Assert.Equal(0, encoder.Encode(new byte[2], 2, new byte[3], 3));
    Assert.Equal(0, encoder.Encode(null, 3));
    Assert.Equal(0, encoder.Encode(new byte[3], 0));
    Assert.Equal(0, new CDefNetCryptDecoder().Decode(new byte[1], 1, null, 1));
  }

  /// <summary>
  /// Read puts one whole pack's payload into the stream and returns its length, or -1 while the
  /// pack is incomplete.
  /// </summary>
  static int ReadPack(ByteRingBuffer ring, out byte[] data)
  {
    MemoryStream ms = new MemoryStream();
    int n = ring.Read(ms);
    data = ms.ToArray();
    return n;
  }

  [Fact]
  public void RingBufferPacksWrapAround()
  {
    ByteRingBuffer ring = new ByteRingBuffer(16);
    byte[] data;
    Assert.True(ring.WritePack(new byte[] { 1, 2, 3, 4, 5, 6 }, 6));
    // A pack takes two length bytes plus its payload: 6 + 2 = 8.
    Assert.Equal(8, ring.DataSize);
    Assert.Equal(6, ReadPack(ring, out data));
    Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, data);
    // 12 bytes from index 8 cross the end of the buffer
    byte[] big = { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
    Assert.True(ring.WritePack(big, 10));
    // 12 of the 16 bytes are in use, leaving 4, too few for a 3-byte payload plus its 2 length
    // bytes.
    Assert.False(ring.WritePack(big, 3));
    Assert.Equal(10, ReadPack(ring, out data));
    Assert.Equal(big, data);
    Assert.Equal(0, ring.DataSize);
    // raw bytes: the second write wraps and ReadData joins both parts
    for (int k = 0; k < 2; k++)
    {
      // The first pass writes at indexes 4 to 13; the second starts at 14, puts 2 bytes there and
      // the other 8 from index 0.
      Assert.True(ring.Write(big, 10));
      byte[] raw = new byte[16];
      Assert.Equal(10, ring.ReadData(raw));
      Assert.Equal(big, raw[..10]);
    }
  }

  [Fact]
  public void RingBufferWaitsForWholePacks()
  {
    ByteRingBuffer ring = new ByteRingBuffer(16);
    byte[] data;
    ring.Write(new byte[] { 2, 0, 9 }, 3);
    // The length bytes 2, 0 read as 2, low byte first, so one payload byte is not yet enough.
    // Later 9, 0 asks for 9 bytes and the 4 bytes stay unread.
    Assert.Equal(-1, ReadPack(ring, out data));
    ring.Write(new byte[] { 8 }, 1);
    Assert.Equal(2, ReadPack(ring, out data));
    Assert.Equal(new byte[] { 9, 8 }, data);
    ring.Write(new byte[] { 9, 0, 1, 2 }, 4);
    Assert.Equal(-1, ReadPack(ring, out data));
    Assert.Equal(4, ring.DataSize);
    Assert.Equal(0, new ByteRingBuffer(4).ReadData(new byte[4]));
  }
}

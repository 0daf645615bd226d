/*
 * Tests a binary serializer pair: a writer fills a MemoryStream, and a reader over the same bytes
 * is driven by the same sequence of Serialize calls, so each read lands on the value written at
 * that step. The tests cover round trips of primitives, strings, engine structs, enums, arrays and
 * callback-serialized elements. They also cover the string table layout, rejection of bad input, a
 * generic object dispatcher and fixed-width char arrays.
 */
using System;
using System.IO;
using NetFrameWork;
using UnityEngine;
using Xunit;

public class SerializerTests
{
  class Item { public int v; public string s; }

  static byte[] Write(Action<BinarySerializerWriter> body)
  {
    MemoryStream ms = new MemoryStream();
    BinarySerializerWriter w = new BinarySerializerWriter(new BinaryWriter(ms));
    body(w);
    // Close runs before ToArray so the returned bytes include whatever the writer emits on
    // closing.
    w.Close();
    return ms.ToArray();
  }

  static BinarySerializerReader Reader(byte[] bytes) { return new BinarySerializerReader(new BinaryReader(new MemoryStream(bytes))); }

  [Fact]
  public void WriterThenReaderRoundTripsEveryKind()
  {
    byte b = 200; short sh = -3; ushort us = 65000; int i = -7; uint ui = 0xDEADBEEF; long l = -1L << 40; ulong ul = ulong.MaxValue;
    float f = 1.5f; double d = Math.PI; bool bo = true; char c = 'x';
    string s1 = "hello", s2 = "ell", s3 = null, u8 = "中文 utf8" + new string('长', 1300); // 3911 bytes
    Color32 clr = new Color32 { r = 1, g = 2, b = 3, a = 4 }; Vector3 v3 = new Vector3(1, 2, 3);
    Rect rc = new Rect(1, 2, 3, 4); RectInt ri = new RectInt(1, 2, 3, 4);
    ENetConnectState st = ENetConnectState.OffseLine;
    int[] ia = { 1, 2, 3 }; float[] fa = { 0.5f }; Vector3[] va = { v3 };
    Item[] items = { new Item { v = 5, s = "a" }, new Item { v = 6, s = "hello" } };
    // The same callback serves both directions: writing pushes v then s of each element, and
    // reading fills them back in that order.
    SerializerCallback<Item> cb = (ser, it) => { ser.Serialize(ref it.v); ser.Serialize(ref it.s); };
    // dynamic: the writer and the reader share no type that holds every kind
    Action<dynamic> all = ser =>
    {
      ser.Serialize(ref b); ser.Serialize(ref sh); ser.Serialize(ref us); ser.Serialize(ref i); ser.Serialize(ref ui);
      ser.Serialize(ref l); ser.Serialize(ref ul); ser.Serialize(ref f); ser.Serialize(ref d); ser.Serialize(ref bo); ser.Serialize(ref c);
      ser.Serialize(ref s1); ser.Serialize(ref s2); ser.Serialize(ref s3); ser.SerializeUTF8String(ref u8);
      ser.Serialize(ref clr); ser.Serialize(ref v3); ser.Serialize(ref rc); ser.Serialize(ref ri); ser.SerializeEnum(ref st);
      ser.Serialize(ref ia); ser.Serialize(ref fa); ser.Serialize(ref va); ser.Serialize(ref items, cb);
    };
    // The lambda captures the locals, so passing them by ref lets the same body write them here
    // and overwrite them when replayed on the reader.
    byte[] bytes = Write(all);

    // Each variable is reset to a value unlike the written one, so the asserts below prove the
    // reader set it.
    b = 0; sh = 0; us = 0; i = 0; ui = 0; l = 0; ul = 0; f = 0; d = 0; bo = false; c = ' ';
    s1 = s2 = s3 = u8 = null; clr = new Color32(); v3 = new Vector3(); rc = new Rect(); ri = RectInt.zero; st = ENetConnectState.None;
    ia = null; fa = null; va = null; items = null;
    BinarySerializerReader r = Reader(bytes);
    all(r);
    Assert.Equal(bytes.Length, r.Length());
    Assert.Equal((byte)200, b); Assert.Equal(-3, sh); Assert.Equal(65000, us); Assert.Equal(-7, i); Assert.Equal(0xDEADBEEF, ui);
    Assert.Equal(-1L << 40, l); Assert.Equal(ulong.MaxValue, ul); Assert.Equal(1.5f, f); Assert.Equal(Math.PI, d); Assert.True(bo); Assert.Equal('x', c);
    // A null string written this way reads back as an empty string, not null.
    Assert.Equal("hello", s1); Assert.Equal("ell", s2); Assert.Equal(string.Empty, s3); Assert.Equal("中文 utf8" + new string('长', 1300), u8);
    Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { clr.r, clr.g, clr.b, clr.a });
    Assert.Equal(new Vector3(1, 2, 3), v3); Assert.Equal(new Rect(1, 2, 3, 4), rc); Assert.Equal(new RectInt(1, 2, 3, 4), ri);
    Assert.Equal(ENetConnectState.OffseLine, st);
    Assert.Equal(new[] { 1, 2, 3 }, ia); Assert.Equal(new[] { 0.5f }, fa); Assert.Equal(new Vector3(1, 2, 3), va[0]);
    Assert.Equal(2, items.Length); Assert.Equal(6, items[1].v); Assert.Equal("hello", items[1].s);
  }

  [Fact]
  public void StringTableSharesTextAndNullArraysReadAsNull()
  {
    string a = "hello", sub = "llo"; int[] none = null;
    byte[] bytes = Write(w => { w.Serialize(ref a); w.Serialize(ref sub); w.Serialize(ref none); });
    // header, then (position, length) pairs: "llo" points into "hello"
    Assert.Equal(0, BitConverter.ToInt32(bytes, 4));
    // Each table entry is two ints, so the first pair sits at offsets 4 and 8 and the second at 12
    // and 16; "llo" starts at index 2 of "hello".
    Assert.Equal(2, BitConverter.ToInt32(bytes, 12));
    BinarySerializerReader r = Reader(bytes);
    string x = null, y = null; int[] arr = { 9 };
    r.Serialize(ref x); r.Serialize(ref y); r.Serialize(ref arr);
    Assert.Equal("llo", y);
    // A null array written this way reads back as null and replaces the existing array.
    Assert.Null(arr);
  }

  [Fact]
  public void ReaderRejectsBadArraysAndNonEnums()
  {
    int big = 1000;
    byte[] bytes = Write(w => w.Serialize(ref big));
    int[] arr = null;
    // The reader takes the written 1000 as an array length and runs out of bytes.
    Assert.Throws<EndOfStreamException>(() => Reader(bytes).Serialize(ref arr));
    int notEnum = 0;
    // SerializeEnum given a non-enum int throws on the reader and, below, on the writer.
    Assert.Throws<ArgumentException>(() => Reader(bytes).SerializeEnum(ref notEnum));
    Assert.Throws<ArgumentException>(() => Write(w => w.SerializeEnum(ref notEnum)));
  }

  [Fact]
  public void GenericSerializerWritesEachMappedType()
  {
    object[] values = { true, (byte)1, (short)2, (ushort)3, 4, 3000000000u, -6L, 7UL, 8f, 9.0, "s", new NetUTF8String("u"), new NetCharArrayString("ab", 4), new object() };
    byte[] bytes = Write(w => { foreach (object v in values) GenericSerializer.Instance.SerializerObject(w, v); });
    // bool 1, byte 1, short 2, ushort 2, int 4, uint 4, long 8, ulong 8, float 4, double 8, string 8, utf8 2, chars 4; unmapped 0
    Assert.Equal(4 + 56 + 2, bytes.Length);
    ISerializer r = Reader(bytes);
    // l is a ulong, so the long written as -6 reads back as its bit pattern, hence the unchecked
    // cast in the expected values.
    bool bo = false; byte b = 0; short s = 0; ushort us = 0; int i = 0; uint ui = 0; ulong l = 0, ul = 0; float f = 0; double d = 0; string str = null, u8 = null;
    r.Serialize(ref bo); r.Serialize(ref b); r.Serialize(ref s); r.Serialize(ref us); r.Serialize(ref i); r.Serialize(ref ui);
    r.Serialize(ref l); r.Serialize(ref ul); r.Serialize(ref f); r.Serialize(ref d); r.Serialize(ref str); r.SerializeUTF8String(ref u8);
    // The four-byte slot holds "ab" followed by padding and reads back as "ab".
    Assert.Equal("ab", NetGlobal.ReadCharArray(r, 4));
    Assert.Equal(new object[] { true, (byte)1, (short)2, (ushort)3, 4, 3000000000u, unchecked((ulong)-6L), 7UL, 8f, 9.0, "s", "u" }, new object[] { bo, b, s, us, i, ui, l, ul, f, d, str, u8 });
    // A null serializer with a mapped value raises nothing.
    Assert.Null(Record.Exception(() => GenericSerializer.Instance.SerializerObject(null, 1)));
  }

  [Fact]
  public void CharArraysArePaddedAndCutAtFirstZero()
  {
    byte[] bytes = Write(w => { NetGlobal.WriteCharArray(w, "ab", 6); NetGlobal.WriteCharArray(w, "toolong", 4); NetGlobal.WriteCharArray(w, "名", 5); });
    // Four bytes precede the first slot; "ab" in a six-byte slot is padded with zeros.
    Assert.Equal(new byte[] { 97, 98, 0, 0, 0, 0 }, bytes[4..10]);
    ISerializer r = Reader(bytes);
    Assert.Equal("ab", NetGlobal.ReadCharArray(r, 6));
    // "toolong" is cut to its slot of four bytes.
    Assert.Equal("tool", NetGlobal.ReadCharArray(r, 4));
    // The character fills part of its five-byte slot and reads back cut at the first zero byte.
    Assert.Equal("名", NetGlobal.ReadCharArray(r, 5));
  }
}

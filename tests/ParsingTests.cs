/*
 * Pins down StringUtility's range parsing: each call reads only the span from a start index to an
 * end index, so a config line is split once into comma positions and every field parsed in place.
 * It also checks Format's conversion by target type and RectInt parsing and geometry. The class
 * carries no collection attribute, so it is not in the engine collection.
 */
using System;
using NetFrameWork;
using UnityEngine;
using Xunit;

public class ParsingTests
{
  /// <summary>
  /// These helpers parse the whole string as one span.
  /// </summary>
  static int ToInt(string s) { return StringUtility.ToInt(s, 0, s.Length); }
  static bool ToBool(string s) { return StringUtility.ToBool(s, 0, s.Length); }

  [Fact]
  public void ParsesAConfigLine()
  {
    string line = "hp, 120, 0x1F, -2.5, true";
    var pos = StringUtility.Split(line, 0, line.Length, ',');
    // Split returns each comma's index and then the end, so field i spans pos[i-1] + 1 up to
    // pos[i]; for example " 0x1F" is indexes 8 to 12.
    Assert.Equal(new[] { 2, 7, 13, 19, line.Length }, pos);
    Assert.Equal(120, StringUtility.ToInt(line, pos[0] + 1, pos[1]));
    // ToUInt reads hex: 0x1F gives 31.
    Assert.Equal(31u, StringUtility.ToUInt(line, pos[1] + 1, pos[2]));
    Assert.Equal(-2.5f, StringUtility.ToFloat(line, pos[2] + 1, pos[3]));
    Assert.True(StringUtility.ToBool(line, pos[3] + 1, pos[4]));
  }

  [Fact]
  public void NumberRules()
  {
    // Digits stop at the first non-digit, leading spaces are skipped, and a '+' sign yields 0.
    Assert.Equal(12, ToInt("12px"));
    Assert.Equal(-7, ToInt("  -7"));
    Assert.Equal(0, ToInt("+5"));
    // ToUInt reads hex even without 0x, so "10" is 16; in "0xabz" it stops at z, giving 0xAB.
    Assert.Equal(16u, StringUtility.ToUInt("10", 0, 2));
    Assert.Equal(0u, StringUtility.ToUInt("0", 0, 1));
    Assert.Equal(0xABu, StringUtility.ToUInt("0xabz", 0, 5));
    Assert.Equal(-12.25f, StringUtility.ToFloat("-12.25", 0, 6));
  }

  [Fact]
  public void ToBoolNeedsEveryLetterOfTrue()
  {
    // Case does not matter and leading spaces are skipped, but the rest of the span must be
    // exactly the four letters, so "true " fails.
    Assert.True(ToBool("True"));
    Assert.True(ToBool("tRuE"));
    Assert.True(ToBool(" true"));
    Assert.False(ToBool("none"));
    Assert.False(ToBool("tree"));
    Assert.False(ToBool("true "));
    Assert.False(ToBool("false"));
  }

  [Fact]
  public void SubstringsAndQuotes()
  {
    // Spaces around the token are trimmed and the enclosing double quotes removed.
    Assert.Equal("ab", StringUtility.Substring("  \"ab\"  ", 0, 8));
    string p = "  \"ab\" , c";
    int next = -1;
    Assert.Equal("ab", StringUtility.Substring(p, 0, p.Length, ',', ref next));
    // next is one past the comma at index 7.
    Assert.Equal(8, next);
    string q = "\"a,b\",c";
    // Substring ignores quotes, so the first comma splits "a,b" and the lone quote stays;
    // SubstringSafe then skips the quoted comma, giving a,b with next 6.
    Assert.Equal("\"a", StringUtility.Substring(q, 0, q.Length, ',', ref next));
    Assert.Equal(3, next);
    Assert.Equal("a,b", StringUtility.SubstringSafe(q, 0, q.Length, ',', ref next));
    Assert.Equal(6, next);
    Assert.Equal("'x y'", StringUtility.SubstringSafe("'x y' z", 0, 7, ',', ref next));
    // The last token ends at the range's end.
    Assert.Equal("bc", StringUtility.Substring("a,bc", 2, 4, ',', ref next));
    // A span of spaces alone comes back empty.
    Assert.Equal("", StringUtility.Substring("a, ", 2, 3, ',', ref next));
    Assert.Equal("y z", StringUtility.SubstringSafe("x,\"y z\"", 2, 7, ',', ref next));
    Assert.Equal("", StringUtility.SubstringSafe("a, ", 2, 3, ',', ref next));
  }

  [Fact]
  public void RemoveCommentsKeepsQuotedText()
  {
    Assert.Equal("a b", StringUtility.RemoveComments("a // c\nb"));
    Assert.Equal("x  z", StringUtility.RemoveComments("x /* y */ z"));
    string quoted = "s = \"//x\"";
    // Text without comments comes back as the same string instance.
    Assert.Same(quoted, StringUtility.RemoveComments(quoted));
  }

  [Fact]
  public void FormatEachType()
  {
    // uint is parsed as hex, so "1F" gives 31.
    Assert.Equal(31u, StringUtility.Format("1F", typeof(uint)));
    Assert.Equal(5, StringUtility.Format("5", typeof(int)));
    Assert.Equal(1.5f, StringUtility.Format("1.5", typeof(float)));
    Assert.Equal(true, StringUtility.Format("True", typeof(bool)));
    Assert.Equal(false, StringUtility.Format("none", typeof(bool)));
    // A leading tag field precedes the numbers, as with RectInt below.
    Assert.Equal(new Vector2(1, 2), StringUtility.Format("p,1,2", typeof(Vector2)));
    // Enum names match regardless of case; an unknown name throws ArgumentException.
    Assert.Equal(ENetConnectState.ConnectOK, StringUtility.Format("connectok", typeof(ENetConnectState)));
    Assert.Equal(new[] { 1, 2 }, StringUtility.Format("1;2", typeof(int[])));
    Assert.Equal("x", StringUtility.Format("x", typeof(string)));
    // An empty string, or a type Format does not handle such as double, gives null.
    Assert.Null(StringUtility.Format("", typeof(int)));
    Assert.Null(StringUtility.Format("1", typeof(double)));
    Assert.Throws<ArgumentException>(() => StringUtility.Format("nope", typeof(ENetConnectState)));
  }

  [Fact]
  public void RectIntParseAndGeometry()
  {
    RectInt rc = RectInt.TryParse("r,10,20,30,40");
    Assert.Equal(new RectInt(10, 20, 30, 40), rc);
    // Too few fields give RectInt.zero.
    Assert.Equal(RectInt.zero, RectInt.TryParse("1,2"));
    // The constructor takes two corners, the far one exclusive: (30, 25) lies on the right edge
    // and is outside, and a rectangle starting at x 30 only touches.
    Assert.True(rc.Contains(10, 20));
    Assert.False(rc.Contains(30, 25));
    Assert.True(rc.Overlaps(new RectInt(29, 39, 50, 50)));
    Assert.False(rc.Overlaps(new RectInt(30, 20, 50, 40)));
    RectInt m = new RectInt(2, 3, 6, 8);
    m.MoveToXY(new Vector2Int(10, 0));
    // MoveToXY keeps the size: (2,3)-(6,8) is 4 by 5, so moving to (10,0) gives (10,0)-(14,5).
    Assert.Equal(new RectInt(10, 0, 14, 5), m);
  }
}

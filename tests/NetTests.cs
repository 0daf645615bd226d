/*
 * Exercises the client's TCP path from NetSystem.Connect through the handshake to the handlers
 * registered on NetInterface, using GameServer for full round trips and FakeServer, a one-shot
 * listener thread, to script handshake replies and slow readers. The constructor creates one
 * NetSystem object, steps a frame, then initialises NetInterface and registers onState, which
 * appends each ENetConnectState to states; Connect clears that list before every attempt. Dispose
 * unregisters the handler, closes the connection and stops the server, in that order. The framing
 * tests drive NetPacketMessage directly, without a socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetFrameWork;
using UnityEngine;
using Xunit;
using static TestSupport;
using S = NetFrameWork.ENetConnectState;

// TCP through NetSystem and NetInterface against the game server stand-in, and the rules under it:
// the handshake checks, the state events, the framing with the wait lists.
[Collection("engine")]
public class NetTests : EngineTest
{
  /// <summary>
  /// Start(0) gives back the port actually bound, kept in port.
  /// </summary>
  readonly GameServer server = new GameServer();
  readonly int port;
  readonly List<S> states = new List<S>();
  /// <summary>
  /// Kept in a field so Dispose unregisters the same delegate it registered.
  /// </summary>
  readonly NetStateEvent onState;

  public NetTests()
  {
    port = server.Start(0);
    new GameObject("NetSystem").AddComponent<NetSystem>();
    EngineHost.Step();
    NetInterface.Instance.Init();
    onState = s => states.Add(s);
    NetInterface.Instance.RegisterStateEvent(onState);
  }

  public override void Dispose()
  {
    NetInterface.Instance.UnregisterStateEvent(onState);
    NetSystem.Instance.CloseConnect();
    server.Stop();
    base.Dispose();
  }

  void Connect(string host, int toPort)
  {
    states.Clear();
    NetSystem.Instance.Connect(host, toPort, false);
    // The wait ends on a completed handshake or on any state other than ConnectOK, so
    // ConnectError, DnsError and NotReachable end it too.
    StepUntil(() => states.Contains(S.ConnectHandshakeOK) || states.Any(s => s != S.ConnectOK));
  }

  [Fact]
  public void MessagesComeBackFromTheServerPlainAndCrypted()
  {
    List<string> got = new List<string>();
    // The group byte 7 selects this handler; reads start at the byte after it, in the order the
    // fields were sent, and IsReceiveEnd is True once all are consumed.
    NetInterface.Instance.RegisterNetMessage(7, g => got.Add(string.Join(" ", NetInterface.ReadUByte(),
      NetInterface.ReadLong(), NetInterface.ReadBool(), NetInterface.ReadString(), NetInterface.ReadCharArray(8), NetInterface.IsReceiveEnd)));
    NetInterface.Instance.RegisterNetMessage(8, g => got.Add(string.Join(" ", NetInterface.ReadUByte(),
      NetInterface.ReadInt32(), NetInterface.ReadString(), NetInterface.ReadFloat(), NetInterface.ReadLoginAccount(), NetInterface.IsReceiveEnd)));
    // ReadRecordClipData yields a path to a file holding the received clip.
    NetInterface.Instance.RegisterNetMessage(9, g => got.Add(NetInterface.ReadUByte() + " " + NetInterface.ReadRecordClipData(1)));
    string clip = Path.Combine(dir, "clip.mp3");
    File.WriteAllBytes(clip, Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray());
    // As the handshake theory shows, only the name localhost asks for a key, so the same messages
    // travel plain and then encrypted.
    foreach (string host in new[] { "127.0.0.1", "localhost" })
    {
      Connect(host, port);
      Assert.Equal(new[] { S.ConnectOK, S.ConnectHandshakeOK }, states);
      got.Clear();
      // The first argument is the group; 3 is the first value the handler reads.
      NetInterface.SendNetMessage(7, 3, 42L, true, new NetUTF8String("héllo"), new NetCharArrayString("abc", 8));
      NetInterface.BeginSend();
      NetInterface.AppendUInt8(8);
      NetInterface.AppendUInt8(4);
      NetInterface.AppendInt32(-5);
      NetInterface.AppendString("wörld");
      NetInterface.WriteFloat(1.5f);
      NetInterface.AppendLoginAccount("12345678901");
      NetInterface.EndSend();
      NetInterface.BeginSend();
      NetInterface.AppendUInt8(9);
      NetInterface.AppendUInt8(1);
      NetInterface.WriteRecordClipData(1, clip);
      NetInterface.EndSend();
      StepUntil(() => got.Count == 3);
      // The third reply is a path, checked by content below.
      Assert.Equal(new[] { "3 42 True héllo abc True", "4 -5 wörld 1.5 12345678901 True" }, got.Take(2));
      string path = got[2].Substring(2);
      // The received clip is written to a new file rather than pointing at the one sent.
      Assert.NotEqual(clip, path);
      Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(path));
      NetSystem.Instance.CloseConnect();
      Assert.False(NetSystem.Instance.IsConnected());
    }

    // Local bytes reach the handler of their group.
    MemoryStream ms = new MemoryStream();
    BinarySerializerWriter w = new BinarySerializerWriter(new BinaryWriter(ms));
    byte group = 9;
    w.Serialize(ref group);
    byte seen = 0;
    NetInterface.Instance.RegisterNetMessage(9, g => seen = g);
    // Dispatch happens within the call, without an engine step, since seen is checked straight
    // after.
    NetSystem.Instance.RecieveLocalData(ms.ToArray());
    Assert.Equal(9, seen);
  }

  // A server that answers the handshake with the given byte changed, then serves (default: waits); gives back what the client sent.
  static byte[] FakeServer(int index, byte value, out int fakePort, out TcpListener listener, Action<NetworkStream> serve = null)
  {
    // Port 0 lets the system pick a free port, read back from LocalEndpoint.
    TcpListener l = listener = new TcpListener(IPAddress.Loopback, 0);
    l.Start();
    fakePort = ((IPEndPoint)l.LocalEndpoint).Port;
    // Filled later by the server thread; callers read it only after the handshake has run.
    byte[] sent = new byte[20];
    new Thread(() =>
    {
      try
      {
        Socket s = l.AcceptSocket();
        NetworkStream ns = new NetworkStream(s);
        ns.ReadExactly(sent, 0, 20);
        byte[] answer = { 20, 2, 0, 1, 0, 1, 0, 4, 1, 2, 3, 4, 0, 0, 0, 0, 0, 0, 0, 0 };
        // Each theory case changes one field of the otherwise fixed reply.
        answer[index] = value;
        ns.Write(answer, 0, 20);
        (serve ?? (_ => Thread.Sleep(5000)))(ns);
      }
      catch (Exception) { }
    }) { IsBackground = true }.Start();
    return sent;
  }

  [Theory]
  [InlineData("127.0.0.1", 5, 2, true)]   // no crypt
  [InlineData("localhost", 7, 12, true)]  // the default crypt, a key of 12 bytes
  [InlineData("127.0.0.1", 1, 3, false)]  // main version
  [InlineData("127.0.0.1", 3, 2, false)]  // byte order
  [InlineData("127.0.0.1", 4, 1, false)]  // compression
  public void HandshakeChecksTheServersSysInfo(string host, int index, byte value, bool ok)
  {
    int fakePort;
    TcpListener l;
    // sent is filled by the server thread once the client's 20 bytes arrive.
    byte[] sent = FakeServer(index, value, out fakePort, out l);
    try
    {
      states.Clear();
      NetSystem.Instance.Connect(host, fakePort, false);
      StepUntil(() => states.Contains(S.ConnectOK));
      // The second wait ends on either outcome: handshake accepted, or the client dropping the
      // connection.
      StepUntil(() => states.Contains(S.ConnectHandshakeOK) || !NetSystem.Instance.IsConnected());
      Assert.Equal(ok, states.Contains(S.ConnectHandshakeOK));
      Assert.Equal(ok, NetSystem.Instance.IsConnected());
      // The client's own: 20 bytes, version 2.0, byte order 1, a key only to a name.
      bool crypt = host == "localhost";
      Assert.Equal(new byte[] { 20, 2, 0, 1, 0, (byte)(crypt ? 1 : 2), 0, (byte)(crypt ? 4 : 0) }, sent.Take(8));
    }
    finally
    {
      // Stopping the listener in finally releases the port even when an assert fails.
      l.Stop();
    }
  }

  [Fact]
  public void StateEventsReachTheHandlers()
  {
    Connect("127.0.0.1", port);
    // A close from the server side is reported as OffseLine and leaves the client disconnected.
    server.CloseAll();
    StepUntil(() => states.Contains(S.OffseLine));
    Assert.Equal(new[] { S.ConnectOK, S.ConnectHandshakeOK, S.OffseLine }, states);
    Assert.False(NetSystem.Instance.IsConnected());

    // Closing from this side, again and again: no event, no crash, the next connect works.
    for (int i = 0; i < 100; i++)
    {
      Connect("127.0.0.1", port);
      Assert.Equal(new[] { S.ConnectOK, S.ConnectHandshakeOK }, states);
      NetSystem.Instance.CloseConnect();
    }
    for (int i = 0; i < 5; i++)
      EngineHost.Step();
    Assert.Equal(new[] { S.ConnectOK, S.ConnectHandshakeOK }, states);

    // FreePort gives a port nobody listens on, so the attempt ends in ConnectError only.
    Connect("127.0.0.1", FreePort());
    Assert.Equal(new[] { S.ConnectError }, states);
    Connect(new string('x', 300), port); // cannot resolve, asks no name server
    Assert.Equal(new[] { S.DnsError }, states);

    // Reachability is checked before connecting, so NotReachable comes first; the setting is
    // shared engine state and is restored in finally.
    Application.internetReachability = NetworkReachability.NotReachable;
    try
    {
      Connect("127.0.0.1", port);
    }
    finally
    {
      Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
    Assert.Equal(S.NotReachable, states[0]);
  }

  [Fact]
  public void SendsWaitingOnAFullSocketGoOutWholeAndInOrder()
  {
    // The server takes little and reads nothing for a second, so sends stay pending over frames; then it reads it all.
    byte[][] packs = Enumerable.Range(1, 300).Select(k => Enumerable.Range(0, 10000).Select(i => (byte)(i * k)).ToArray()).ToArray();
    // Each packet on the wire is its 2-byte little-endian length, 0x2710 = 10000, then its
    // payload.
    byte[] wire = packs.SelectMany(p => new byte[] { 0x10, 0x27 }.Concat(p)).ToArray(), got = new byte[wire.Length];
    bool done = false;
    int fakePort;
    TcpListener l;
    // The server sleeps a second before reading, so with its small receive buffer the client's
    // sends back up across frames.
    FakeServer(5, 2, out fakePort, out l, ns => { Thread.Sleep(1000); ns.ReadExactly(got); done = true; });
    l.Server.ReceiveBufferSize = 1;
    try
    {
      Connect("127.0.0.1", fakePort);
      // 300 packets in chunks of 20 give 15 frames, each followed by one engine step.
      foreach (byte[][] frame in packs.Chunk(20))
      {
        foreach (byte[] p in frame)
        {
          NetInterface.BeginSend();
          NetInterface.WriteBytes(p, 0, p.Length);
          NetInterface.EndSend();
        }
        EngineHost.Step();
      }
      StepUntil(() => done);
      Assert.Equal(wire, got);
    }
    finally
    {
      l.Stop();
    }
  }

  /// <summary>
  /// Frame(1, 10) is 0A 00 then ten bytes of 1; only the low length byte is set, so n must stay
  /// below 256.
  /// </summary>
  static byte[] Frame(byte v, int n)
  {
    byte[] b = new byte[n + 2];
    b[0] = (byte)n;
    for (int i = 2; i < b.Length; i++)
      b[i] = v;
    return b;
  }

  [Fact]
  public void FramingKeepsPacketsWholeAndInOrderThroughTheWaitLists()
  {
    // Send: a ring of 20 bytes takes one 10-byte packet; the next waits, and so does the one after it.
    NetPacketMessage send = new NetPacketMessage(16, 64, true);
    int[][] packs = { new[] { 1, 10 }, new[] { 2, 10 }, new[] { 3, 2 } };
    foreach (int[] p in packs)
    {
      send.BeginSend();
      // Only the payload, from offset 2, is written; the drained wire below still holds each
      // length, so the framing adds it.
      send.Serializer.Serialize(Frame((byte)p[0], p[1]), 2, p[1]);
      send.EndSend();
    }
    send.SendPacket(new byte[] { 4, 4, 4 }, 3); // the caller's own buffer
    List<byte> wire = new List<byte>();
    byte[] buf = new byte[64];
    // Drains until ReadSendData returns 0, collecting pending packets behind the first.
    for (int n; (n = send.ReadSendData(buf)) > 0; )
      wire.AddRange(buf.Take(n));
    byte[] frames = packs.SelectMany(p => Frame((byte)p[0], p[1])).ToArray();
    Assert.Equal(frames.Concat(Frame(4, 3)), wire);

    // Receive: a piece that does not fit waits whole, later pieces behind it; a 2-byte packet is read.
    NetPacketMessage receive = new NetPacketMessage(16, 64, false);
    // The frames are 12, 12 and 4 bytes long, so the three pieces are exactly one packet each.
    receive.ReceiveData(frames, 12);
    receive.ReceiveData(frames.Skip(12).ToArray(), 12);
    receive.ReceiveData(frames.Skip(24).ToArray(), 4);
    List<string> got = new List<string>();
    for (ISerializer sr; (sr = receive.ReadPacket()) != null; )
    {
      // Length is the payload size, the length field excluded.
      byte[] p = new byte[sr.Length()];
      sr.Serialize(p, 0, p.Length);
      got.Add(BitConverter.ToString(p));
    }
    Assert.Equal(packs.Select(p => BitConverter.ToString(Frame((byte)p[0], p[1]), 2)), got);
  }

  [Fact]
  public void BurstsOfFullSizePacketsEchoWhole()
  {
    List<byte[]> got = new List<byte[]>();
    // Reads everything after the current position, which is the payload past the group byte.
    NetInterface.Instance.RegisterNetMessage(5, g => got.Add(NetInterface.ReadBytes((int)(NetInterface.GetLength() - NetInterface.GetPosion()))));
    Connect("localhost", port);
    // Three payloads of 65000 bytes each, close to the 65535 packet limit the Lua test reads.
    byte[][] sent = Enumerable.Range(1, 3).Select(k => Enumerable.Range(0, 65000).Select(i => (byte)(i * k)).ToArray()).ToArray();
    foreach (byte[] b in sent)
    {
      NetInterface.BeginSend();
      NetInterface.AppendUInt8(5);
      NetInterface.WriteBytes(b, 0, b.Length);
      NetInterface.EndSend();
    }
    EngineHost.Step();
    Thread.Sleep(300); // the whole echo arrives before the next frame reads it
    StepUntil(() => got.Count == 3);
    Assert.Equal(sent, got);
  }
}

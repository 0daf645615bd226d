// Stand-in for the game server: answers the client's STPkgSysInfo, then echoes every framed packet (loopback only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NetFrameWork;

public class GameServer
{
  private List<TcpListener> m_Listeners = new List<TcpListener>();
  private List<TcpClient> m_Clients = new List<TcpClient>();

  public static void Main(string[] args)
  {
    int port = new GameServer().Start(int.Parse(args[0]));
    Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
    Thread.Sleep(Timeout.Infinite);
  }

  // Listens on 127.0.0.1 (and [::1] when localhost names it); port 0 takes a free one. Returns the port.
  public int Start(int port)
  {
    Listen(IPAddress.Loopback, port);
    port = ((IPEndPoint)m_Listeners[0].LocalEndpoint).Port;
    if (Array.IndexOf(Dns.GetHostAddresses("localhost"), IPAddress.IPv6Loopback) >= 0)
      Listen(IPAddress.IPv6Loopback, port);
    return port;
  }

  public void Stop()
  {
    foreach (TcpListener l in m_Listeners)
      l.Stop();
    m_Listeners.Clear();
    CloseAll();
  }

  // Closes every connection, so the client sees the server go away.
  public void CloseAll()
  {
    lock (m_Clients)
    {
      foreach (TcpClient c in m_Clients)
        c.Close();
      m_Clients.Clear();
    }
  }

  private void Listen(IPAddress address, int port)
  {
    TcpListener listener = new TcpListener(address, port);
    listener.Start();
    m_Listeners.Add(listener);
    Task.Run(async () =>
    {
      try
      {
        while (true)
        {
          TcpClient client = await listener.AcceptTcpClientAsync();
          lock (m_Clients)
            m_Clients.Add(client);
          _ = Task.Run(() => Serve(client));
        }
      }
      catch (Exception) { }
    });
  }

  private void Serve(TcpClient client)
  {
    try
    {
      client.NoDelay = true;
      NetworkStream stream = client.GetStream();
      // The client's system info: 20 bytes, no length.
      STPkgSysInfo info = new STPkgSysInfo();
      byte[] data = new byte[NetSystem.c_MaxPacketSize];
      MemoryStream ms = new MemoryStream(data);
      ISerializer reader = new BinarySerializerReader(new BinaryReader(ms));
      stream.ReadExactly(data, 0, info.chLen);
      ms.Seek(0, SeekOrigin.Begin);
      info.Serializer(reader);

      // The answer: a key of our own when the client sent one; data the client encodes we decode, and the reverse.
      STPkgSysInfo answer = new STPkgSysInfo();
      ICryptDecoder decoder = new CNullCryptDecoder();
      ICryptEncoder encoder = new CNullCryptEncoder();
      answer.chDefEncryptMethod = STPkgSysInfo.SOCKET_CRYPT_METHOD_NO;
      if (info.chCryptKeyLen > 0)
      {
        decoder = new CDefNetCryptDecoder();
        encoder = new CDefNetCryptEncoder();
        encoder.SetPublicKey(info.chCryptKey, info.chCryptKeyLen);
        answer.chCryptKeyLen = (byte)decoder.GetPublicKey(answer.chCryptKey);
        answer.chDefEncryptMethod = STPkgSysInfo.SOCKET_CRYPT_METHOD_NORMAL;
      }
      MemoryStream os = new MemoryStream();
      ISerializer writer = new BinarySerializerWriter(new BinaryWriter(os));
      os.Seek(0, SeekOrigin.Begin);
      answer.Serializer(writer);
      stream.Write(os.GetBuffer(), 0, answer.chLen);

      // Echo: u16 length (low byte first), then the payload.
      byte[] head = new byte[2];
      while (true)
      {
        stream.ReadExactly(head, 0, 2);
        int len = head[0] | (head[1] << 8);
        stream.ReadExactly(data, 0, len);
        decoder.Decode(data, len);
        encoder.Encode(data, len);
        stream.Write(head, 0, 2);
        stream.Write(data, 0, len);
      }
    }
    catch (Exception) { }
    finally
    {
      lock (m_Clients)
        m_Clients.Remove(client);
      client.Close();
    }
  }
}

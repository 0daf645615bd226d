/*
 * Keeps one TCP client connection to a game server and connects the socket's async callbacks to a
 * main-thread update loop. SetAddress resolves the host and picks the crypt encoder and decoder,
 * StartConnect opens the socket, and the connect callback starts a receive loop that passes raw
 * bytes to NetPacketMessage.Receive. State changes from any thread go into a locked event list,
 * which Update drains one entry per call before it reads complete packets and flushes queued send
 * data while the state is ConnectOK. Each callback compares its socket with m_ClientSocket and
 * returns early after CloseConnect, so callbacks from a closed socket do nothing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

using UnityEngine;

namespace NetFrameWork
{
    public class NetConnect
    {
        /// <summary>
        /// Public flag that CloseConnect resets to false; the shown code does not set it.
        /// </summary>
        public bool m_IsSendFirstPacket = false;

        private byte[] m_SendBuffer = new byte[65535];
        private byte[] m_ReceiveBuffer = new byte[65535];
        /// <summary>
        /// Written by the send callback on a socket thread and read in UpdateSend, hence volatile;
        /// while it is true only AsyncSendCallback may refill m_SendBuffer.
        /// </summary>
        private volatile bool m_IsSending = false; //异步发送未完成时m_SendBuffer仍在使用

        private Socket m_ClientSocket = null;

        private int m_IPPort = 0;

        private IPAddress m_ipAddress = null;

        private ENetConnectState m_NetState = ENetConnectState.None;

        private ICryptDecoder m_Decoder;
        private ICryptEncoder m_Encoder;

        /// <summary>
        /// Receives each decoded packet in UpdateReceive; with no handler set, packets are still
        /// read and then dropped.
        /// </summary>
        private ReceiveDataEvent m_ReceiveData = null;
        private NetStateEvent m_NetStateEvent = null;

        /// <summary>
        /// When set, it sees every raw receive first and the bytes reach NetPacketMessage only if
        /// it returns 1.
        /// </summary>
        private OnReceiveDatas m_ReceiveFirstPacket = null;

        /// <summary>
        /// State values queued by SetNetState and AddNetEvent, guarded by m_NetEventslocker because
        /// socket callbacks add to it off the main thread.
        /// </summary>
        List<int> m_NetEvents = new List<int>();
        private System.Object m_NetEventslocker = new System.Object();

        public NetConnect()
        {
            
        }

        public void SetOnReceiveDataCallback(OnReceiveDatas o)
        {
            m_ReceiveFirstPacket = o;
        }

        public void SetReceiveData(ReceiveDataEvent func)
        {
            m_ReceiveData = func;
        }

        public void SetNetStateEvent(NetStateEvent func)
        {
            m_NetStateEvent = func;
        }
    
        public void SetAddress(string ipAddress, int iPort, bool bForceNoCrypt)
        {
            m_IPPort = iPort;
            // A literal address uses the null crypt when it is in a private or loopback range or
            // when bForceNoCrypt is set; a host name always uses the default crypt, whatever
            // bForceNoCrypt says.
            if (IPAddress.TryParse(ipAddress, out m_ipAddress)) //如果是直接ip
            {
                if (IsInnerIP() || bForceNoCrypt)
                {
                    m_Decoder = new CNullCryptDecoder();
                    m_Encoder = new CNullCryptEncoder();
                }
                else
                {
                    m_Decoder = new CDefNetCryptDecoder();
                    m_Encoder = new CDefNetCryptEncoder();

                    Debug.Log("directly ip:" + ipAddress);
                }
            }
            else
            {
                try
                {
                    long lt1 = DateTime.UtcNow.ToFileTimeUtc();
                    IPHostEntry hostInfo = Dns.GetHostEntry(ipAddress);
                    // Takes the first resolved address, whatever its address family.
                    m_ipAddress = hostInfo.AddressList[0];
                    long lt2 = DateTime.UtcNow.ToFileTimeUtc();

                    m_Decoder = new CDefNetCryptDecoder();
                    m_Encoder = new CDefNetCryptEncoder();
                    Debug.Log("host:" + ipAddress + ",ip:" + m_ipAddress.ToString() + ",t:"+ (lt2 - lt1));
                }
                catch (Exception ex)
                {
                    NetGlobal.LogError("Dns.GetHostEntry(ipAddress) error:" + ex.Message);
                    SetNetState(ENetConnectState.DnsError);
                    // The event is already queued; resetting the field lets the same DnsError be
                    // raised again on a later attempt. A failed TryParse leaves m_ipAddress null,
                    // so StartConnect then returns early.
                    m_NetState = ENetConnectState.None;
                }
            }
        }

        public bool IsInnerIP()
        {
            bool result = false;

            byte[] addressBytes = m_ipAddress.GetAddressBytes();
            byte first = addressBytes[0];
            byte second = addressBytes[1];

            if (first == 10 || 
                first == 127 ||
                (first == 192 && second == 168) || 
                (first == 172 && (second >= 16 && second <= 31)))
            {
                result = true;
            }

            return result;
        }

        public void SendPacket(PacketBase packet)
        {
            // Packs into a fresh buffer and sends synchronously, skipping the send queue, so an
            // async send still using m_SendBuffer is not overwritten.
            byte[] bDatas = new byte[m_SendBuffer.Length]; //m_SendBuffer可能仍在异步发送中
            int iLen = NetPacketMessage.Send.PackToByteDatas(packet, bDatas);
            Debug.Log("===================================NetConnect SendPacket size:" + iLen);
            m_ClientSocket.Send(bDatas, iLen, SocketFlags.None);
        }

        public bool ReceivePacketSysInfo(STPkgSysInfo sysInfo)
        {
            bool result = true;
            Debug.Log("===================================NetConnect ReceivePacketSysInfo sysInfo.chDefEncryptMethod:" + sysInfo.chDefEncryptMethod);
            // Only the encoder is switched to the null crypt; the decoder picked in SetAddress
            // stays.
            if (sysInfo.chDefEncryptMethod == STPkgSysInfo.SOCKET_CRYPT_METHOD_NO)
            {
                m_Encoder = new CNullCryptEncoder();
            }

            if (m_Encoder.SetPublicKey(sysInfo.chCryptKey, sysInfo.chCryptKeyLen) == false)
            {
                result = false;
                NetGlobal.LogError("无法设置Public Key!");
            }
            else
            {
                // The encoder and decoder are installed for packet handling only after the server
                // key was accepted.
                NetPacketMessage.Send.SetEncoder(m_Encoder);
                NetPacketMessage.Receive.SetDecoder(m_Decoder);
            }

            return result;
        }

        public void OnEvent(ENetConnectState state)
        {
            if (m_NetStateEvent != null)
            {
                m_NetStateEvent.Invoke(state);
            }
        }

        public void SetNetState(ENetConnectState state)
        {
            // A repeat of the current state queues nothing, so repeated failures must reset
            // m_NetState directly to be reported again.
            if (m_NetState != state)
            {             
                m_NetState = state;
                AddNetEvent((int)m_NetState);
            }
        }

        public void AddNetEvent(int iEvent)
        {
            lock (m_NetEventslocker)
            {
                m_NetEvents.Add(iEvent);
            }
        }

        public void ClearNetEvent()
        {
            lock (m_NetEventslocker)
            {
                m_NetEvents.Clear();
            }
        }

        private void CheckNetState()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SetNetState(ENetConnectState.NotReachable);
                NetGlobal.LogError("无法连接网络,请检查是否打开网络连接");
            }
        }

        public bool IsConnected()
        {
            return m_ClientSocket != null && m_ClientSocket.Connected;
        }

        public void CloseConnect()
        {
            try
            {
                if (m_ClientSocket != null)
                {
                    Socket socket = m_ClientSocket;
                    // The field is cleared before Close so that pending callbacks, which compare
                    // their socket against it, see a mismatch and return.
                    m_ClientSocket = null;
                    socket.Close();

                    m_IsSendFirstPacket = false;
                    m_IsSending = false;

                    // Set directly, without queueing an event, so closing the socket never raises
                    // a state change on its own.
                    m_NetState = ENetConnectState.None;
                }
            }
            catch (SocketException ex)
            {
                NetGlobal.Log("Close Socket Error:" + ex.SocketErrorCode.ToString());
            }
        }

        public void StartConnect()
        {
            if (m_ipAddress == null) //域名未解析，保留DnsError事件
                return;
            ClearNetEvent();
            CloseConnect();
            // A NotReachable event may be queued here, but the connect attempt still goes ahead.
            CheckNetState();

            try
            {
                if (m_ClientSocket == null)
                {
                    m_ClientSocket = new Socket(m_ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                }

                // The socket is passed as async state so the callback can tell whether it still
                // belongs to the current connection.
                m_ClientSocket.BeginConnect(m_ipAddress, m_IPPort, AsyncConnectLoginCallback, m_ClientSocket);                
            }
            catch (SocketException ex)
            {
                NetGlobal.LogError(string.Format("Connect Login Server Error,Socket error code {0},Native error code {1}.", 
                    ex.SocketErrorCode, ex.NativeErrorCode));
            }
        }

        private bool UpdateSend()
        {
            if (m_ClientSocket == null ||
                (m_ClientSocket.Connected == false && m_ClientSocket.Poll(-1, SelectMode.SelectWrite)))
            {
                NetGlobal.Log("send message error because connection is down");
                return true;
            }

            // Pulls queued send data only when no send is in progress; otherwise the running
            // AsyncSendCallback chain sends it.
            int iLen = m_IsSending ? 0 : NetPacketMessage.Send.ReadSendData(m_SendBuffer); //发送中由AsyncSendCallback接着发送
            if (iLen > 0)
            {
                try
                {
                    m_IsSending = true;
                    // Any exception type other than SocketException passes out of this method with
                    // m_IsSending already set to true.
                    m_ClientSocket.BeginSend(m_SendBuffer, 0, iLen, SocketFlags.None, AsyncSendCallback, m_ClientSocket);
                }
                catch (SocketException ex)
                {
                    m_IsSending = false;
                    // 10053, 10054, 10061
                    NetGlobal.Log(string.Format("reconnected is {0} error", ex.ErrorCode));
                }
            }

            return true;
        }

        private void AsyncSendCallback(IAsyncResult result)
        {
            if (result.AsyncState != m_ClientSocket) //已关闭的socket
                return;
            try
            {
                //牢记EndSend的用法，否则发送会非常慢，且不报错。
                m_ClientSocket.EndSend(result);

                // Keeps sending from the queue until it is empty, then clears m_IsSending so
                // UpdateSend can start the next batch.
                int iLen = NetPacketMessage.Send.ReadSendData(m_SendBuffer);
                if (iLen > 0)
                {
                    m_ClientSocket.BeginSend(m_SendBuffer, 0, iLen, SocketFlags.None, AsyncSendCallback, m_ClientSocket);
                }
                else
                {
                    m_IsSending = false;
                }
            }
            catch (SocketException ex)
            {
                NetGlobal.LogError("AsyncSendCallback 网络中断:" + ex.ToString());
                SetNetState(ENetConnectState.OffseLine);
                NetGlobal.Log(ex.SocketErrorCode.ToString());
                if (ex.SocketErrorCode == SocketError.ConnectionAborted)
                {
                    NetGlobal.Log("Receive Data Error");
                }
            }
        }

        private void AsyncConnectLoginCallback(IAsyncResult result)
        {
            NetGlobal.Log("Connect Result" + result);

            Socket socket = result.AsyncState as Socket;
            if (socket != m_ClientSocket) //已关闭的socket
                return;
            try
            {
                //牢记EndConnect的用法
                socket.EndConnect(result);

                NetGlobal.Log("Connect Success...");
                SetNetState(ENetConnectState.ConnectOK);
                // The receive loop starts only after a successful connect; ReceiveDatas re-arms it
                // after each read.
                socket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, ReceiveDatas, m_ClientSocket);
            }
            catch (SocketException ex)
            {
                NetGlobal.LogError("AsyncConnectLoginCallback error:" + ex.Message);
                SetNetState(ENetConnectState.ConnectError);
                // Resetting after the event is queued lets a later retry report ConnectError
                // again.
                m_NetState = ENetConnectState.None;

                NetGlobal.LogError("Connect Login Server error");
            }
        }

        private void ReceiveDatas(IAsyncResult result)
        {
            if (result.AsyncState != m_ClientSocket) //已关闭的socket
                return;
            // Poll returns true for readable data or a closed link, and Connected being false
            // tells these apart.
            if (m_ClientSocket == null || m_ClientSocket.Poll(50, SelectMode.SelectRead) && !m_ClientSocket.Connected)
            {
                NetGlobal.Log("NetConnect ReceiveDatas connection is error down");
                SetNetState(ENetConnectState.OffseLine);
                return;
            }

            try
            {
                int dataLen = m_ClientSocket.EndReceive(result);

                if (dataLen > 0)
                {
                    if (m_ReceiveFirstPacket != null)
                    {
                        if (m_ReceiveFirstPacket(m_ReceiveBuffer, dataLen) == 1)
                        {
                            NetPacketMessage.Receive.ReceiveData(m_ReceiveBuffer, dataLen);
                        }
                    }
                    else
                    {
                        NetPacketMessage.Receive.ReceiveData(m_ReceiveBuffer,dataLen);
                    }
                }
                else
                {
                    Debug.Log("ERROR On Receive data:" + dataLen);
                    // Zero bytes means the peer closed the stream; throwing sends it through the
                    // same offline-and-close path as a socket error.
                    throw new SocketException();
                }

                // CloseConnect may have nulled the socket while the data was handled, so the loop
                // stops instead of re-arming.
                if (m_ClientSocket != null) //握手失败时已关闭
                    m_ClientSocket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, ReceiveDatas, m_ClientSocket);
            }
            catch (SocketException ex)
            {
                NetGlobal.LogError("ReceiveDatas 网络中断:" + ex.ToString());

                SetNetState(ENetConnectState.OffseLine);

                CloseConnect();

                NetGlobal.Log(ex.SocketErrorCode.ToString());
                if (ex.SocketErrorCode == SocketError.ConnectionAborted)
                {
                    NetGlobal.Log("Receive Data Error");
                    NetGlobal.Log(ex.StackTrace.ToString());
                    NetGlobal.Log(ex.TargetSite.ToString());
                    NetGlobal.Log(ex.NativeErrorCode.ToString());
                    NetGlobal.Log("Receive Data Error End");
                }
            }
        }

        public byte GetPublicKey(byte[] bBuffer)
        {
            // Fills bBuffer with the decoder's public key and returns the decoder's result cut to
            // a byte.
            return (byte)(m_Decoder.GetPublicKey(bBuffer));
        }

        public void Update()
        {
            // Only one queued state is handled per call, and the handler runs while the lock is
            // held, so socket threads adding events wait until it returns.
            lock (m_NetEventslocker)
            {
                if (m_NetEvents.Count > 0)
                {
                    ENetConnectState state = (ENetConnectState)m_NetEvents[0];
                    OnEvent(state);

                    m_NetEvents.RemoveAt(0);
                }
            }

            // Packets are processed only while connected; the other states only deliver their
            // events.
            if (m_NetState != ENetConnectState.ConnectOK)
                return;

            UpdateReceive();
            UpdateSend();
        }

        private void UpdateReceive()
        {
            ISerializer sr = null;

            while (true)
            {
                // Reads every complete packet now buffered, not just one per call.
                sr = NetPacketMessage.Receive.ReadPacket();

                if (sr == null)
                    break;

                if(m_ReceiveData != null)
                    m_ReceiveData.Invoke(sr);
                else
                {
                    Debug.Log("UpdateReceive m_ReceiveData is nil");
                }
            }

            if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
                || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                // A zero-timeout poll, made only while the device reports a network, detects a
                // dropped link between receive callbacks.
                if (m_ClientSocket != null && m_ClientSocket.Poll(0, SelectMode.SelectRead) && !m_ClientSocket.Connected)
                {
                    NetGlobal.LogError("当前网络中断");
                    SetNetState(ENetConnectState.OffseLine);
                }
            }
        }
    }
}

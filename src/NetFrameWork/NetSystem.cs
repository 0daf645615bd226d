#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
using System.Net.Sockets;
#endif
using UnityEngine;
using System.IO;

namespace NetFrameWork
{
    public class NetSystem : MonoBehaviour
    {
        public static NetSystem Instance;
        private NetConnect m_NetConnect = new NetConnect();
        private STPkgSysInfo m_SysInfo = new STPkgSysInfo();
        #region 缓冲区大小
        public const int c_MaxPacketSize = 1024 * 64 - 1; //包最大值
        public const int c_PacketBufferSize = 1024 * 4096 - 64; //id word+数据总和
        #endregion

        private ReceiveDataEvent m_ReceiveData;
        private NetStateEvent m_NetStateEvent;

        private NetPacketMessage senderPacketMessage;
        private NetPacketMessage receiverPacketMessage;
        private void Start()
        {
            this.Init();
            Instance = this;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            senderPacketMessage = new NetPacketMessage(c_PacketBufferSize, c_MaxPacketSize, true);
            receiverPacketMessage = new NetPacketMessage(c_PacketBufferSize, c_MaxPacketSize, false);
            m_NetConnect.SetNetStateEvent(OnNetStateEvent);
        }

        /// <summary>
        /// 是否连接成功
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            return m_NetConnect != null && m_NetConnect.IsConnected();
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <param name="iPort"></param>
        /// <param name="bForceNoCrypt"></param>
        public void Connect(string strIPAddress, int iPort, bool bForceNoCrypt)
        {
            senderPacketMessage.ClearBuffer();
            receiverPacketMessage.ClearBuffer();

            m_NetConnect.SetAddress(strIPAddress, iPort, bForceNoCrypt);
            m_NetConnect.StartConnect();
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public void CloseConnect()
        {
            m_NetConnect.CloseConnect();
        }

        public void SetReceiveData(ReceiveDataEvent func)
        {
            m_ReceiveData = func;
        }

        public void SetNetStateEvent(NetStateEvent func)
        {
            m_NetStateEvent = func;
        }

        /// <summary>
        /// 主要是处理发送
        /// </summary>
        void LateUpdate()
        {
            m_NetConnect.Update();
        }

        public void OnReceiveData(ISerializer ser)
        {
            if (m_ReceiveData != null)
            {
                m_ReceiveData(ser);
            }
            else
            {
                Debug.Log("OnReceiveData m_ReceiveData is nil");
            }
        }

        public void RecieveLocalData(byte[] bytes)
        {
            ISerializer ser = new BinarySerializerReader(new BinaryReader(new MemoryStream(bytes)));
            if (m_ReceiveData != null)
            {
                m_ReceiveData(ser);
            }
        }
        private int OnReceiveFirstPacket(byte[] bData, int iDataLen)
        {
            NetGlobal.Log("Receive First Packet:" + iDataLen);
            if (iDataLen != m_SysInfo.chLen)
            {
                NetGlobal.LogError(string.Format("Connect() : recv() sys info return {0}", iDataLen));
                m_NetConnect.CloseConnect();
                return 0;
            }
            bool bChangeWork = true;
            ISerializer serializer = NetPacketMessage.Receive.BuildSerializer(bData, iDataLen);
            m_SysInfo.Serializer(serializer);
            if (m_SysInfo.chByteOrder != STPkgSysInfo.LOCAL_BYTEORDER)
            {
                bChangeWork = false;
                NetGlobal.LogError("对方系统信息包错误（字节序）!:" + m_SysInfo.chByteOrder);
            }
            if (m_SysInfo.chVerMain != STPkgSysInfo.SOCKET_VER_MAIN || m_SysInfo.chVerSub != STPkgSysInfo.SOCKET_VER_SUB)
            {
                NetGlobal.LogError("对方Socket模块版本不匹配!");
                bChangeWork = false;
            }
            if (m_SysInfo.chDefCompressMethod != 0
                || ((m_SysInfo.chDefEncryptMethod != STPkgSysInfo.SOCKET_CRYPT_METHOD_NORMAL
                        && m_SysInfo.chDefEncryptMethod != STPkgSysInfo.SOCKET_CRYPT_METHOD_NO) ||
                    m_SysInfo.chCryptKeyLen > m_SysInfo.chCryptKey.Length))
            {
                NetGlobal.LogError("不支持的加密或压缩方法!");
                bChangeWork = false;
            }

            bChangeWork = m_NetConnect.ReceivePacketSysInfo(m_SysInfo) && bChangeWork;

            m_NetConnect.SetOnReceiveDataCallback(null);
            if (!bChangeWork)
            {
                Debug.Log("=========================================== OnReceiveFirstPacket error");
                m_NetConnect.CloseConnect();
            }
            else
            {
                m_NetConnect.AddNetEvent((int)ENetConnectState.ConnectHandshakeOK);
            }
            return 0;
        }

        public void OnNetStateEvent(ENetConnectState state)
        {
            if (!m_NetConnect.m_IsSendFirstPacket && state == ENetConnectState.ConnectOK)
            {
                NetGlobal.Log("====================Connect Server OK!");
                m_SysInfo.chCryptKeyLen = m_NetConnect.GetPublicKey(m_SysInfo.chCryptKey);
                if (m_SysInfo.chCryptKeyLen == 0)
                {
                    m_SysInfo.chDefEncryptMethod = STPkgSysInfo.SOCKET_CRYPT_METHOD_NO;
                }
                else
                {
                    m_SysInfo.chDefEncryptMethod = STPkgSysInfo.SOCKET_CRYPT_METHOD_NORMAL;
                }
                m_NetConnect.SetReceiveData(OnReceiveData);
                m_NetConnect.SetOnReceiveDataCallback(OnReceiveFirstPacket);
                m_NetConnect.SendPacket(m_SysInfo);
                m_NetConnect.m_IsSendFirstPacket = true;
            }


            if (m_NetStateEvent != null)
            {
                m_NetStateEvent(state);
            }
        }

        public void OnDisable()
        {
            m_NetConnect.CloseConnect();
        }
    }
}

/*
 * Moves packets between game code and the socket layer through a lock-guarded byte ring buffer and
 * a FIFO wait list that holds copies of data the ring cannot take yet. Each instance is either a
 * sender or a receiver, and it registers itself as the static Send or Receive instance. On the
 * send side, BeginSend rewinds the one fixed stream, the serializer writes into it, and EndSend
 * passes the bytes written to SendPacket. On the receive side, ReceiveData stores raw bytes and
 * ReadPacket loads one packet into that stream, so a returned serializer is valid only until the
 * next load.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NetFrameWork
{
    public class NetPacketMessage
    {
        /// <summary>
        /// Holds a private copy of a packet that did not fit in the ring buffer, kept until a later
        /// flush moves it in.
        /// </summary>
        public struct stWaitData
        {
            public ushort wPacketSize;
            public byte[] PackDatas;
        };

        private static NetPacketMessage s_SendInstance = null;

        private static NetPacketMessage s_ReceiveInstance = null;

        protected const int c_iPackHeaderSize = 4;

        protected ByteRingBuffer m_RingBuffer;
        byte[] m_StreamBuffers;
        ISerializer m_Serializer;
        System.IO.MemoryStream m_Stream;
        private ICryptDecoder m_Decoder = null;
        private ICryptEncoder m_Encoder = null;
        public const int c_MaxWaitCount = 128;
        protected List<stWaitData> m_Waits = new List<stWaitData>();
        /// <summary>
        /// Taken by SendPacket, ReadSendData, ReadPacket and ReceiveData, so each combined update
        /// of the ring and the wait list happens as one step.
        /// </summary>
        private object m_RingBufferlocker = new System.Object();
        public NetPacketMessage(int iBufferSize, int iMaxPacketSize, bool bSend)
        {
            // Both buffers get the 4-byte header added on top. With NetSystem's sizes, the ring
            // holds 4194240 + 4 = 4194244 bytes and the stream buffer holds 65535 + 4 = 65539
            // bytes, which cannot grow because the MemoryStream wraps a supplied array.
            int iPacketCacheBufferSize = iBufferSize + c_iPackHeaderSize;
            m_RingBuffer = new ByteRingBuffer(iPacketCacheBufferSize);
            m_StreamBuffers = new byte[iMaxPacketSize + c_iPackHeaderSize];

            m_Stream = new MemoryStream(m_StreamBuffers);

            if (bSend)
            {
                m_Serializer = new BinarySerializerWriter(new System.IO.BinaryWriter(m_Stream));
                s_SendInstance = this;
            }
            else
            {
                m_Serializer = new BinarySerializerReader(new System.IO.BinaryReader(m_Stream));
                s_ReceiveInstance = this;
            }
        }

        public static NetPacketMessage Send
        {
            get { return s_SendInstance; }
        }

        public static NetPacketMessage Receive
        {
            get { return s_ReceiveInstance; }
        }

        public void SetDecoder(ICryptDecoder coder)
        {
            m_Decoder = coder;
        }

        public void SetEncoder(ICryptEncoder coder)
        {
            m_Encoder = coder;
        }

        #region 清理
        /// <summary>
        /// 切换场景前清理
        /// </summary>
        public void ClearBuffer()
        {
            // Only the ring buffer is emptied; entries already in m_Waits stay.
            m_RingBuffer.Clear();
        }
        #endregion



        public ISerializer Serializer
        {
            get { return m_Serializer; }
        }

        public void BeginSend()
        {
            m_Stream.Seek(0, SeekOrigin.Begin);
        }

        public void EndSend()
        {
            SendPacket(m_StreamBuffers, (int)m_Stream.Position);
        }

        public void SendPacket(Byte bPacketGroup, Byte bPacketType, PacketBase packet)
        {
            this.BeginSend();

            this.m_Serializer.Serialize(ref bPacketGroup);
            this.m_Serializer.Serialize(ref bPacketType);
            packet.Serializer(this.m_Serializer);

            this.EndSend();
        }

        public void SendPacket(byte[] buffer, int packSize)
        {
            lock (m_RingBufferlocker)
            {
                if (m_Encoder != null)
                {
                    m_Encoder.Encode(buffer, packSize);
                }
                // While anything is queued, new packets join the queue instead of the ring, so
                // they cannot overtake earlier ones. The && skips WritePack in that case.
                bool bRet = m_Waits.Count == 0 && m_RingBuffer.WritePack(buffer, packSize);
                if (!bRet)
                {
                    AddWaitPacket(buffer, packSize);
                }
            }
        }

        /// <summary>
        /// Serializes only the packet body, with no group byte, and copies it to bDatas without
        /// queuing it. bDatas must be at least that long or ConstrainedCopy throws.
        /// </summary>
        public int PackToByteDatas(PacketBase packet, byte[] bDatas)
        {
            this.BeginSend();

            packet.Serializer(this.m_Serializer);

            int iPacketSize = (int)m_Stream.Position;

            Array.ConstrainedCopy(m_StreamBuffers, 0, bDatas, 0, iPacketSize);

            return iPacketSize;
        }

        public void SendPacket(Byte bPacketGroup, PacketBase packet)
        {
            this.BeginSend();

            this.m_Serializer.Serialize(ref bPacketGroup);
            packet.Serializer(this.m_Serializer);

            this.EndSend();
        }

        public int ReadSendData(byte[] buffer)
        {
            lock (m_RingBufferlocker)
            {
                // Queued packets are retried only when something was read, since only then can
                // free space have appeared.
                int iReadSize = m_RingBuffer.ReadData(buffer);

                if (iReadSize > 0)
                {
                    FlushSendWait();
                }
                return iReadSize;
            }
        }

        private void FlushSendWait()
        {
            while (m_Waits.Count > 0)
            {
                stWaitData stWait = m_Waits[0];
                // Stops at the first packet that does not fit, leaving it and the rest queued in
                // order.
                if (!m_RingBuffer.WritePack(stWait.PackDatas, stWait.wPacketSize))
                {
                    break;
                }
                m_Waits.RemoveAt(0);
                stWait.PackDatas = null;
            }
        }

        private void FlushReceiveWait()
        {
            while (m_Waits.Count > 0)
            {
                stWaitData stWait = m_Waits[0];
                if (!m_RingBuffer.Write(stWait.PackDatas, stWait.wPacketSize))
                {
                    break;
                }
                m_Waits.RemoveAt(0);
                stWait.PackDatas = null;
            }
        }

        /// <summary>
        /// Loads caller-supplied bytes into the shared stream buffer and overwrites any packet
        /// ReadPacket loaded; NetSystem uses this to parse the handshake reply. The stream is left
        /// at position 0 with length iDataLen.
        /// </summary>
        public ISerializer BuildSerializer(byte[] bDatas, int iDataLen)
        {
            //重新装载数据
            m_Stream.Seek(0, SeekOrigin.Begin);
            m_Stream.SetLength(iDataLen);
            Array.ConstrainedCopy(bDatas, 0, m_StreamBuffers, 0, iDataLen);
            return m_Serializer;
        }

        public ISerializer ReadPacket()
        {
            lock (m_RingBufferlocker)
            {
                if (m_RingBuffer.DataSize < sizeof(UInt16))
                {
                    return null;
                }

                m_Stream.Seek(0, SeekOrigin.Begin);
                int iPackLength = m_RingBuffer.Read(m_Stream); //数据包真正内容长度
                if (iPackLength <= 0)
                {
                    return null;
                }
                // Trimming the length marks where this packet ends; NetInterface.IsReceiveEnd
                // compares the position against it.
                m_Stream.SetLength(iPackLength);

                if (m_Decoder != null)
                {
                    m_Decoder.Decode(m_StreamBuffers, iPackLength);
                }
                // Taking a packet out frees ring space, so queued received chunks are moved in now
                // with Write, as ReceiveData does.
                FlushReceiveWait();
                m_Stream.Seek(0, SeekOrigin.Begin);
                return m_Serializer;
            }
        }

        /// <summary>
        /// 一次性写入一个包，可以与上一个包长度相同
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="iDataSize"></param>
        /// <returns></returns>
        public bool ReceiveData(byte[] pData, int iDataSize)
        {
            lock (m_RingBufferlocker)
            {
                // Data is queued when the ring lacks room or earlier data is already queued, which
                // keeps arrival order. The method reports true in every case.
                if (m_RingBuffer.FreeSize < iDataSize || m_Waits.Count > 0)
                {
                    AddWaitPacket(pData, iDataSize);
                }
                else
                {
                    m_RingBuffer.Write(pData, iDataSize);
                }
            }

            return true;
        }

        private void AddWaitPacket(byte[] pPacket, int iPacketSize)
        {
            // The check passes up to a count of 128, so the list can reach 129 entries; past that
            // the data is logged and dropped.
            if (m_Waits.Count > c_MaxWaitCount)
            {
                NetGlobal.LogError("AddWaitPacket error!");
                return;
            }
            stWaitData stWait = new stWaitData();
            stWait.wPacketSize = (ushort)iPacketSize;
            stWait.PackDatas = new byte[iPacketSize];
            Array.ConstrainedCopy(pPacket, 0, stWait.PackDatas, 0, iPacketSize);
            m_Waits.Add(stWait);
        }
    }
}

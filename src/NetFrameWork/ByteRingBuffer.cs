/*
 * A fixed-size circular byte store. Write copies raw bytes in, wrapping from the end of the array
 * to its start, and WritePack puts a 2-byte little-endian length header before each payload. Read
 * takes out one whole header-prefixed packet into a MemoryStream, or nothing if the packet has not
 * fully arrived. ReadData drains raw bytes with no framing. The read and write indexes chase each
 * other around the array, and m_iDataSize tells empty from full when the two are equal.
 */
using System;
using System.IO;
using NetFrameWork;
namespace NetFrameWork
{
    public class ByteRingBuffer : System.IDisposable
    {
        protected byte[] m_RingBuffers;				// 缓冲区
        protected int m_iBufferSize;				// 长度
        protected int m_iReadIndex;					// 当前的读索引
        protected int m_iWriteIndex;				// 写索引
        protected int m_iDataSize;					// 中数据的多少

        /// <summary>
        /// A size of zero or below leaves no array, and Alloc must run before the buffer is used.
        /// </summary>
        public ByteRingBuffer(int InBufferSize)
        {
            if (InBufferSize > 0)
            {
                Alloc(InBufferSize);
            }
            else
            {
                m_RingBuffers = null;
            }
        }

        // 得到数据的大小
        public int DataSize
        {
            get
            {
                return m_iDataSize;
            }
        }

        // 得到空闲的大小
        public int FreeSize
        {
            get
            {
                return m_iBufferSize - m_iDataSize;
            }
        }

        // 得到当前环的大小
        public int BufferSize
        {
            get
            {
                return m_iBufferSize;
            }
        }

        // 清除
        public void Clear()
        {
            // Only the indexes and count are reset; old bytes stay in the array until overwritten.
            m_iReadIndex = m_iWriteIndex = 0;
            m_iDataSize = 0;
        }

        // 分配空间
        public void Alloc(int iBufferSize)
        {
            // Replaces the array and restarts both indexes but leaves m_iDataSize as it is. Held
            // data must therefore be read or cleared first.
            NetGlobal.AssertLog(m_iDataSize == 0, "ByteRingBuffer Alloc");
            m_iBufferSize = iBufferSize;
            m_iReadIndex = m_iWriteIndex = 0;
            m_RingBuffers = new byte[m_iBufferSize];
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int ReadData(byte[] buffer)
        {
            if (m_iDataSize == 0)
            {
                return 0;
            }

            int readsize = 0;

            //顺序
            if (m_iReadIndex < m_iWriteIndex)
            {
                readsize = Math.Min(buffer.Length, m_iWriteIndex - m_iReadIndex);
                Array.ConstrainedCopy(m_RingBuffers, m_iReadIndex, buffer, 0, readsize);
                m_iReadIndex += readsize;
            }
            else
            {
                // Here the data wraps or fills the whole buffer. The first copy runs up to the
                // array end, capped by the data count and buffer.Length. Example: size 8, read 6,
                // write 2, 4 bytes held, a 10-byte buffer. It takes bytes 6 to 7, then 0 to 1, and
                // returns 4 with the read index at 2.
                readsize = Math.Min(buffer.Length, Math.Min(m_iDataSize, m_iBufferSize - m_iReadIndex));
                Array.ConstrainedCopy(m_RingBuffers, m_iReadIndex, buffer, 0, readsize);
                m_iReadIndex += readsize;

                if (readsize < buffer.Length)
                {
                    NetGlobal.AssertLog(m_iReadIndex == m_iBufferSize, "ReadData");
                    int iLength = Math.Min(buffer.Length - readsize, m_iWriteIndex);
                    Array.ConstrainedCopy(m_RingBuffers, 0, buffer, readsize, iLength);
                    m_iReadIndex = iLength;
                    NetGlobal.AssertLog(m_iReadIndex <= m_iWriteIndex, "ReadData");
                    readsize += iLength;
                }
            }

            m_iDataSize -= readsize;

            // An index that lands exactly on the end wraps to 0.
            if (m_iReadIndex == m_iBufferSize)
            {
                m_iReadIndex = 0;
            }

            NetGlobal.AssertLog(m_iReadIndex < m_iBufferSize, "ReadData");
            return readsize;
        }

        // 写入数据
        public bool WritePack(byte[] pData, int iDataSize)
        {
            // Needs room for the payload plus its 2-byte header, so a failed call writes nothing.
            // The payload size must fit in 16 bits, since only a UInt16 is stored.
            if (FreeSize < iDataSize + sizeof(System.UInt16))
            {
                return false;
            }

            System.UInt16 uHead = (System.UInt16)iDataSize;
            WriteShort(uHead);
            Write(pData, iDataSize);
            return true;
        }

        // 写入数据
        public bool Write(byte[] pData, int iDataSize)
        {
            // All or nothing: a write that does not fully fit stores no bytes.
            if (FreeSize < iDataSize)
            {
                return false;
            }

            //顺序
            if (m_iWriteIndex < m_iReadIndex)
            {
                Array.ConstrainedCopy(pData, 0, m_RingBuffers, m_iWriteIndex, iDataSize);
                m_iWriteIndex += iDataSize;
                NetGlobal.AssertLog(m_iWriteIndex <= m_iBufferSize, "Write");
            }
            else
            {
                // 后面的大小
                int iTemp = Math.Min(m_iBufferSize - m_iWriteIndex, iDataSize);
                // The free space wraps, so bytes fill up to the array end and continue at index 0.
                // Example: size 8, read 5, write 7, writing 4 bytes puts 1 at index 7 and 3 at 0
                // to 2, leaving the write index at 3.
                NetGlobal.AssertLog(iTemp > 0, "Write");
                Array.ConstrainedCopy(pData, 0, m_RingBuffers, m_iWriteIndex, iTemp);
                m_iWriteIndex += iTemp;

                // 看看另外剩余的大小
                int iLast = iDataSize - iTemp;
                if (iLast > 0)
                {
                    Array.ConstrainedCopy(pData, iTemp, m_RingBuffers, 0, iLast);
                    m_iWriteIndex = iLast;
                    NetGlobal.AssertLog(m_iWriteIndex <= m_iReadIndex, "Wirte");
                }
            }

            m_iDataSize += iDataSize;

            if (m_iWriteIndex == m_iBufferSize)
            {
                m_iWriteIndex = 0;
            }

            return true;
        }

        public UInt16 ReadShort()
        {
            // Reads the low byte first, and each step wraps on its own, so a header split across
            // the array end is rebuilt correctly. The 2-byte check is only asserted.
            NetGlobal.AssertLog(DataSize >= 2, "ReadShort");
            byte sLow = m_RingBuffers[m_iReadIndex];
            m_iReadIndex = (m_iReadIndex + 1) % m_iBufferSize;

            byte sHigh = m_RingBuffers[m_iReadIndex];
            m_iReadIndex = (m_iReadIndex + 1) % m_iBufferSize;
            m_iDataSize -= 2;
            return (UInt16)(sLow | (sHigh << 8));
        }

        public void WriteShort(UInt16 s)
        {
            // Does no free-space check of its own; WritePack checks first. 0x1234 is stored as
            // 0x34 and then 0x12.
            byte sLow = (byte)(s & 0xff);
            byte sHigh = (byte)((s & 0xff00) >> 8);

            m_RingBuffers[m_iWriteIndex] = sLow;
            m_iWriteIndex = (m_iWriteIndex + 1) % m_iBufferSize;

            m_RingBuffers[m_iWriteIndex] = sHigh;
            m_iWriteIndex = (m_iWriteIndex + 1) % m_iBufferSize;

            m_iDataSize += 2;
        }

        public int Read(MemoryStream stream)
        {
            if (m_iDataSize < sizeof(System.UInt16))
            {
                return -1;
            }

            // Saved so the header read can be undone when the packet is incomplete. Example: the
            // header says 10 but only 6 bytes follow, so -1 is returned and nothing is consumed.
            int iReadIndex = m_iReadIndex;
            int iDataSize = m_iDataSize;
            UInt16 uSize = ReadShort();
            if (uSize > m_iDataSize)
            {
                m_iReadIndex = iReadIndex;
                m_iDataSize = iDataSize;
                return -1;
            }

            // 先从ReadIndex
            int iCurPackSize = Math.Min(m_iBufferSize - m_iReadIndex, uSize);
            // Copies the part up to the array end first, then any remainder from index 0.
            stream.Write(m_RingBuffers, m_iReadIndex, iCurPackSize);
            m_iReadIndex += iCurPackSize;

            // 看看另外剩余的大小
            int iLast = uSize - iCurPackSize;
            if (iLast > 0)
            {
                stream.Write(m_RingBuffers, 0, iLast);
                m_iReadIndex = iLast;
            }

            m_iDataSize -= uSize;

            if (m_iReadIndex == m_iBufferSize)
            {
                m_iReadIndex = 0;
            }

            NetGlobal.AssertLog(m_iReadIndex < m_iBufferSize, "Read");
            // Returns the payload length; the 2 header bytes are not counted.
            return uSize;
        }

        // 清除
        ~ByteRingBuffer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose drops the array and suppresses finalization; from the
            // finalizer nothing is done.
            if (disposing)
            {
                m_RingBuffers = null;
            }

            if (disposing)
                GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}

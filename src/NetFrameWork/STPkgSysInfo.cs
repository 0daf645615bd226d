/*
 * Describes the handshake packet exchanged on connect: socket version, byte order, compression and
 * encryption method, and a key of up to 12 bytes. Serializer handles both directions with one
 * field order, because the ISerializer passed in either writes or reads each referenced field.
 */
namespace NetFrameWork
{
    public class STPkgSysInfo : PacketBase
    {
        public const byte SOCKET_VER_MAIN = 0x2;
        public const byte SOCKET_VER_SUB = 0x0;
        public const byte LOCAL_BYTEORDER = 0x1;

        /// <summary>
        /// NetSystem accepts only these two encryption values from the peer. It sets NO when its
        /// own key length is 0 and NORMAL otherwise.
        /// </summary>
        public const byte SOCKET_CRYPT_METHOD_NORMAL = 1;
        public const byte SOCKET_CRYPT_METHOD_NO = 2;

        /// <summary>
        /// 长度
        /// </summary>
        public byte chLen;
        /// <summary>
        /// Socket主版本
        /// </summary>
        public byte chVerMain;
        /// <summary>
        /// Socket子版本
        /// </summary>
        public byte chVerSub;
        /// <summary>
        /// 字节序
        /// </summary>
        public byte chByteOrder;
        /// <summary>
        /// 缺省压缩方法
        /// </summary>
        public byte chDefCompressMethod;
        /// <summary>
        /// 缺省加密方法
        /// </summary>
        public byte chDefEncryptMethod;
        /// <summary>
        /// 保留
        /// </summary>
        public byte chReserved;

        /// <summary>
        /// 数据发送长度
        /// </summary>
        public byte chCryptKeyLen;

        /// <summary>
        /// 加密的Key
        /// </summary>
        public byte[] chCryptKey = new byte[12];

        public STPkgSysInfo()
        {
            // Eight single bytes plus the 12-byte key add up to the 20 bytes Serializer transfers,
            // and NetSystem rejects a first reply of any other length.
            chLen = 20;
            chVerMain = SOCKET_VER_MAIN;
            chVerSub = SOCKET_VER_SUB;
            chByteOrder = LOCAL_BYTEORDER;
            chDefCompressMethod = 0; // 数据不压缩
            chDefEncryptMethod = SOCKET_CRYPT_METHOD_NORMAL; //数据使用普通加密
            chReserved = 0;
            chCryptKeyLen = 0;
            for (int i = 0; i < chCryptKey.Length; ++i)
                chCryptKey[i] = 0;
        }

        public void Zero()
        {
            // Clears every field except chCryptKeyLen, including chLen.
            chLen = 0;
            chVerMain = 0;
            chVerSub = 0;
            chByteOrder = 0;
            chDefCompressMethod = 0;
            chDefEncryptMethod = 0;
            chReserved = 0;
            for (int i = 0; i < chCryptKey.Length; ++i)
                chCryptKey[i] = 0;
        }

        /// <summary>
        /// Returns true in every case, so the result carries no error information.
        /// </summary>
        public bool Serializer(ISerializer serial)
        {
            serial.Serialize(ref chLen);
            serial.Serialize(ref chVerMain);
            serial.Serialize(ref chVerSub);
            serial.Serialize(ref chByteOrder);
            serial.Serialize(ref chDefCompressMethod);
            serial.Serialize(ref chDefEncryptMethod);
            serial.Serialize(ref chReserved);

            serial.Serialize(ref chCryptKeyLen);
            // The whole array is transferred regardless of chCryptKeyLen, which keeps the layout
            // fixed at 20 bytes. A received chCryptKeyLen above 12 is rejected by NetSystem.
            serial.Serialize(chCryptKey, 0, chCryptKey.Length);
            return true;
        }
        public void TraceMe()
        {
            NetGlobal.Log(string.Format("chLen={0}", chLen));
            NetGlobal.Log(string.Format("chVerMain={0}", chVerMain));
            NetGlobal.Log(string.Format("chVerSub={0}", chVerSub));
            NetGlobal.Log(string.Format("chByteOrder={0}", chByteOrder));
            NetGlobal.Log(string.Format("chDefCompressMethod={0}", chDefCompressMethod));
            NetGlobal.Log(string.Format("chDefEncryptMethod={0}", chDefEncryptMethod));
            // Indexes the key from 0 to 11 directly, so chCryptKey must keep at least 12 entries.
            NetGlobal.Log(string.Format("CryptKey:{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2}",
                chCryptKey[0], chCryptKey[1], chCryptKey[2], chCryptKey[3],
                chCryptKey[4], chCryptKey[5], chCryptKey[6], chCryptKey[7],
                chCryptKey[8], chCryptKey[9], chCryptKey[10], chCryptKey[11]));
        }
    }
}

/*
 * Gives game code one static entry point for networking: it routes each received packet to a
 * callback by its first byte, passes connection-state changes on to listeners, and offers typed
 * read and write helpers. The singleton holds the callback table and the listener list, and Init
 * wires them into NetSystem. Read helpers pull the next value from NetPacketMessage.Receive's
 * serializer, so they work only inside a message callback and must follow the sender's field
 * order. Write helpers append to NetPacketMessage.Send's stream between BeginSend and EndSend,
 * which SendNetMessage does in one call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetFrameWork;

internal class NetInterface
{
    private static NetInterface s_Instance;

    /// <summary>
    /// One callback per group byte; registering again replaces the earlier one.
    /// </summary>
    private Dictionary<byte, ReceiveMessageCallBack> m_MsgDic;

    /// <summary>
    /// Called in registration order. The same delegate can be added more than once and is then
    /// called once per entry.
    /// </summary>
    private List<NetStateEvent> m_States;

    private NetInterface()
    {
        this.m_MsgDic = new Dictionary<byte, ReceiveMessageCallBack>();
        this.m_States = new List<NetStateEvent>();
    }

    public static NetInterface Instance
    {
        get
        {
            // Created on first access through this property.
            if (s_Instance == null)
                s_Instance = new NetInterface();
            return s_Instance;
        }
    }

    public static bool IsConnected()
    {
        // Relies on NetSystem.Instance, which NetSystem sets in Start after its own Init.
        return NetSystem.Instance.IsConnected();
    }

    public static bool IsReceiveEnd
    {
        get
        {
            // True once the reader has consumed up to the length ReadPacket set for the current
            // packet.
            return NetPacketMessage.Receive.Serializer.Position()
                >= NetPacketMessage.Receive.Serializer.Length();
        }
    }

    public void Init()
    {
        // NetSystem keeps a single delegate for each, so this replaces whatever was set before.
        // Call it after NetSystem.Start has run.
        NetSystem.Instance.SetReceiveData(NotifyNetMessage);
        NetSystem.Instance.SetNetStateEvent(OnNetStateEvent);
    }

    /// <summary>
    /// 注册网络变化回调
    /// </summary>
    /// <param name="func"></param>
    public void RegisterStateEvent(NetStateEvent func)
    {
        this.m_States.Add(func);
    }

    /// <summary>
    /// 退订网络变化回调
    /// </summary>
    /// <param name="func"></param>
    public void UnregisterStateEvent(NetStateEvent func)
    {
        // Removes the first matching entry only; unknown delegates are ignored.
        this.m_States.Remove(func);
    }

    private void OnNetStateEvent(ENetConnectState state)
    {
        for (int i = 0; i < m_States.Count; i++)
        {
            m_States[i](state);
        }
    }
    /// <summary>
    /// 注册消息回调
    /// </summary>
    /// <param name="PackGroup"></param>
    /// <param name="callBack"></param>
    public void RegisterNetMessage(byte PackGroup, ReceiveMessageCallBack callBack)
    {
        this.m_MsgDic[PackGroup] = callBack;
    }
    /// <summary>
    /// 退订消息回调
    /// </summary>
    /// <param name="PackGroup"></param>
    public void UnregisterNetMessage(byte PackGroup)
    {
        if (!m_MsgDic.ContainsKey(PackGroup))
        {
            return;
        }
        m_MsgDic.Remove(PackGroup);
    }

    /// <summary>
    /// 收到消息的分发处理
    /// </summary>
    /// <param name="sr"></param>
    private void NotifyNetMessage(ISerializer sr)
    {
        //先读主消息id
        Byte packGroup = 0;
        // Consumes the group byte, so the callback's own reads start at the next field, such as
        // the sub-type byte that SendPacket and SendNetMessage write second.
        sr.Serialize(ref packGroup);

        // Packets for unregistered groups are dropped after that one byte is read.
        if (!m_MsgDic.ContainsKey(packGroup))
        {
            return;
        }

        this.m_MsgDic[packGroup](packGroup);
    }

    #region 解析收到的数据
    public static bool ReadBool()
    {
        bool val = false;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static SByte ReadByte()
    {
        // Reads the byte unsigned and reinterprets its bits, so 200 comes back as -56.
        return (SByte)ReadUByte();
    }

    public static Byte ReadUByte()
    {
        Byte val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static Int16 ReadShort()
    {
        // Same reinterpretation for 16 bits: 65535 comes back as -1.
        return (Int16)ReadUShort();
    }

    public static UInt16 ReadUShort()
    {
        UInt16 val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static Int32 ReadInt()
    {
        Int32 val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static UInt32 ReadUInt()
    {
        UInt32 val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static Int64 ReadLong()
    {
        return (Int64)ReadULong();
    }

    public static UInt64 ReadULong()
    {
        UInt64 val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static float ReadFloat()
    {
        float val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static double ReadDouble()
    {
        double val = 0;
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static string ReadCharArray(int len)
    {
        return NetGlobal.ReadCharArray(NetPacketMessage.Receive.Serializer, len);
    }

    /// <summary>
    /// 读取字符串（utf-8)，收不知道字符串占了几个字节，需要遍历
    /// </summary>
    /// <returns></returns>
    public static string ReadString()
    {
        string data = string.Empty;
        NetPacketMessage.Receive.Serializer.SerializeUTF8String(ref data);
        return data;
    }
    /// <summary>
    /// 知道长度，直接按length读取
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static Byte[] ReadBytes(int length)
    {
        // Reads exactly length bytes with no length prefix, so the caller must know the count from
        // an earlier field or from the packet size.
        Byte[] val = new Byte[length];
        NetPacketMessage.Receive.Serializer.Serialize(val, 0, length);
        return val;
    }

    public static string ReadRecordClipData(int ty)
    {
        if (ty == 0)
        {
            return ReadString();
        }
        else
        {
            // Binary clip data has no length field and takes everything left in the packet. With a
            // length of 1000 and a position of 12, 988 bytes are read, so it must be the last
            // field.
            int Fileleft = (int)(NetInterface.GetLength() - NetInterface.GetPosion());
            byte[] data = ReadBytes(Fileleft);
            // The bytes are passed to IOManager, and the string it returns is what the caller
            // gets.
            return IOManager.Instance.WriteMP3File(data);
        }
    }

    /// <summary>
    /// 获取数据包长度
    /// </summary>
    /// <returns></returns>
    public static long GetLength()
    {
        return NetPacketMessage.Receive.Serializer.Length();
    }

    /// <summary>
    /// 接收数据长度
    /// </summary>
    /// <returns></returns>
    public static long GetPosion()
    {
        return NetPacketMessage.Receive.Serializer.Position();
    }
    #endregion

    #region 发送
    /// <summary>
    /// 发送消息，这种自动包装，不安全，在同一个function中，发送多次，会覆盖上一次
    /// </summary>
    /// <param name="PackGroup"></param>
    /// <param name="SubMsg"></param>
    /// <param name="values"></param>
    public static void SendNetMessage(byte PackGroup, byte SubMsg, params object[] values)
    {
        // With no send instance the message is dropped silently.
        if (!BeginSend())
        {
            return;
        }
        // Group and sub-type are boxed and written through the same GenericSerializer path as the
        // extra values.
        WriteData(PackGroup);
        WriteData(SubMsg);
        if (values != null)
        {
            for (int i = 0; i < values.Length; i++)
            {
                WriteData(values[i]);
            }
        }
        EndSend();
    }

    public static bool BeginSend()
    {
        if (NetPacketMessage.Send == null)
        {
            return false;
        }
        NetPacketMessage.Send.BeginSend();
        return true;
    }

    public static void EndSend()
    {
        // Does not check for a missing send instance, so it is valid only after BeginSend returned
        // true.
        NetPacketMessage.Send.EndSend();
    }

    public static void WriteData(object value)
    {
        GenericSerializer.Instance.SerializerObject(NetPacketMessage.Send.Serializer, value);
    }

    public static void WriteByte(SByte value)
    {
        WriteUByte((Byte)value);
    }

    public static void WriteUByte(Byte value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteBytes(byte[] value, int index, int length)
    {
        NetPacketMessage.Send.Serializer.Serialize(value, index, length);
    }
    /// <summary>
    /// 从本地读声音数据，二进制
    /// </summary>
    /// <param name="ty">1==本地写声音文件，上传数据</param>
    /// <param name="filename"></param>
    public static void WriteRecordClipData(int ty, string filename)
    {
        if (ty == 0)
        {
            AppendString(filename);
        }
        else
        {
            // The whole file is written with no length prefix, matching ReadRecordClipData, which
            // reads to the end of the packet. With NetSystem's sizes, the file plus the earlier
            // fields must fit in 65539 bytes or the fixed stream throws.
            Byte[] filebytes = IOManager.Instance.ReadFile(filename);
            LogSystem.Instance.Log("record data length=" + filebytes.Length, null);
            WriteBytes(filebytes, 0, filebytes.Length);
        }
    }

    public static void WriteBool(bool value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteShort(Int16 value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteUShort(UInt16 value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteInt(Int32 value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteUInt(UInt32 value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteULong(UInt64 value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteLong(Int64 value)
    {
        // The bit pattern is kept, so -1 is sent as 0xFFFFFFFFFFFFFFFF and ReadLong turns it back
        // into -1.
        WriteULong((UInt64)value);
    }

    /// <summary>
    /// 写登陆账号
    /// </summary>
    /// <param name="strAccount"></param>
    public static void WriteLoginAccount(string strAccount)
    {
        UInt64 val = 0;
        // When parsing fails, as for text that is not a number or is too large for UInt64,
        // TryParse leaves 0 and 0 is sent.
        UInt64.TryParse(strAccount, out val);
        NetPacketMessage.Send.Serializer.Serialize(ref val);
    }

    /// <summary>
    /// 读登陆账号
    /// </summary>
    public static UInt64 ReadLoginAccount()
    {
        UInt64 val = 0;
        // Account values are read as the raw UInt64 that WriteLoginAccount sends; no text
        // conversion is done.
        NetPacketMessage.Receive.Serializer.Serialize(ref val);
        return val;
    }

    public static void WriteCharArray(string str, int len)
    {
        NetGlobal.WriteCharArray(NetPacketMessage.Send.Serializer, str, len);
    }

    public static void WriteString(string str)
    {
        NetPacketMessage.Send.Serializer.SerializeUTF8String(ref str);
    }

    public static void WriteFloat(float value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }

    public static void WriteDouble(double value)
    {
        NetPacketMessage.Send.Serializer.Serialize(ref value);
    }
    #endregion 发送

    /// <summary>
    /// 收包解析HLAPI
    /// </summary>
    /// <returns></returns>
    public static SByte ReadInt8() { return ReadByte(); }
    /// <summary>
    /// Width-named aliases; each forwards to the Read method of the same size and signedness.
    /// </summary>
    public static byte ReadUInt8() { return ReadUByte(); }
    public static Int16 ReadInt16() { return ReadShort(); }
    public static UInt16 ReadUInt16() { return ReadUShort(); }
    public static Int32 ReadInt32() { return ReadInt(); }
    public static UInt32 ReadUInt32() { return ReadUInt(); }
    public static Int64 ReadInt64() { return ReadLong(); }
    public static UInt64 ReadUInt64() { return ReadULong(); }

    /// <summary>
    /// 发包HLAPI
    /// </summary>
    /// <param name="value"></param>
    public static void AppendInt8(SByte value) { WriteByte(value); }
    /// <summary>
    /// Width-named aliases for the Write methods, forwarding without change.
    /// </summary>
    public static void AppendUInt8(Byte value) { WriteUByte(value); }
    public static void AppendInt16(Int16 value) { WriteShort(value); }
    public static void AppendUInt16(UInt16 value) { WriteUShort(value); }
    public static void AppendInt32(Int32 value) { WriteInt(value); }
    public static void AppendUInt32(UInt32 value) { WriteUInt(value); }
    public static void AppendUInt64(UInt64 value) { WriteULong(value); }
    public static void AppendInt64(Int64 value) { WriteLong(value); }

    /// <summary>
    /// 写登陆账号
    /// </summary>
    /// <param name="strAccount"></param>
    public static void AppendLoginAccount(string strAccount) { WriteLoginAccount(strAccount); }
    public static void AppendCharArray(string str, int len) { WriteCharArray(str, len); }
    public static void AppendString(string str) { WriteString(str); }
}

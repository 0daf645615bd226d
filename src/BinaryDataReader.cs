/*
 * Reads primitive values and NUL-terminated UTF-8 strings, in order, from one byte array held by a
 * single static BinaryReader, so every read call moves the same shared cursor. LoadData must run
 * before any read. FreeData closes the reader and sets it to null, so a read before LoadData or
 * after FreeData hits a null reader.
 */
using UnityEngine;
using System.IO;
using System.Text;
using XLua;

/// <summary>
/// 二进制数据文件读取类
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class BinaryDataReader 
{	
    private static BinaryReader m_reader;
    private static UTF8Encoding utf8 = new UTF8Encoding();
	
    public static void LoadData(byte[] bytes)
    {
        // Multi-byte values are read little-endian, which is how BinaryReader always reads them.
        m_reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8);        
    }
	
    public static void FreeData()
    {
        m_reader.Close();
        m_reader = null;
    }

    public static sbyte ReadInt8()
    {
        return m_reader.ReadSByte();
    }

    public static byte ReadUInt8()
    {
        return m_reader.ReadByte();
    }

    public static short ReadInt16()
    {
        return  m_reader.ReadInt16();
    }

    public static ushort ReadUInt16()
    {
        return m_reader.ReadUInt16();
    }

    public static int ReadInt32()
    {
        return m_reader.ReadInt32();
    }

    public static uint ReadUInt32()
    {
        return m_reader.ReadUInt32();
    }

    public static long ReadInt64()
    {
        return m_reader.ReadInt64();
    }

    public static ulong ReadUInt64()
    {
        return m_reader.ReadUInt64();
    }

    /// <summary>
    /// Reads bytes up to a zero byte, which is consumed but not kept, then decodes them as UTF-8.
    /// The buffer starts at 256 bytes and doubles when full, so a 300-byte string resizes it once,
    /// to 512.
    /// </summary>
    public static string ReadString()
    {
        byte[] bytes = new byte[256];

        int length = 0;
        byte b = m_reader.ReadByte();
        while (b != 0) 
        {
            if (length == bytes.Length) System.Array.Resize(ref bytes, length * 2);
            bytes[length++] = b;
            b = m_reader.ReadByte();
        }

        // Copies only the filled part of the buffer, so the unused bytes at the end are never
        // decoded.
        byte[] newbytes = new byte[length];
        for (int i = 0; i < length; i++) 
        {
            newbytes[i] = bytes[i];
        }

        return utf8.GetString(newbytes);
    }

}

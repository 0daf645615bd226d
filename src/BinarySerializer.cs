/*
 * Reads and writes one compact binary layout through the shared ISerializer calls, so a single
 * routine can save and load by calling the same Serialize overloads in the same order, with
 * IsReader telling which side it runs on. Fixed-size values go straight through BinaryReader and
 * BinaryWriter, and arrays carry an int count first. Strings are pooled. The writer reserves a
 * 4-byte slot at its start, gathers the string texts into one pool, appends that pool at Close and
 * patches the slot with the pool's offset. The reader loads the pool in its constructor, before
 * any value is read.
 */
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 序列化二进制读取类
/// </summary>
public class BinarySerializerReader : ISerializer
{
	/// <summary>
	/// Size of the byte and char buffers used by SerializeUTF8String. At most this many bytes,
	/// terminator included, are read for one such string.
	/// </summary>
	public const int c_iStringLength = 4096;

	/// <summary>
	/// Owned by this object: Close closes both it and its stream and drops the reference, so any
	/// later call fails on null.
	/// </summary>
	protected BinaryReader m_Reader = null;
	/// <summary>
	/// Stream offset of the string pool, taken from the header slot; 0 or below means no pool is
	/// loaded.
	/// </summary>
	protected int m_iStringPosition = 0;
	protected int m_iErrorCode = 0;

	protected byte[] m_Buffer = null;
	protected char[] m_Chars = null;
	/// <summary>
	/// The whole pool. Serialize(ref string) cuts substrings out of it by character index and
	/// length, so it must be loaded before any string is read.
	/// </summary>
	protected string m_strBuffer = string.Empty;

	/// <summary>
	/// The stream must sit on the writer's pool-offset slot, because the constructor reads that
	/// slot first.
	/// </summary>
	public BinarySerializerReader(BinaryReader reader)
	{
		m_Reader = reader;
		ReadString();
	}

	/// <summary>
	/// Expects a uint tag and an int version ahead of the pool-offset slot. A version mismatch only
	/// logs a warning, and only when the tag equals uFlag; with any other tag the check is skipped
	/// and reading goes on.
	/// </summary>
	public BinarySerializerReader(BinaryReader reader, string strFileName, uint uFlag, int iVersion)
	{
		m_Reader = reader;
		uint tag = m_Reader.ReadUInt32();
		int version = m_Reader.ReadInt32();
		if (tag == uFlag && version != iVersion)
		{
			NetFrameWork.NetGlobal.AssertLogWarning("BinarySerializerReader(" + strFileName + ") != Version:" + iVersion);
		}

		ReadString();
	}

	public bool IsReader() 
	{
		return true;
	}

	public bool HasError()
	{
		return (m_iErrorCode != 0);
	}

	private void ReadString()
	{
		// Reads the slot, jumps to the pool, reads it as one length-prefixed string and seeks
		// back. The next value is then read from just after the slot. For example, if the slot
		// holds 120, the pool is read at byte 120.
		m_iStringPosition = m_Reader.ReadInt32();
		long lPosition = m_Reader.BaseStream.Position;

		if (m_iStringPosition > 0)
		{
			m_Reader.BaseStream.Seek(m_iStringPosition, SeekOrigin.Begin);
			m_strBuffer = m_Reader.ReadString();
			m_Reader.BaseStream.Seek(lPosition, SeekOrigin.Begin);
		}
	}

	public long Length()
	{
		return m_Reader.BaseStream.Length;
	}

	private void CheckArrayLength(int iLength, int iElementSize)
	{
		// Rejects a count that cannot fit in the bytes left, before any array is allocated. The
		// product is taken in long so a huge count can't overflow int. Example: 1000 floats need
		// 4000 bytes, so with 3999 left it throws EndOfStreamException.
		long lRemain = m_Reader.BaseStream.Length - m_Reader.BaseStream.Position;
		if ((long)iLength * iElementSize > lRemain)
		{
			throw new EndOfStreamException(string.Format("Serialize Array Length = {0}", iLength));
		}
	}

	public long Position()
	{
		return m_Reader.BaseStream.Position;
	}

	public void Serialize(ref char value)
	{
		value = m_Reader.ReadChar();
	}
	public void Serialize(ref byte value)
	{
		value = m_Reader.ReadByte();
	}
	public void Serialize(ref int iValue)
	{
		iValue = m_Reader.ReadInt32();
	}
	public void Serialize(ref uint iValue)
	{
		iValue = m_Reader.ReadUInt32();
	}

	public void Serialize(ref bool bValue)
	{
		bValue = m_Reader.ReadBoolean();
	}

	public void Serialize(ref float fValue)
	{
		fValue = m_Reader.ReadSingle();
	}

	public void Serialize(ref double dValue)
	{
		dValue = m_Reader.ReadDouble();
	}

	public void Serialize(ref long value)
	{
		value = m_Reader.ReadInt64();
	}

	public void Serialize(ref ulong value)
	{
		value = m_Reader.ReadUInt64();
	}

	public void Serialize(ref short value)
	{
		value = m_Reader.ReadInt16();
	}

	public void Serialize(ref ushort value)
	{
		value = m_Reader.ReadUInt16();
	}

	/// <summary>
	/// Byte order is a, r, g, b, matching the writer; Color below uses r, g, b, a.
	/// </summary>
	public void Serialize(ref Color32 clr)
	{
		clr.a = m_Reader.ReadByte();
		clr.r = m_Reader.ReadByte();
		clr.g = m_Reader.ReadByte();
		clr.b = m_Reader.ReadByte();
	}

	public void Serialize(ref Vector2 pt)
	{
		pt.x = m_Reader.ReadSingle();
		pt.y = m_Reader.ReadSingle();
	}

	public void Serialize(ref Vector2Int pt)
	{
		pt.x = m_Reader.ReadInt32();
		pt.y = m_Reader.ReadInt32();
	}

	public void Serialize(ref Vector3 pt)
	{
		pt.x = m_Reader.ReadSingle();
		pt.y = m_Reader.ReadSingle();
		pt.z = m_Reader.ReadSingle();
	}

	public void Serialize(ref Quaternion q)
	{
		q.x = m_Reader.ReadSingle();
		q.y = m_Reader.ReadSingle();
		q.z = m_Reader.ReadSingle();
		q.w = m_Reader.ReadSingle();
	}

	public void Serialize(ref RectInt rcClient)
	{
		rcClient.xMin = m_Reader.ReadInt32();
		rcClient.yMin = m_Reader.ReadInt32();
		rcClient.xMax = m_Reader.ReadInt32();
		rcClient.yMax = m_Reader.ReadInt32();
	}

	public void Serialize(ref Rect rcClient)
	{
		rcClient.xMin = m_Reader.ReadSingle();
		rcClient.yMin = m_Reader.ReadSingle();
		rcClient.xMax = m_Reader.ReadSingle();
		rcClient.yMax = m_Reader.ReadSingle();
	}

	public void Serialize(ref Vector4 vec)
	{
		vec.x = m_Reader.ReadSingle();
		vec.y = m_Reader.ReadSingle();
		vec.z = m_Reader.ReadSingle();
		vec.w = m_Reader.ReadSingle();
	}

	public void Serialize(ref Color clr)
	{
		clr.r = m_Reader.ReadSingle();
		clr.g = m_Reader.ReadSingle();
		clr.b = m_Reader.ReadSingle();
		clr.a = m_Reader.ReadSingle();
	}

	/// <summary>
	/// Every enum is stored as a 4-byte int, whatever its underlying type. The int is converted to
	/// the underlying type before the cast to T.
	/// </summary>
	public void SerializeEnum<T>(ref T value)
	{

		System.Type t = typeof(T);
		if (t.BaseType != typeof(System.Enum))
		{
			throw new System.ArgumentException("T must be of type System.Enum"); ;
		}

		int temp = m_Reader.ReadInt32();

		value = (T)System.Convert.ChangeType(temp, System.Enum.GetUnderlyingType(typeof(T)));
	}

	public void Serialize(byte[] buffer, int iIndex, int iLength)
	{
		// A short read is only logged. The rest of the requested range in buffer keeps its old
		// bytes, and later reads carry on from where the stream stopped.
		int iResult = m_Reader.Read(buffer, iIndex, iLength);
		if (iResult != iLength)
		{
			NetFrameWork.NetGlobal.AssertLogWarning(string.Format("Serialize Array Result = {0},Length = {1}", iResult, iLength));
		}
	}

	public void Serialize(ref float[] fArrays)
	{
		// A count of zero or below yields null, so an empty array written by the writer reads back
		// as null.
		fArrays = null;
		int iLength = m_Reader.ReadInt32();
		if (iLength > 0)
		{
			CheckArrayLength(iLength, 4);
			fArrays = new float[iLength];
			for (int i = 0; i < iLength; i++)
			{
				fArrays[i] = m_Reader.ReadSingle();
			}
		}
	}

	public void Serialize(ref Vector2[] fArrays)
	{
		fArrays = null; ;
		int iLength = m_Reader.ReadInt32();
		if (iLength > 0)
		{
			// Each element is two 4-byte floats, so 8 bytes per element are checked against what
			// remains.
			CheckArrayLength(iLength, 8);
			fArrays = new Vector2[iLength];
			for (int i = 0; i < iLength; i++)
			{
				fArrays[i].x = m_Reader.ReadSingle();
				fArrays[i].y = m_Reader.ReadSingle();
			}
		}
	}

	public void Serialize(ref Vector3[] fArrays)
	{
		fArrays = null;
		int iLength = m_Reader.ReadInt32();
		if (iLength > 0)
		{
			// Three floats per element, so 12 bytes each.
			CheckArrayLength(iLength, 12);
			fArrays = new Vector3[iLength];
			for (int i = 0; i < iLength; i++)
			{
				fArrays[i].x = m_Reader.ReadSingle();
				fArrays[i].y = m_Reader.ReadSingle();
				fArrays[i].z = m_Reader.ReadSingle();
			}
		}
	}

	public void Serialize(ref int[] iArrays)
	{
		iArrays = null;
		int iLength = m_Reader.ReadInt32();
		if (iLength > 0)
		{
			CheckArrayLength(iLength, 4);
			iArrays = new int[iLength];
			for (int i = 0; i < iLength; i++)
			{
				iArrays[i] = m_Reader.ReadInt32();
			}
		}
	}

	public void Serialize(ref string str)
	{
		// A negative index means the writer had a null or empty string, which reads back as empty.
		// Otherwise a length follows and the text is cut from the pool; index 2 and length 3 in
		// pool "foobar" give "oba".
		int iPosition = m_Reader.ReadInt32();
		if (iPosition < 0)
		{
			str = string.Empty;
		}
		else
		{
			int iLen = m_Reader.ReadInt32();
			str = m_strBuffer.Substring(iPosition, iLen);
		}
	}

	/// <summary>
	/// Unlike the other array overloads, a count of zero or below leaves lists as it was, and no
	/// size check is made. Each element is made with new T() and filled by the callback, which must
	/// read exactly what the writer's callback wrote.
	/// </summary>
	public void Serialize<T> (ref T[] lists, SerializerCallback<T> callback) where T : new()
	{
		int iLength = m_Reader.ReadInt32();
		if (iLength > 0)
		{
			lists = new T[iLength];
			for (int i = 0; i < iLength; i++)
			{
				lists[i] = new T();
				callback(this, lists[i]);
			}
		}
	}

	public void SerializeUTF8String(ref string str)
	{
		// Made on first use and reused by later calls.
		if (m_Buffer == null)
		{
			m_Buffer = new byte[c_iStringLength];
			m_Chars = new char[c_iStringLength];
		}

		m_Buffer[0] = 0;

		int len = c_iStringLength;
		// Reads one byte at a time up to the zero terminator, which is consumed but not decoded.
		// If no zero comes within 4096 bytes, all 4096 are decoded and the next byte is left for
		// the following read.
		for (int i = 0; i < c_iStringLength; ++i)
		{
			m_Buffer[i] = m_Reader.ReadByte();

			if (m_Buffer[i] == 0)
			{
				len = i;
				break;
			}
		}

		// A fresh decoder is used on each call, so no partial character carries over between
		// strings.
		int nrChars = UTF8Encoding.UTF8.GetDecoder().GetChars(m_Buffer, 0, len, m_Chars, 0);
		str = new string(m_Chars, 0, nrChars);
	}

	public void Close()
	{
		m_Reader.BaseStream.Close();
		m_Reader.Close();
		m_Reader = null;
	}
}

/// <summary>
/// 序列化二进制写入类
/// </summary>
public class BinarySerializerWriter : ISerializer
{
	public const int c_iStringLength = BinarySerializerReader.c_iStringLength - 1; //读取端连同结尾的0最多读4096字节

	protected BinaryWriter m_Writer = null; 
	protected int m_iStringPosition = 0;
	/// <summary>
	/// Position of the pool-offset slot; Close seeks back here to patch it.
	/// </summary>
	protected long m_iWriterBeginPos = 0;
	protected int m_iErrorCode = 0;
	/// <summary>
	/// Encode buffer for SerializeUTF8String, made on first use. Its size of c_iStringLength means
	/// one string's UTF-8 form must fit in 4095 bytes.
	/// </summary>
	protected byte[] m_Buffer = null;
	/// <summary>
	/// Pool of string texts. Serialize(ref string) records character indexes into it, not byte
	/// offsets.
	/// </summary>
	protected string m_strBuffer = string.Empty;

	/// <summary>
	/// Writes a 0 placeholder slot at the current position. The slot stays 0 when no non-empty
	/// string is serialized, which the reader takes as no pool.
	/// </summary>
	public BinarySerializerWriter(BinaryWriter writer)
	{
		m_Writer = writer;
		m_iWriterBeginPos = writer.BaseStream.Position;
		m_iStringPosition = 0;

		m_Writer.Write(m_iStringPosition);
	}

	public bool IsReader()
	{
		return false;
	}

	public bool HasError()
	{
		return (m_iErrorCode != 0);
	}

	public long Length()
	{
		return m_Writer.BaseStream.Length;
	}

	public long Position()
	{
		return m_Writer.BaseStream.Position;
	}

	public void Serialize(ref char value)
	{
		m_Writer.Write(value);
	}

	public void Serialize(ref byte value)
	{
		m_Writer.Write(value);
	}

	public void Serialize(ref int iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref uint iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref bool bValue)
	{
		m_Writer.Write(bValue);
	}

	public void Serialize(ref float fValue)
	{
		m_Writer.Write(fValue);
	}

	public void Serialize(ref double dValue)
	{
		m_Writer.Write(dValue);
	}

	public void Serialize(ref long iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref ulong iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref short iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref ushort iValue)
	{
		m_Writer.Write(iValue);
	}

	public void Serialize(ref Color32 clr)
	{
		m_Writer.Write(clr.a);
		m_Writer.Write(clr.r);
		m_Writer.Write(clr.g);
		m_Writer.Write(clr.b);
	}

	public void Serialize(ref Vector2 pt)
	{
		m_Writer.Write(pt.x);
		m_Writer.Write(pt.y);
	}

	public void Serialize(ref Vector2Int pt)
	{
		m_Writer.Write(pt.x);
		m_Writer.Write(pt.y);
	}

	public void Serialize(ref Vector3 pt)
	{
		m_Writer.Write(pt.x);
		m_Writer.Write(pt.y);
		m_Writer.Write(pt.z);
	}

	public void Serialize(ref Quaternion q)
	{
		m_Writer.Write(q.x);
		m_Writer.Write(q.y);
		m_Writer.Write(q.z);
		m_Writer.Write(q.w);
	}

	public void Serialize(ref RectInt rcClient)
	{
		m_Writer.Write(rcClient.xMin);
		m_Writer.Write(rcClient.yMin);
		m_Writer.Write(rcClient.xMax);
		m_Writer.Write(rcClient.yMax);
	}

	public void Serialize(ref Rect rcClient)
	{
		m_Writer.Write(rcClient.xMin);
		m_Writer.Write(rcClient.yMin);
		m_Writer.Write(rcClient.xMax);
		m_Writer.Write(rcClient.yMax);
	}

	public void Serialize(ref Vector4 vec)
	{
		m_Writer.Write(vec.x);
		m_Writer.Write(vec.y);
		m_Writer.Write(vec.z);
		m_Writer.Write(vec.w);
	}

	public void Serialize(ref Color clr)
	{
		m_Writer.Write(clr.r);
		m_Writer.Write(clr.g);
		m_Writer.Write(clr.b);
		m_Writer.Write(clr.a);
	}

	/// <summary>
	/// Writes the value as a 4-byte int through Convert.ToInt32, which is what the reader expects.
	/// </summary>
	public void SerializeEnum<T>(ref T value)
	{
		System.Type t = typeof(T);
		if (t.BaseType != typeof(System.Enum))
		{
			throw new System.ArgumentException("T must be of type System.Enum");
		}

		int temp = System.Convert.ToInt32(value);

		m_Writer.Write(temp);
	}

	public void Serialize(byte[] buffer, int iIndex, int iLength)
	{
		// Writes raw bytes with no count, so the reader must already know the length.
		m_Writer.Write(buffer, iIndex, iLength);
	}

	public void Serialize(ref float[] fArrays)
	{
		// Null is written as count 0, the same as an empty array, and both read back as null.
		if (fArrays == null)
		{
			m_Writer.Write(0);
		}
		else
		{
			m_Writer.Write(fArrays.Length);

			for (int i = 0; i < fArrays.Length; i++)
			{
				m_Writer.Write(fArrays[i]);
			}
		}
	}

	public void Serialize(ref Vector2[] fArrays)
	{
		if (fArrays == null)
		{
			m_Writer.Write(0);
		}
		else
		{
			m_Writer.Write(fArrays.Length);

			for (int i = 0; i < fArrays.Length; i++)
			{
				m_Writer.Write(fArrays[i].x);
				m_Writer.Write(fArrays[i].y);
			}
		}
	}

	public void Serialize(ref Vector3[] fArrays)
	{
		if (fArrays == null)
		{
			m_Writer.Write(0);
		}
		else
		{
			m_Writer.Write(fArrays.Length);

			for (int i = 0; i < fArrays.Length; i++)
			{
				m_Writer.Write(fArrays[i].x);
				m_Writer.Write(fArrays[i].y);
				m_Writer.Write(fArrays[i].z);
			}
		}
	}

	public void Serialize(ref int[] iArrays)
	{
		if (iArrays == null)
		{
			m_Writer.Write(0);
		}
		else
		{
			m_Writer.Write(iArrays.Length);

			for (int i = 0; i < iArrays.Length; i++)
			{
				m_Writer.Write(iArrays[i]);
			}
		}
	}

	public void Serialize(ref string str)
	{
		// Null and empty strings write only -1. Other strings write their pool index and character
		// length; with pool "foobar", "bar" writes 3 and then 3.
		int iPosition = AddString(str);
		m_Writer.Write(iPosition);

		if (iPosition >= 0)
		{
			int iLen = string.IsNullOrEmpty(str) ? 0 : str.Length;
			m_Writer.Write(iLen);
		}
	}

	public void Serialize<T>(ref T[] lists, SerializerCallback<T> callback) where T : new()
	{
		// Null writes count 0. Each element goes to the callback, whose writes must mirror what
		// the reader's callback reads.
		if (lists == null)
		{
			m_Writer.Write(0);
		}
		else
		{
			m_Writer.Write(lists.Length);

			for (int i = 0; i < lists.Length; i++)
			{
				callback(this, lists[i]);
			}
		}
	}

	/// <summary>
	/// Reuses any existing occurrence, even one spanning two earlier strings, so pool "foobar" plus
	/// "oba" returns 2 without growing. A new text is appended, and its start index is returned.
	/// </summary>
	private int AddString(string str)
	{
		if (string.IsNullOrEmpty(str) == true)
		{
			return -1;
		}
		if (m_strBuffer == null)
		{
			m_strBuffer = string.Empty;
		}

		int iOffset = m_strBuffer.IndexOf(str);
		if (iOffset < 0)
		{
			iOffset = m_strBuffer.Length;
			m_strBuffer += str;
		}

		return iOffset;
	}

	public void SerializeUTF8String(ref string str)
	{
		if (m_Buffer == null)
		{
			m_Buffer = new byte[c_iStringLength];
		}

		// Encodes into the shared buffer and writes only the bytes produced, then a zero byte that
		// marks the end for the reader. No length prefix is written, so a '\0' inside the text
		// ends the string on reading.
		int n = UTF8Encoding.UTF8.GetEncoder().GetBytes(str.ToCharArray(), 0, str.Length, m_Buffer, 0, false);
		m_Writer.Write(m_Buffer, 0, n);

		byte tag = 0;
		m_Writer.Write(tag);
	}
	
	public void Close()
	{
		// Appends the pool after all other data, then overwrites the placeholder with the pool's
		// offset. The offset is counted from the stream start, which is where the reader seeks.
		if (!string.IsNullOrEmpty(m_strBuffer) && m_strBuffer.Length > 0)
		{
			m_iStringPosition = (int)m_Writer.BaseStream.Position;
			m_Writer.Write(m_strBuffer);

			m_Writer.BaseStream.Seek(m_iWriterBeginPos, SeekOrigin.Begin);

			m_Writer.Write(m_iStringPosition);
		}

		// The stream is closed here, so the slot must already be patched.
		m_Writer.BaseStream.Close();
		m_Writer.Close();
		m_Writer = null;
	}
}

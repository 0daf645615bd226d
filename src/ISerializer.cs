/// <summary>
/// 序列化接口，读写共用同一套调用
/// </summary>
public interface ISerializer
{
	long Length();
	long Position();

	/// <summary>
	/// Writing and reading must make the same calls in the same order; otherwise every later field
	/// is read from the wrong bytes.
	/// </summary>
	void Serialize(ref byte value);
	void Serialize(ref int iValue);
	void Serialize(ref uint iValue);
	void Serialize(ref bool bValue);
	void Serialize(ref float fValue);
	void Serialize(ref double dValue);
	void Serialize(ref ulong value);
	void Serialize(ref short value);
	void Serialize(ref ushort value);
	void Serialize(byte[] buffer, int iIndex, int iLength);
	/// <summary>
	/// Serialize(ref string) and SerializeUTF8String are separate calls, and both sides must use
	/// the same one for a given field.
	/// </summary>
	void Serialize(ref string str);
	void SerializeUTF8String(ref string str);
}

/// <summary>
/// 数组元素的序列化回调
/// </summary>
public delegate void SerializerCallback<T>(ISerializer ser, T value);

using UnityEngine;

/// <summary>
/// 序列化接口，读写共用同一套调用
/// </summary>
public interface ISerializer
{
	bool IsReader();
	bool HasError();
	long Length();
	long Position();

	void Serialize(ref char value);
	void Serialize(ref byte value);
	void Serialize(ref int iValue);
	void Serialize(ref uint iValue);
	void Serialize(ref bool bValue);
	void Serialize(ref float fValue);
	void Serialize(ref double dValue);
	void Serialize(ref long value);
	void Serialize(ref ulong value);
	void Serialize(ref short value);
	void Serialize(ref ushort value);
	void Serialize(ref Color32 clr);
	void Serialize(ref Vector2 pt);
	void Serialize(ref Vector2Int pt);
	void Serialize(ref Vector3 pt);
	void Serialize(ref Quaternion q);
	void Serialize(ref RectInt rcClient);
	void Serialize(ref Rect rcClient);
	void Serialize(ref Vector4 vec);
	void Serialize(ref Color clr);
	void SerializeEnum<T>(ref T value);
	void Serialize(byte[] buffer, int iIndex, int iLength);
	void Serialize(ref float[] fArrays);
	void Serialize(ref Vector2[] fArrays);
	void Serialize(ref Vector3[] fArrays);
	void Serialize(ref int[] iArrays);
	void Serialize(ref string str);
	void Serialize<T>(ref T[] lists, SerializerCallback<T> callback) where T : new();
	void SerializeUTF8String(ref string str);
	void Close();
}

/// <summary>
/// 数组元素的序列化回调
/// </summary>
public delegate void SerializerCallback<T>(ISerializer ser, T value);

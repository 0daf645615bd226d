/*
 * Writes boxed values to an ISerializer by looking up a writer method for the value's exact
 * runtime type. The private constructor registers the writers in m_Dic, and the lazily created
 * Instance is the only way to reach them. Values of types not registered, including enums,
 * subclasses and char, are skipped without error, as are null arguments. NetCharArrayString pairs
 * a string with the fixed byte width it is written in.
 */
using System;
using System.Collections.Generic;
using NetFrameWork;

public class GenericSerializer
{
    private delegate void SetValueMethod(ISerializer ser, object value);
    
    public void SerializerObject(ISerializer ser,object value)
    {
        if (ser == null || value == null)
            return;

        // The lookup uses the exact runtime type, so a boxed enum does not match the entry for its
        // underlying integer type.
        if (m_Dic.ContainsKey(value.GetType()) == false)
            return;

        m_Dic[value.GetType()](ser, value);
    }

    private GenericSerializer()
    {
        // Runs after the field initialiser has created m_Dic. uint shares the int writer and long
        // shares the ulong writer, so both are written as the other type's bit pattern.
        m_Dic[typeof(bool)] = new SetValueMethod(SetBoolValue);
        m_Dic[typeof(byte)] = new SetValueMethod(SetByteValue);
        m_Dic[typeof(short)] = new SetValueMethod(SetShortValue);
        m_Dic[typeof(ushort)] = new SetValueMethod(SetUShortValue);
        m_Dic[typeof(int)] = new SetValueMethod(SetIntValue);
        m_Dic[typeof(uint)] = new SetValueMethod(SetIntValue);
        m_Dic[typeof(ulong)] = new SetValueMethod(SetULongValue);
        m_Dic[typeof(long)] = new SetValueMethod(SetULongValue);
        m_Dic[typeof(float)] = new SetValueMethod(SetFloatValue);
        m_Dic[typeof(double)] = new SetValueMethod(SetDoubleValue);
        m_Dic[typeof(string)] = new SetValueMethod(SetStringValue);
        m_Dic[typeof(NetUTF8String)] = new SetValueMethod(SetUTF8StringValue);
        m_Dic[typeof(NetCharArrayString)] = new SetValueMethod(SetNetCharArrayStringValue);
    }

    /// <summary>
    /// 实例化
    /// <para type="GenericSerializer#Instance">实例化</para>
    /// </summary>
    public static GenericSerializer Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new GenericSerializer();
            return s_Instance;

        }
    }


    private void SetFloatValue(ISerializer ser, object value)
    {
        float f = Convert.ToSingle(value);
        ser.Serialize(ref f);
    }

    private void SetDoubleValue(ISerializer ser, object value)
    {
        Double b = Convert.ToDouble(value);
        ser.Serialize(ref b);
    }

    private void SetByteValue(ISerializer ser, object value)
    {
        byte b = Convert.ToByte(value);
        ser.Serialize(ref b);
    }

    private void SetShortValue(ISerializer ser, object value)
    {
        short b = Convert.ToInt16(value);
        ser.Serialize(ref b);
    }

    private void SetUShortValue(ISerializer ser, object value)
    {
        ushort b = Convert.ToUInt16(value);
        ser.Serialize(ref b);
    }

    private void SetIntValue(ISerializer ser, object value)
    {
        // Convert.ToInt32 throws for uint values above int.MaxValue, so uint is cast instead,
        // keeping the bits: 4294967295 is written as -1.
        int b = value is uint ? (int)(uint)value : Convert.ToInt32(value);
        ser.Serialize(ref b);
    }

    private void SetULongValue(ISerializer ser, object value)
    {
        // Convert.ToUInt64 throws for negative longs, so long is cast instead, keeping the bits:
        // -1 is written as 18446744073709551615.
        ulong b = value is long ? (ulong)(long)value : Convert.ToUInt64(value);
        ser.Serialize(ref b);
    }

    private void SetBoolValue(ISerializer ser, object value)
    {
        bool b = Convert.ToBoolean(value);
        ser.Serialize(ref b);
    }
    
    private void SetStringValue(ISerializer ser, object value)
    {
        string s = Convert.ToString(value);
        ser.Serialize(ref s);
    }
    
    private void SetUTF8StringValue(ISerializer ser, object value)
    {
        NetUTF8String obj = value as NetUTF8String;
        // The field is passed by ref, so the serializer may replace the object's data string.
        ser.SerializeUTF8String(ref obj.data);
    }

    private void SetNetCharArrayStringValue(ISerializer ser, object value)
    {
        NetCharArrayString netString = value as NetCharArrayString;
        // Written with the zero-padded, length-cut rules of NetGlobal.WriteCharArray.
        NetGlobal.WriteCharArray(ser, netString.data, netString.length);
    }

    private static GenericSerializer s_Instance = null;
    private Dictionary<Type, SetValueMethod> m_Dic = new Dictionary<Type, SetValueMethod>();
}

/// <summary>
/// A string field with its fixed byte width on the wire, for use with GenericSerializer.
/// </summary>
public class NetCharArrayString
{
    public NetCharArrayString(string str, int len)
    {
        this.data = str;
        this.length = len;
    }

    public int length;
    public string data = string.Empty;
}

/*
 * Wraps a string in an object through a public data field.
 */
using UnityEngine;

public class NetUTF8String
{
    public string data = string.Empty;

    public NetUTF8String(string str)
    {
        data = str;
    }
}

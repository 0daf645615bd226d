/*
 * Copies the rest of one stream into another in 4096-byte chunks until Read returns 0, leaving
 * both streams open.
 */
using System.IO;

public class ExtendUtility
{
    // 流拷贝
    public static void CopyTo(Stream from, Stream to)
    {
        byte[] buffer = new byte[4096];
        int count;
        while ((count = from.Read(buffer, 0, buffer.Length)) > 0)
        {
            to.Write(buffer, 0, count);
        }
    }
}

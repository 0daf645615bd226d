/*
 * Static disk helpers. One creates the parent folder of a file path when that folder is missing.
 * The other writes a byte array to a file, replacing any file already there.
 */
using System.IO;

/// <summary>
/// 文件操作类
/// </summary>
public class FileTool
{
    public FileTool()
    {

    }

    /// <summary>
    /// 创建文件目录
    /// </summary>
    /// <param name="filePath"></param>
    public static void CreateDirectory(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
            return;

        // Only the directory part is used: "a/b/c.bin" creates "a/b", including any missing parent
        // folders.
        var directory = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }

    /// <summary>
    /// 创建二进制文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bytes"></param>
    public static void CreatFile(string filePath, byte[] bytes)
    {
        FileInfo file = new FileInfo(filePath);
        Stream stream = file.Create();
        stream.Write(bytes, 0, bytes.Length);
        stream.Close();
        stream.Dispose();
    }
}

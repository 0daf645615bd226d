/*
 * Builds this platform's file folder paths under the persistent and StreamingAssets roots, and
 * turns a URL or a byte buffer into a lowercase hex MD5 string. fileFolderName is built once, when
 * the class is first used, from the platform the player runs on. RuntimePlatform.ToString gives
 * the enum member's name.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 资源包路径与校验
/// </summary>
public class AssetBundleUtility
{
    // 文件列表
    public const string fileName = "file.txt";
    // 资源目录，按平台区分
    public static readonly string fileFolderName = "File/" + GetCurrentPlatformName();

    public static string GetPlatformName(RuntimePlatform platform)
    {
        return platform.ToString();
    }

    public static string GetCurrentPlatformName()
    {
        return GetPlatformName(Application.platform);
    }

    // 下载与更新后的资源放在persistent目录
    public static string GetFileFolder()
    {
        // Reads persistentDataPath on every call, so a path set before this call is honoured; only
        // the folder name part is fixed.
        return Application.persistentDataPath + "/" + fileFolderName;
    }

    public static string GetAssetBundleFolder()
    {
        return GetFileFolder();
    }

    // 包内自带的资源
    public static string GetStreamingAssetBundleFolder()
    {
        return Application.streamingAssetsPath + "/" + fileFolderName;
    }

    public static string GetMd5ByUrl(string url)
    {
        return GetMd5ByBuffer(Encoding.UTF8.GetBytes(url));
    }

    public static string GetMd5ByBuffer(byte[] buffer)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(buffer);
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // Each of the 16 hash bytes becomes two lowercase hex digits, so the result always has
            // 32 characters; for example, byte 0x0A gives "0a".
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}

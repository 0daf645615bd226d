/*
 * Grabs a screen rectangle at the end of a frame into an RGB24 texture. It can draw an overlay
 * texture over part of it, then writes the result as JPG or PNG. A lazily created singleton
 * component runs the coroutine. The static s_IsRun flag is set when a capture starts and cleared
 * only after the file is written and the texture destroyed.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 截取屏幕区域，叠加一张贴图后保存为 saveFolderName/captureName.saveFormat
/// </summary>
public class CaptureTexture : MonoBehaviour
{
    private static CaptureTexture s_Instance;
    private static bool s_IsRun = false;

    public static CaptureTexture Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("CaptureTexture").AddComponent<CaptureTexture>();
            }
            return s_Instance;
        }
    }

    // 截图进行中
    public static bool IsRun
    {
        get { return s_IsRun; }
    }

    public void TextureTwoTransToOne(Rect oriRect, string captureName, string saveFormat, string saveFolderName, Texture2D overlay, Rect overlayRect, string textOverlay)
    {
        // A request made while a capture is pending is dropped, not queued.
        if (s_IsRun)
            return;
        s_IsRun = true;
        // Only "jpg", in any case, picks JPEG. Any other format string is encoded as PNG, but that
        // string is still used as the file extension.
        StartCoroutine(Capture(oriRect, saveFolderName + "/" + captureName + "." + saveFormat, saveFormat.ToLower() == "jpg", overlay, overlayRect));
    }

    IEnumerator Capture(Rect oriRect, string fileName, bool isJpg, Texture2D overlay, Rect overlayRect)
    {
        // 一帧渲染完后才能读像素
        yield return new WaitForEndOfFrame();

        // Width and height are cut to whole pixels; a width of 99.7 gives 99.
        Texture2D texture = new Texture2D((int)oriRect.width, (int)oriRect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(oriRect, 0, 0);

        if (overlay != null)
        {
            // 叠加图先画到临时RenderTexture，再读到截图的overlayRect位置
            RenderTexture prev = RenderTexture.active;
            RenderTexture temp = RenderTexture.GetTemporary((int)overlayRect.width, (int)overlayRect.height, 0, RenderTextureFormat.ARGB32);
            // Blit stretches the overlay to the temporary texture, which has overlayRect's size,
            // so its pixels replace the captured ones inside overlayRect.
            Graphics.Blit(overlay, temp);
            RenderTexture.active = temp;
            texture.ReadPixels(new Rect(0, 0, temp.width, temp.height), (int)overlayRect.x, (int)overlayRect.y);
            RenderTexture.active = prev;
            RenderTexture.ReleaseTemporary(temp);
        }
        texture.Apply();

        FileTool.CreateDirectory(fileName);
        File.WriteAllBytes(fileName, isJpg ? texture.EncodeToJPG() : texture.EncodeToPNG());
        Destroy(texture);
        s_IsRun = false;
    }
}

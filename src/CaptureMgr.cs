/*
 * Saves images as PNG files: the whole screen through Unity's screenshot call, a screen rectangle
 * or one camera's rendering through two coroutines, and any Texture by copying it into a temporary
 * render texture. Both coroutines wait for the end of the frame so that pixels are read from a
 * finished frame.
 */
using System.IO;
using UnityEngine;

public class CaptureMgr
{
    public static void CaptureByUnity(string mFileName)
    {
        ScreenCapture.CaptureScreenshot(mFileName);
    }

    /// <summary>
    /// Reads the rectangle from the screen into a texture of the same size, truncated to whole
    /// pixels.
    /// </summary>
    System.Collections.IEnumerator CaptureByRectEnum(Rect mRect, string mFileName)
    {
        yield return new WaitForEndOfFrame();

        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();

        byte[] bytes = mTexture.EncodeToPNG();
        File.WriteAllBytes(mFileName, bytes);
        GameObject.Destroy(mTexture);
    }

    System.Collections.IEnumerator CaptureByCamera(Camera mCamera, Rect mRect, string mFileName)
    {
        yield return new WaitForEndOfFrame();

        // Width and height are truncated to int; the camera draws its whole view into this texture,
        // which is then read whole from its origin.
        RenderTexture mRender = new RenderTexture((int)mRect.width, (int)mRect.height, 0);
        mCamera.targetTexture = mRender;
        mCamera.Render();

        RenderTexture.active = mRender;
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(new Rect(0, 0, mRender.width, mRender.height), 0, 0);
        mTexture.Apply();

        // Resets these so the camera draws to the screen again and later reads no longer come from
        // this texture.
        mCamera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(mRender);

        byte[] bytes = mTexture.EncodeToPNG();
        File.WriteAllBytes(mFileName, bytes);
        GameObject.Destroy(mTexture);
    }

    public static bool SaveTextureToPNG(Texture inputTex, string filePath)
    {
        // The blit copies any texture into a readable ARGB32 render texture; the temporary one is
        // released once saved.
        RenderTexture temp = RenderTexture.GetTemporary(inputTex.width, inputTex.height, 0, RenderTextureFormat.ARGB32);
        Graphics.Blit(inputTex, temp);
        bool ret = SaveRenderTextureToPNG(temp, filePath);
        RenderTexture.ReleaseTemporary(temp);
        return ret;
    }

    private static bool SaveRenderTextureToPNG(RenderTexture rt, string filePath)
    {
        // ReadPixels reads from the active render texture, so the previous one is kept and
        // restored at the end.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        byte[] bytes = png.EncodeToPNG();
        FileStream file = File.Open(filePath, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(bytes);
        file.Close();
        UnityEngine.Object.DestroyImmediate(png);
        png = null;
        RenderTexture.active = prev;
        // Returns true whenever nothing throws.
        return true;
    }

}

// Stand-in for the Unity engine (UnityEngine): textures kept as RGBA32 pixels, no renderer.
using System;
using System.IO;

namespace UnityEngine
{
  public enum TextureFormat { ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

  public enum RenderTextureFormat { ARGB32 = 0 }

  /// Pixels are RGBA bytes, rows bottom-up as the engine counts them.
  public class Texture : Object
  {
    internal byte[] data = new byte[0];
    public int width { get; private set; }
    public int height { get; private set; }

    internal void Resize(int w, int h)
    {
      width = Math.Max(w, 0);
      height = Math.Max(h, 0);
      data = new byte[width * height * 4];
    }

    // What is read where there is no picture: the screen, or an unrendered camera target.
    internal void Blank()
    {
      Array.Clear(data);
      for (int i = 3; i < data.Length; i += 4) data[i] = 255;
    }
  }

  public class Texture2D : Texture
  {
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
      Resize(width, height);
    }

    public void Apply() { }

    /// Copies source (from the bottom left) of RenderTexture.active, or of the blank screen when
    /// none is active, to (destX, destY).
    public void ReadPixels(Rect source, int destX, int destY)
    {
      Texture from = RenderTexture.active;
      if (from == null) {
        from = new Texture();
        from.Resize(Screen.width, Screen.height);
        from.Blank();
      }
      int sx = (int)source.x, sy = (int)source.y;
      for (int j = 0; j < (int)source.height; j++)
        for (int i = 0; i < (int)source.width; i++)
          CopyPixel(from, sx + i, sy + j, this, destX + i, destY + j);
    }

    internal static void CopyPixel(Texture from, int fx, int fy, Texture to, int tx, int ty)
    {
      if (fx < 0 || fy < 0 || fx >= from.width || fy >= from.height) return;
      if (tx < 0 || ty < 0 || tx >= to.width || ty >= to.height) return;
      Buffer.BlockCopy(from.data, (fy * from.width + fx) * 4, to.data, (ty * to.width + tx) * 4, 4);
    }

    /// The image's rows top-down (file order) to or from the texture's bottom-up rows.
    internal static byte[] FlipRows(byte[] src, int w, int h)
    {
      byte[] dst = new byte[src.Length];
      int row = w * 4;
      for (int y = 0; y < h; y++) Buffer.BlockCopy(src, y * row, dst, (h - 1 - y) * row, row);
      return dst;
    }
  }

  /// Image file decoding and encoding of Texture2D (PNG/JPEG).
  public static class ImageConversion
  {
    public static bool LoadImage(this Texture2D tex, byte[] data)
    {
      StbImageSharp.ImageResult image;
      try {
        image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
      } catch (Exception) {
        return false;
      }
      if (image == null || image.Data == null) return false;
      tex.Resize(image.Width, image.Height);
      tex.data = Texture2D.FlipRows(image.Data, image.Width, image.Height);
      return true;
    }

    public static byte[] EncodeToPNG(this Texture2D tex)
    {
      return Encode(tex, -1);
    }

    public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
    {
      return Encode(tex, quality);
    }

    static byte[] Encode(Texture2D tex, int jpgQuality)
    {
      MemoryStream ms = new MemoryStream();
      StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
      byte[] rows = Texture2D.FlipRows(tex.data, tex.width, tex.height);
      StbImageWriteSharp.ColorComponents rgba = StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha;
      if (jpgQuality < 0)
        writer.WritePng(rows, tex.width, tex.height, rgba, ms);
      else
        writer.WriteJpg(rows, tex.width, tex.height, rgba, ms, jpgQuality);
      return ms.ToArray();
    }
  }

  public class RenderTexture : Texture
  {
    public static RenderTexture active { get; set; }

    public RenderTexture(int width, int height, int depth) { Resize(width, height); }

    public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
    {
      return new RenderTexture(width, height, depthBuffer);
    }

    public static void ReleaseTemporary(RenderTexture temp) { }
  }

  public static class Graphics
  {
    /// Copies source into dest, scaled to dest's size (nearest pixel).
    public static void Blit(Texture source, RenderTexture dest)
    {
      if (source.width == 0 || source.height == 0) return;
      for (int y = 0; y < dest.height; y++)
        for (int x = 0; x < dest.width; x++)
          Texture2D.CopyPixel(source, x * source.width / dest.width, y * source.height / dest.height, dest, x, y);
    }
  }

  public class Camera : Behaviour
  {
    public RenderTexture targetTexture { get; set; }

    /// Nothing is drawn: the target is left blank.
    public void Render()
    {
      if (targetTexture != null) targetTexture.Blank();
    }
  }

  public static class ScreenCapture
  {
    /// A relative file name lands in the persistent folder, as on Android.
    public static void CaptureScreenshot(string filename)
    {
      filename = Path.Combine(Application.persistentDataPath ?? string.Empty, filename);
      Texture2D shot = new Texture2D(Screen.width, Screen.height);
      shot.Blank();
      File.WriteAllBytes(filename, shot.EncodeToPNG());
    }
  }

  public class Sprite : Object
  {
    public Texture2D texture { get; private set; }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
  }
}

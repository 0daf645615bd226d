// Stand-in for the Unity engine (UnityEngine): vectors, colours and rects.
namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector2Int
  {
    public int x { get; set; }
    public int y { get; set; }
    public Vector2Int(int x, int y) { this.x = x; this.y = y; }
  }

  /// <summary>
  /// Unlike Unity's Vector3, this stub defines no operators, constants or methods such as
  /// magnitude.
  /// </summary>
  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
  }

  public struct Vector4
  {
    public float x, y, z, w;
  }

  public struct Quaternion
  {
    public float x, y, z, w;
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  public struct Color32
  {
    public byte r, g, b, a;
  }

  /// Position and size; setting an edge moves that edge only, keeping the opposite one.
  public struct Rect
  {
    public float x { get; set; }
    public float y { get; set; }
    public float width { get; set; }
    public float height { get; set; }
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

    public float xMin { get { return x; } set { float max = xMax; x = value; width = max - value; } }
    public float yMin { get { return y; } set { float max = yMax; y = value; height = max - value; } }
    public float xMax { get { return x + width; } set { width = value - x; } }
    public float yMax { get { return y + height; } set { height = value - y; } }
  }
}

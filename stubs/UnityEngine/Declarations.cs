// Stand-in for the Unity engine (UnityEngine): types the project names only in typeof, as empty declarations.
namespace UnityEngine
{
  public class Animation : Behaviour { }
  public class Animator : Behaviour { }
  public class Canvas : Behaviour { }
  public class Renderer : Component { }
  public class TextMesh : Component { }
  public class RectTransform : Transform { }
  public class Material : Object { }
  public class Shader : Object { }
  public static class QualitySettings { }
  public static class RectTransformUtility { }
  public struct LayerMask { }
  public struct Ray { }
  public struct RaycastHit { }
  public enum ScreenOrientation { }
  public enum WrapMode { }
  public enum RenderMode { }
}

namespace UnityEngine.UI
{
  public class GraphicRaycaster : MonoBehaviour { }
}

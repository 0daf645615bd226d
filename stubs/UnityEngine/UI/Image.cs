// Stand-in for the Unity engine (UnityEngine.UI): Image, a component that shows a sprite.
namespace UnityEngine.UI
{
  public class Image : MonoBehaviour
  {
    public Sprite sprite { get; set; }

    /// True once the engine has destroyed this component.
    public bool IsDestroyed() { return !this; }
  }
}

// Stand-in for DOTween (DG.Tweening): only named in typeof, so the types are empty.
namespace DG.Tweening
{
  public delegate void TweenCallback();
  public delegate float EaseFunction(float time, float duration);

  public enum AutoPlay { }
  public enum AxisConstraint { }
  /// <summary>
  /// Empty here, while DOTween's Ease lists the easing curves such as Linear, so no member name
  /// compiles against this stub.
  /// </summary>
  public enum Ease { }
  public enum LogBehaviour { }
  public enum LoopType { }
  public enum PathMode { }
  public enum PathType { }
  public enum RotateMode { }
  public enum ScrambleMode { }
  public enum TweenType { }
  public enum UpdateType { }

  public abstract class Tween { }
  public abstract class Tweener : Tween { }
  public sealed class Sequence : Tween { }
  public class TweenParams { }
  public static class DOTween { }
  public static class DOVirtual { }
  public static class EaseFactory { }
  public static class ShortcutExtensions { }
  public static class ShortcutExtensions43 { }
  public static class ShortcutExtensions46 { }
  public static class ShortcutExtensions50 { }
  public static class TweenExtensions { }
  public static class TweenSettingsExtensions { }
}

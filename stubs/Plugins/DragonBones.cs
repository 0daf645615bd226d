// Stand-in for the DragonBones animation runtime: an armature keeps what is set and finds its bones and slots; nothing plays or renders.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
  public delegate void ListenerDelegate<T>(string type, T eventObject);

  public class Point { }

  public class Bone
  {
    public string name;
  }

  public class Slot
  {
    public string name;
    public Bone parent;
    public object display;
  }

  public class ArmatureData
  {
    public string name;
  }

  public class WorldClock { }
  public class Animation { }
  public class AnimationState { }
  public class EventObject { }
  public class UnityFactory { }
  public class UnityArmatureComponent : MonoBehaviour { }
  public class DragonBoneEventDispatcher { }

  public class Armature
  {
    readonly List<Bone> bones = new List<Bone>();
    readonly List<Slot> slots = new List<Slot>();

    public ArmatureData _armatureData;
    public bool flipX;
    public bool flipY;
    public uint cacheFrameRate;
    public bool inheritAnimation = true;
    public object replacedTexture;
    public object userData;
    public WorldClock clock;

    public string name { get { return _armatureData == null ? null : _armatureData.name; } }
    public ArmatureData armatureData { get { return _armatureData; } }
    public Animation animation { get; } = new Animation();
    /// <summary>
    /// Always null in this stub. In DragonBones, an armature built by UnityFactory reports its
    /// UnityArmatureComponent as proxy.
    /// </summary>
    public UnityArmatureComponent proxy { get; }
    public DragonBoneEventDispatcher eventDispatcher { get; }
    public object display { get; }
    public Slot parent { get; }

    public void Dispose()
    {
      bones.Clear();
      slots.Clear();
      _armatureData = null;
      replacedTexture = null;
      userData = null;
      clock = null;
    }

    // No frames to advance and no caches to rebuild: nothing is drawn.
    public void AdvanceTime(float passedTime) { }
    public void InvalidUpdate(string boneName = null, bool updateSlotDisplay = false) { }

    // No geometry: no slot is ever hit.
    public Slot ContainsPoint(float x, float y) { return null; }
    public Slot IntersectsSegment(float xA, float yA, float xB, float yB, Point intersectionPointA = null,
      Point intersectionPointB = null, Point normalRadians = null) { return null; }

    public Bone GetBone(string name) { return bones.Find(bone => bone.name == name); }
    public Slot GetSlot(string name) { return slots.Find(slot => slot.name == name); }

    public Bone GetBoneByDisplay(object display)
    {
      Slot slot = GetSlotByDisplay(display);
      return slot == null ? null : slot.parent;
    }

    public Slot GetSlotByDisplay(object display)
    {
      return display == null ? null : slots.Find(slot => slot.display == display);
    }

    /// The armature's own lists: bones and slots are added through them.
    public List<Bone> GetBones() { return bones; }
    public List<Slot> GetSlots() { return slots; }
  }
}

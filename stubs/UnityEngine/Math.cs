// Stand-in for the Unity engine's math types (owned by helper S1; placeholder).
namespace UnityEngine {
public struct Color {}
public struct Vector3 {}
public struct Vector2 {}
public struct Rect {}
public class AnimationCurve {}
public static class Random {}
}

// Stand-in for the Unity engine's object model (owned by helper S2; placeholder).
namespace UnityEngine {
public class Object {}
public class Component : Object {}
public class Behaviour : Component {}
public class MonoBehaviour : Behaviour {}
public class HideInInspector : System.Attribute {}
public class GameObject : Object {}
public class Transform : Component {}
public class Collider : Component {}
public static class Debug {}
}
namespace Boo.Lang { class P_{} } namespace Boo.Lang.Runtime { class P_{} } namespace UnityScript.Lang { class P_{} }
public class Gesture {}

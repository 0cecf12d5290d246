// Stand-in for the Unity engine's terrain, texture and physics types (owned by helper S3; placeholder).
namespace UnityEngine {
public class Texture : Object {}
public class Texture2D : Texture {}
public class Terrain : Behaviour {}
public struct TreeInstance {}
public class TerrainData : Object {}
public class SplatPrototype {}
public struct RaycastHit {}
}

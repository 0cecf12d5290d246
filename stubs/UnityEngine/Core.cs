// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform
// and the small components the game uses; the engine is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("tests")]
[assembly: InternalsVisibleTo("example")]

namespace UnityEngine {

public class Object {
	static int next_id;
	[NonSerialized] int id = ++next_id;
	[NonSerialized] internal string name_;
	[NonSerialized] internal bool destroyed;

	public virtual string name { get => name_; set => name_ = value; }
	public int GetInstanceID() => id;

	// Unity's null: a destroyed object equals null and tests false
	static bool dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static implicit operator bool(Object o) => !dead(o);
	public static bool operator ==(Object a, Object b) => dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	/// <summary>
	/// Unlike Unity, where a destroyed object Equals null, Equals here compares references only, so
	/// a destroyed object is never Equals to null.
	/// </summary>
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => id;

	public static Object Instantiate(Object original) => Cloner.instantiate(original);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		Object clone = Cloner.instantiate(original);
		Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
		t.position = position;
		t.rotation = rotation;
		return clone;
	}
	// Destroy is immediate here, as DestroyImmediate (Unity would wait for the end of the frame)
	public static void Destroy(Object obj) => DestroyImmediate(obj);
	public static void DestroyImmediate(Object obj) {
		if (!obj) return;
		if (obj is GameObject g) {
			foreach (Transform c in g.transform.children.ToArray()) DestroyImmediate(c.gameObject);
			g.transform.parent_t?.children.Remove(g.transform);
			GameObject.scene_objects.Remove(g);
			foreach (Component c in g.components) c.destroyed = true;
		} else if (obj is Component c) c.go.components.Remove(c);
		obj.destroyed = true;
	}
	// keeps the object (a root and its children) through Application.LoadLevel
	public static void DontDestroyOnLoad(Object target) {
		GameObject g = target as GameObject ?? (target as Component)?.gameObject;
		g.keep = true;
	}
}

[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute {}

public class GameObject : Object {
	// every live object of the scene; Resources templates are not in it
	internal static List<GameObject> scene_objects = new List<GameObject>();
	[NonSerialized] internal List<Component> components = new List<Component>();
	[NonSerialized] internal bool active_self = true, keep;
	public int layer;
	public string tag = "Untagged";
	public Transform transform { get; }

	public GameObject() : this("New Game Object") {}
	public GameObject(string name) : this(name, true) {}
	internal GameObject(string name, bool in_scene) {
		this.name = name;
		transform = new Transform { go = this };
		components.Add(transform);
		if (in_scene) scene_objects.Add(this);
	}

	public GameObject gameObject => this;
	public bool activeSelf => active_self;
	public bool activeInHierarchy => active_self && (transform.parent_t == null || transform.parent_t.go.activeInHierarchy);
	public void SetActive(bool value) { active_self = value; }

	/// <summary>
	/// Unlike Unity, this stub calls no Awake or OnEnable on the added component; it only creates
	/// the component and attaches it.
	/// </summary>
	public Component AddComponent(Type type) {
		var c = (Component)Activator.CreateInstance(type, true);
		c.go = this;
		components.Add(c);
		return c;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c));
	public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
	public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);

	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
		var found = new List<T>();
		collect(this, includeInactive, found);
		return found.ToArray();
	}
	static void collect<T>(GameObject g, bool includeInactive, List<T> found) where T : Component {
		if (!includeInactive && !g.activeInHierarchy) return;
		foreach (Component c in g.components) if (c is T t) found.Add(t);
		foreach (Transform child in g.transform.children) collect(child.go, includeInactive, found);
	}

	// by name, or by a "parent/child" path (a leading '/' anchors at a root); active objects only
	public static GameObject Find(string name) {
		string[] parts = name.TrimStart('/').Split('/');
		foreach (GameObject g in scene_objects) {
			if (!g.activeInHierarchy) continue;
			Transform t = g.transform;
			int i = parts.Length - 1;
			while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent_t; i--; }
			if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
		}
		return null;
	}
}

public class Component : Object {
	[NonSerialized] internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go.transform;
	public override string name { get => go.name; set => go.name = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public Renderer renderer => GetComponent<Renderer>();
	public Component GetComponent(Type type) => go.GetComponent(type);
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
}

/// <summary>
/// Unlike Unity's Behaviour, this stub has no enabled flag.
/// </summary>
public class Behaviour : Component {}

public class MonoBehaviour : Behaviour {
	// runs the routine to its first yield; Frame.advance resumes it
	public Coroutine StartCoroutine(IEnumerator routine) => Frame.start(this, routine);
}

public class Transform : Component, IEnumerable {
	internal Vector3 local_position;
	internal Quaternion local_rotation = Quaternion.identity;
	internal Vector3 local_scale = new Vector3(1, 1, 1);
	[NonSerialized] internal Transform parent_t;
	[NonSerialized] internal List<Transform> children = new List<Transform>();

	static Quaternion inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	// setting the parent keeps the world position, rotation and scale, as Unity does
	public Transform parent {
		get => parent_t;
		set {
			Vector3 p = position, s = lossy_scale;
			Quaternion r = rotation;
			parent_t?.children.Remove(this);
			parent_t = value;
			value?.children.Add(this);
			Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossy_scale;
			local_scale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			position = p;
			rotation = r;
		}
	}
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

	public Vector3 localScale { get => local_scale; set => local_scale = value; }
	Vector3 lossy_scale {
		get {
			Vector3 p = parent_t == null ? new Vector3(1, 1, 1) : parent_t.lossy_scale;
			return new Vector3(p.x * local_scale.x, p.y * local_scale.y, p.z * local_scale.z);
		}
	}
	public Vector3 position {
		get => parent_t == null ? local_position : parent_t.TransformPoint(local_position);
		set => local_position = parent_t == null ? value : parent_t.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => parent_t == null ? local_rotation : parent_t.rotation * local_rotation;
		set => local_rotation = parent_t == null ? value : inverse(parent_t.rotation) * value;
	}
	public Vector3 forward => rotation * Vector3.forward;

	public Vector3 TransformPoint(Vector3 p) {
		Vector3 v = local_position + local_rotation * new Vector3(p.x * local_scale.x, p.y * local_scale.y, p.z * local_scale.z);
		return parent_t == null ? v : parent_t.TransformPoint(v);
	}
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (parent_t != null) p = parent_t.InverseTransformPoint(p);
		Vector3 v = inverse(local_rotation) * (p - local_position);
		return new Vector3(v.x / local_scale.x, v.y / local_scale.y, v.z / local_scale.z);
	}
	// turns so that forward points at the target, with the world up
	public void LookAt(Vector3 target) {
		if ((target - position).magnitude > 1e-6f) rotation = Quaternion.LookRotation(target - position);
	}
	// about the object's own axes
	public void Rotate(float x, float y, float z) { local_rotation = local_rotation * Quaternion.Euler(new Vector3(x, y, z)); }
}

public class Collider : Component {}

public class TextMesh : Component {
	public string text = "";
}

public class Material : Object {
	public Vector2 mainTextureOffset;
}

public class Renderer : Component {
	public bool enabled = true;
	public Material sharedMaterial;
	[NonSerialized] bool own;
	// as Unity, the first read makes this renderer its own copy of the shared material
	public Material material {
		get {
			if (!own) sharedMaterial = sharedMaterial == null ? new Material() : (Material)Instantiate(sharedMaterial);
			own = true;
			return sharedMaterial;
		}
		set { sharedMaterial = value; own = true; }
	}
}

public class Mesh : Object {
	/// <summary>
	/// Unity's mesh arrays are properties that return copies. Here they are public fields, so
	/// writing into an element changes the mesh itself.
	/// </summary>
	public Vector3[] vertices = new Vector3[0];
	public Vector3[] normals = new Vector3[0];
	public int[] triangles = new int[0];
}

public class MeshFilter : Component {
	public Mesh sharedMesh;
}

}

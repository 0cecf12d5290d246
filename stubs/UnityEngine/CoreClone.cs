// Stand-in for Unity's Instantiate, which copies a GameObject tree through the engine's serializer; the engine is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

static class Cloner {
	static readonly Assembly stubs = typeof(Object).Assembly;
	const int depth_limit = 10; // Unity's serialization depth limit for nested plain classes
	const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// A GameObject (or a component's GameObject) is cloned with its children and components; references
	// into the cloned tree are remapped to the clone. Any other object is copied field by field.
	internal static Object instantiate(Object original) {
		var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		GameObject root = original as GameObject ?? (original as Component)?.gameObject;
		if (root == null) {
			var copy = (Object)create(original.GetType());
			copy_fields(original, copy, 0, map);
			copy.name = original.name + "(Clone)";
			return copy;
		}
		GameObject clone = tree(root, null, map);
		foreach (var pair in map) if (pair.Key is Component) copy_fields(pair.Key, pair.Value, 0, map);
		clone.name = root.name + "(Clone)";
		return map[original];
	}

	static GameObject tree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
		var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, active_self = src.active_self };
		map[src] = g;
		map[src.transform] = g.transform;
		foreach (Component c in src.components) if (!(c is Transform)) {
			var n = (Component)create(c.GetType());
			n.go = g;
			g.components.Add(n);
			map[c] = n;
		}
		if (parent != null) { g.transform.parent_t = parent; parent.children.Add(g.transform); }
		foreach (Transform child in src.transform.children) tree(child.go, g.transform, map);
		return g;
	}

	// through the constructor when there is one, so unserialized fields get their initial values, as in Unity
	static object create(Type t) => t.IsValueType || t.GetConstructor(all & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
		? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

	// Fields of the engine's own types are all copied; fields of project types only as Unity serializes them:
	// public, not [NonSerialized], readonly or of a type Unity cannot serialize.
	static void copy_fields(object from, object to, int depth, Dictionary<Object, Object> map) {
		for (Type t = from.GetType(); t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(all)) {
				if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
				if (t.Assembly != stubs && (f.IsInitOnly || !f.IsPublic || !serializable(f.FieldType))) continue;
				f.SetValue(to, copy(f.GetValue(from), depth, map));
			}
	}

	static object copy(object v, int depth, Dictionary<Object, Object> map) {
		if (v == null) return null;
		if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
		Type t = v.GetType();
		if (plain(t) || v is string) return v;
		if (v is Array a) {
			if (a.Rank > 1 || plain(t.GetElementType())) return a.Clone();
			Array n = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) n.SetValue(copy(a.GetValue(i), depth, map), i);
			return n;
		}
		if (v is IList list && t.IsGenericType) {
			var n = (IList)Activator.CreateInstance(t);
			foreach (object e in list) n.Add(copy(e, depth, map));
			return n;
		}
		if (t.Assembly != stubs && ++depth > depth_limit) return t.IsValueType ? create(t) : null;
		object c = create(t);
		copy_fields(v, c, depth, map);
		return c;
	}

	// values copied whole: primitives, enums and the engine's structs of such (Vector3, Color, ...)
	static bool plain(Type t) => t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == stubs && Array.TrueForAll(t.GetFields(all), f => plain(f.FieldType)));

	static bool is_list(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
	static bool serializable(Type t) {
		if (t.IsArray || is_list(t)) {
			Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !is_list(e) && serializable(e);
		}
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == stubs || typeof(Object).IsAssignableFrom(t)
			|| (!t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true);
	}
}

}

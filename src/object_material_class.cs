using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Materials given to placed objects. combine_count and combine_parent hold, per material, the
/// combine parent that objects with that material go under and how many children it has.
/// </summary>
[Serializable]
public class object_material_class
{
	public bool active;
	public List<Material> material = new List<Material>();
	public List<int> combine_count = new List<int>() {0};
	public List<GameObject> combine_parent = new List<GameObject>() {null};

	/// <summary>
	/// Gives the object's renderers a material picked at random from material[start..] and returns
	/// its index.
	/// </summary>
	public virtual int set_material(GameObject @object, int start)
	{
		int material_index = UnityEngine.Random.Range(start, material.Count);
		foreach (Renderer renderer in @object.GetComponentsInChildren<Renderer>()) renderer.material = material[material_index];
		while (combine_count.Count < material.Count) {
			combine_count.Add(0);
			combine_parent.Add(null);
		}
		return material_index;
	}
}

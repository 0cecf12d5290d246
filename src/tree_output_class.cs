using System;
using System.Collections.Generic;

[Serializable]
public class tree_output_class
{
	public List<tree_class> tree = new List<tree_class>();
	public value_class tree_value = new value_class();
	public float scale = 1;
	public int placed;
	public bool foldout;
	[NonSerialized]
	public tree_output_class placed_reference;

	/// <summary>
	/// Removes tree entry tree_number with its filters and its entry in tree_value.
	/// </summary>
	public virtual void erase_tree(int tree_number, terraincomposer_save script)
	{
		script.erase_filters(tree[tree_number].prefilter);
		tree.RemoveAt(tree_number);
		tree_value.erase_value(tree_number);
	}
}

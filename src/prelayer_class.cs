using System;
using System.Collections.Generic;

/// <summary>
/// A layer list with its area. Prelayer 0 is the main one; the others are opened by objects
/// (object_class.prelayer_index) and run in the area around each placed object.
/// </summary>
[Serializable]
public class prelayer_class
{
	public List<layer_class> layer = new List<layer_class>();
	public predescription_class predescription = new predescription_class();
	public area_class prearea = new area_class();
	public int index;
	// Nesting depth, set by search_level_prelayer.
	public int level;
	public string prelayer_text = string.Empty;
	public bool linked;
	public bool foldout;

	// Generation state: the point being sampled, the row, the resume column and the terrain.
	public float x;
	public float y;
	public float counter_y;
	public float break_x_value;
	public int count_terrain;
	public List<distance_class> objects_placed = new List<distance_class>();

	public prelayer_class(int level, int index)
	{
		this.level = level;
		this.index = index;
	}

	public virtual void set_prelayer_text()
	{
		prelayer_text = "Prelayer" + index + " (Level" + level + ") Layers(" + layer.Count + ")";
	}
}



/// <summary>
/// The layer groups of a prelayer. Each group lists positions in prelayer.layer; the groups
/// follow each other in that list, so a group's positions run on from the previous group's.
/// </summary>
[Serializable]
public class predescription_class
{
	// There is always at least one group.
	public List<description_class> description = new List<description_class> { new description_class() };
	// The group names, for a popup.
	public string[] description_enum = new string[] { "Layer Group" };

	/// <summary>
	/// A layer was inserted at layer_number: later positions move up by one and the new one goes
	/// into group description_number at layer_index.
	/// </summary>
	public virtual void add_layer_index(int layer_number, int layer_index, int description_number)
	{
		for (int d = 0; d < description.Count; d++) {
			for (int l = 0; l < description[d].layer_index.Count; l++) if (description[d].layer_index[l] >= layer_number) description[d].layer_index[l]++;
		}
		description[description_number].layer_index.Insert(layer_index, layer_number);
	}

	/// <summary>
	/// The layer at layer_number was removed: entry layer_index of group description_number goes
	/// and later positions move down by one.
	/// </summary>
	public virtual void erase_layer_index(int layer_number, int layer_index, int description_number)
	{
		description[description_number].layer_index.RemoveAt(layer_index);
		for (int d = 0; d < description.Count; d++) {
			for (int l = 0; l < description[d].layer_index.Count; l++) if (description[d].layer_index[l] > layer_number) description[d].layer_index[l]--;
		}
	}

	public virtual void erase_description(int description_number)
	{
		description.RemoveAt(description_number);
		set_description_enum();
	}

	public virtual void set_description_enum()
	{
		description_enum = new string[description.Count];
		for (int d = 0; d < description.Count; d++) description_enum[d] = description[d].text;
	}
}



[Serializable]
public class description_class
{
	public string text = "Layer Group";
	public List<int> layer_index = new List<int>();
	public bool edit;
	public bool layers_active = true;
	public bool foldout;
	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
}

using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour {
	/// <summary>
	/// Swaps two entries of the shared filter list; references are not changed. With mark set,
	/// each filter gets swap_layer's colour marking.
	/// </summary>
	public virtual void swap_filter2(int filter_number1, int filter_number2, bool mark) {
		filter_class swap = filter[filter_number1];
		filter[filter_number1] = filter[filter_number2];
		filter[filter_number2] = swap;
		if (mark) {
			if (!(filter[filter_number1].color_filter[0] >= 1.5f)) filter[filter_number1].color_filter += new Color(1, 1, 1, 1);
			if (!(filter[filter_number2].color_filter[0] >= 1.5f)) filter[filter_number2].color_filter += new Color(1, 1, 1, 1);
		}
	}

	public virtual void erase_subfilters(filter_class filter1) {
		// The count is read first and index 0 is erased each time, because the list shrinks.
		int subfilter_erase_count = filter1.presubfilter.subfilter_index.Count;
		for (int i = 0; i < subfilter_erase_count; i++) erase_subfilter(0, filter1.presubfilter);
	}

	/// <summary>
	/// Same as erase_filter: the last subfilter moves into the freed slot and its reference is
	/// repointed.
	/// </summary>
	public virtual void erase_subfilter(int subfilter_number, presubfilter_class presubfilter) {
		if (presubfilter.subfilter_index.Count > 0) {
			int subfilter_index = presubfilter.subfilter_index[subfilter_number];
			presubfilter.subfilter_index.RemoveAt(subfilter_number);
			erase_subfilter_unlinked(subfilter_index);
		}
	}

	/// <summary>
	/// Drops only the reference. The subfilter stays in the shared subfilter list.
	/// </summary>
	public virtual void erase_subfilter_reference(presubfilter_class presubfilter, int subfilter_index) {
		presubfilter.subfilter_index.RemoveAt(subfilter_index);
	}

	/// <summary>
	/// subfilter_number is an index into the shared subfilter list.
	/// </summary>
	public virtual void erase_subfilter_unlinked(int subfilter_number) {
		subfilter[subfilter_number] = subfilter[subfilter.Count-1];
		subfilter.RemoveAt(subfilter.Count-1);
		relink_subfilter_index(subfilter_number);
	}

	/// <summary>
	/// Removes object entry object_number and its entry in object_value. A prelayer that the
	/// object created goes with it, as in strip_layer.
	/// </summary>
	public virtual void erase_object(object_output_class object_output, int object_number) {
		if (object_output.@object[object_number].prelayer_created) erase_prelayer(object_output.@object[object_number].prelayer_index);
		object_output.@object.RemoveAt(object_number);
		object_output.object_value.erase_value(object_number);
	}
}

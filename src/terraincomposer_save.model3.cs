using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour {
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

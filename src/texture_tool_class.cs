using System;

/// <summary>
/// filter_texture reads image 0 of preimage and writes the pixels that precolor_range keeps into
/// image 1.
/// </summary>
[Serializable]
public class texture_tool_class
{
	public image_class preimage = new image_class();
	public precolor_range_class precolor_range = new precolor_range_class();
}

using System;
using UnityEngine;

/// <summary>
/// The generated area of a terrain or prelayer, and the step at which it is sampled.
/// </summary>
[Serializable]
public class area_class
{
	public bool active;
	public bool foldout;
	public Rect area;
	public Rect area_max;
	public Rect area_old;
	public Vector2 center;
	public Vector2 image_offset;
	public Vector3 rotation;
	public bool rotation_active;

	public resolution_mode_enum resolution_mode;
	public string resolution_mode_text = string.Empty;
	public float resolution;
	public Vector2 step = new Vector2(1, 1);
	public Vector2 step_old;
	public Vector2 conversion_step;
	public int tree_resolution = 128;
	public bool tree_resolution_active;
	public int object_resolution = 128;
	public bool object_resolution_active;

	public virtual void max()
	{
		area = area_max;
	}

	/// <summary>
	/// Sets area to area1 with position and size rounded to whole steps. Example: step 2 turns
	/// x 3.4 into 4 and width 9 into 10.
	/// </summary>
	public virtual void round_area_to_step(Rect area1)
	{
		area = new Rect(Mathf.Round(area1.x / step.x) * step.x, Mathf.Round(area1.y / step.y) * step.y, Mathf.Round(area1.width / step.x) * step.x, Mathf.Round(area1.height / step.y) * step.y);
	}

	public virtual void set_resolution_mode_text()
	{
		resolution_mode_text = resolution_mode.ToString();
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The value list of an output's entries (trees, objects, grass, splats, colour ranges), parallel
/// to the entry list. Each active entry gets a share of 0..1 in proportion to its value.
/// </summary>
[Serializable]
public class value_class
{
	public List<float> value = new List<float>();
	public List<bool> active = new List<bool>();
	// The middle of each entry's share: the input that selects that entry through curve.
	public List<float> select_value = new List<float>();
	// Maps 0..1 to entry/Count, so Mathf.FloorToInt(curve.Evaluate(x) * Count) is the entry whose share holds x.
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Rebuilds curve and select_value from value and active. Example: values 1 and 3 give shares
	/// 0..0.25 and 0.25..1, select values 0.125 and 0.625. An inactive entry or one of value 0 gets
	/// no share; with no share at all every entry gets an equal one.
	/// </summary>
	public virtual void calc_value()
	{
		int n = value.Count;
		float total = 0;
		for (int i = 0; i < n; i++) if (active[i]) total += value[i];
		select_value.Clear();
		curve = new AnimationCurve();
		float pos = 0;
		float slope = 0;
		int last = -1;
		// Straight segments from i/n to (i+1)/n over each share; i == n closes the curve at (1, 1).
		for (int i = 0; i <= n; i++) {
			float share = i == n ? 0 : total > 0 ? (active[i] ? value[i] / total : 0) : 1f / n;
			if (i < n) select_value.Add(pos + share / 2);
			if (share > 0 || i == n) {
				if (i == n) pos = 1;
				// Entries without a share are stepped over within a tiny width.
				if (last < i - 1) {
					float step = (i - last - 1f) / n / 1e-5f;
					curve.AddKey(new Keyframe(pos - 1e-5f, (last + 1f) / n, slope, step));
					slope = step;
				}
				float next = share > 0 ? 1f / n / share : 0;
				curve.AddKey(new Keyframe(pos, (float)i / n, slope, next));
				slope = next;
				last = i;
			}
			pos += share;
		}
	}

	/// <summary>
	/// Removes entry number from the parallel lists and shares 0..1 again among the rest.
	/// </summary>
	public virtual void erase_value(int number)
	{
		value.RemoveAt(number);
		active.RemoveAt(number);
		calc_value();
	}
}



[Serializable]
public class precolor_range_class
{
	public List<color_range_class> color_range = new List<color_range_class>();
	public value_class color_range_value = new value_class();
	public bool foldout;

	public virtual void erase_color_range(int number)
	{
		color_range.RemoveAt(number);
		color_range_value.erase_value(number);
	}
}



[Serializable]
public class color_range_class
{
	public Color color_start = Color.black;
	public Color color_end = Color.white;
	public bool one_color;
	public bool invert;
	// The value given in free select mode, and the output entry chosen in select mode.
	public float output = 1;
	public int select_output;
	public animation_curve_class precurve = new animation_curve_class();

	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
}

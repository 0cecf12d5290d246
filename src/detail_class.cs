using System;

/// <summary>
/// The detail layer of one grass prototype, filled during generation.
/// </summary>
[Serializable]
public class detail_class
{
	public int[,] detail;
}

using System;
using UnityEngine;

/// <summary>
/// Serialized by integer value, so keep the existing order.
/// </summary>
[Serializable]
public enum raw_mode_enum
{
	Windows,
	Mac
}





[Serializable]
public enum select_mode_enum
{
	free,
	select
}

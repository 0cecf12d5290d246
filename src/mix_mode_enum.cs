/*
 * Two mixing modes, Group and Single, with no behaviour here.
 */
using System;

[Serializable]
public enum mix_mode_enum
{
	Group,
	Single
}

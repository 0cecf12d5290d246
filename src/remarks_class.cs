/*
 * A serializable class with no members, so it stores no data.
 */
using System;

[Serializable]
public class remarks_class
{
}

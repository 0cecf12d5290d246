using UnityEngine;

/// <summary>
/// An entry of the terrain component's erosion_list; erosion_alive calls erosion() once for each
/// live entry. What one step does is not given by the project's files.
/// </summary>
public class c : MonoBehaviour
{
	public virtual void erosion()
	{
	}
}

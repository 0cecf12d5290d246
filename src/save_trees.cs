/*
 * A MonoBehaviour with no members, used only as a component type.
 */
using UnityEngine;

public class save_trees : MonoBehaviour
{
}

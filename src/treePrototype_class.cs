/*
 * A serializable pair: a tree prefab GameObject and its bendFactor.
 */
using System;
using UnityEngine;

[Serializable]
public class treePrototype_class
{
	public GameObject prefab;
	public float bendFactor;
}

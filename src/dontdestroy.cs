/*
 * Keeps its GameObject alive across scene loads by marking it in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class dontdestroy : MonoBehaviour
{

	public virtual void  Awake ()
{
	DontDestroyOnLoad(gameObject);
}

}

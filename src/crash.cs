/*
 * On start spawns the Load resource; entering a Finish-tagged trigger spawns Show and runs
 * GameManager.wine, and a Respawn one spawns Show and runs GameManager.lose.
 */
using System;
using UnityEngine;

[Serializable]
public class crash : MonoBehaviour
{

	public virtual void  Start ()
{
	Instantiate(Resources.Load("Load"), Vector3.zero, Quaternion.identity);
}

public virtual void  OnTriggerEnter ( Collider other  )
{
	if (other.tag == "Finish") {
		Instantiate(Resources.Load("Show"), Vector3.zero, Quaternion.identity);
		StartCoroutine(GameManager.wine());
	} else {
		if (other.tag == "Respawn") {
			Instantiate(Resources.Load("Show"), Vector3.zero, Quaternion.identity);
			StartCoroutine(GameManager.lose());
		}
	}
}
}

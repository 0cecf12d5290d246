/*
 * Each frame turns the object toward the GameObject named zbrush, keeping its own height so it
 * turns only about the vertical axis.
 */
using System;
using UnityEngine;

[Serializable]
public class lookatParking : MonoBehaviour
{
	GameObject parking;

	public virtual void  Start ()
{
}

public virtual void  Update ()
{
 parking = GameObject.Find("zbrush");
 if (parking != null) {
 Vector3 relativePos= new Vector3(parking.transform.position.x,transform.position.y,parking.transform.position.z);
	transform.LookAt(relativePos);
 }
}

}

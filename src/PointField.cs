/*
 * In the editor, renames each child end1, end2 and so on, drops it onto whatever a downward ray
 * from height 500 hits, then lifts it 1.9 units.
 */
using System;
using UnityEngine;

[Serializable]
public class PointField : MonoBehaviour
{
	public virtual void  OnDrawGizmos ()
{
	int i = 1;
	
	foreach (Transform t in transform) {
		t.name = "end" + i;
		i++;
		
		var rayPos = t.transform.position;
		rayPos.y =500;
		
		var hit = new RaycastHit();
		if (Physics.Raycast(rayPos, -Vector3.up, out hit)) {
			t.transform.position = hit.point;
			var newPos=t.transform.position;
		    newPos.y=newPos.y + 1.9f;
		    t.transform.position = newPos;
		}
		}
}

}

/*
 * Scrolls the main texture each frame by uvAnimationRate per second times type, so type 0 holds it
 * still.
 */
using System;
using UnityEngine;

[Serializable]
public class uvmov : MonoBehaviour
{
	public Vector2 uvAnimationRate = new Vector2(0.0f,1.0f);
	public Vector2 uvOffset = Vector2.zero;
	public int type = 0;

	public virtual void  LateUpdate ()
{
	uvOffset -= (uvAnimationRate * Time.deltaTime * type);
	if (renderer.enabled) {
		renderer.material.mainTextureOffset = uvOffset;
	}
}

}

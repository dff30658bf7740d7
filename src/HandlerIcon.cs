/*
 * Draws the Handler.tif gizmo icon at this object's position.
 */
using System;

[System.Serializable]
public class HandlerIcon : UnityEngine.MonoBehaviour
{
	public virtual void OnDrawGizmos (  )
	{
		UnityEngine.Gizmos.DrawIcon(this.transform.position, "Handler.tif");
	}
}

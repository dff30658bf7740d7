/*
 * Draws the platformIcon.tif gizmo at this target's position in the editor.
 */
using UnityEngine;

[System.Serializable]
public class PlatformTarget : MonoBehaviour
{
	public virtual void  OnDrawGizmos ()
	{
		Gizmos.DrawIcon (transform.position, "platformIcon.tif");
	}
}

/*
 * Draws the LaserCubeIcon.tif gizmo icon at this object's position in the editor.
 */
using UnityEngine;

[System.Serializable]
public class LaserCubeIcon : MonoBehaviour
{
	
	public virtual void  OnDrawGizmos ()
	{
		Gizmos.DrawIcon (transform.position, "LaserCubeIcon.tif");
	}
}

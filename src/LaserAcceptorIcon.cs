/*
 * Draws the LaserAcceptorIcon.tif gizmo icon at this object's position in the editor.
 */
using UnityEngine;

[System.Serializable]
public class LaserAcceptorIcon : MonoBehaviour
{
	
	public virtual void  OnDrawGizmos ()
	{
		Gizmos.DrawIcon (transform.position, "LaserAcceptorIcon.tif");
	}
}

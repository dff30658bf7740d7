/*
 * Draws an editor gizmo icon at this object's position in the Scene view.
 */
using System;

[Serializable]
public class SwitcherIcon : UnityEngine.MonoBehaviour
{
	public virtual void OnDrawGizmos()
	{
		UnityEngine.Gizmos.DrawIcon( transform.position, "SwitcherIcon.tif" );
	}

	public virtual void Main()
	{
	}
}

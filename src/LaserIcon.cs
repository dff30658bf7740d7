/*
 * Shows an editor gizmo icon at this object's position.
 */
using System;
using UnityEngine;

[Serializable]
public class LaserIcon : MonoBehaviour
{
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "LaserIcon.tif");
    }
}

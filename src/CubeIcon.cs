/*
 * Shows the CubeIcon.tif gizmo icon at this object's position in the editor.
 */
using System;
using UnityEngine;

[Serializable]
public class CubeIcon : MonoBehaviour {

	void  OnDrawGizmos (){
		Gizmos.DrawIcon(transform.position, "CubeIcon.tif" ) ;
	}
}

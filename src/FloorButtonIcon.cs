using System;
using UnityEngine;

[Serializable]
public class FloorButtonIcon : MonoBehaviour {

	void  OnDrawGizmos (){
		Gizmos.DrawIcon(transform.position, "FloorButtonIcon.tif" ) ;
	}
}

/*
 * Trigger zone that sets the parent TDoor's front-zone flag while a layer 10 collider stays
 * inside, and clears it on exit.
 */
using System;
using UnityEngine;

[Serializable]
public class TDoorZoneFront : MonoBehaviour {
	TDoor MainScript ;

	void Start () {
		MainScript = (TDoor)transform.parent.GetComponent(typeof(TDoor)) ;
	}


	void OnTriggerStay ( Collider other ){
		if ( other.gameObject.layer == 10 ) MainScript.UserInFrontZone = true ;
	}
	
	void OnTriggerExit ( Collider other ){
		if ( other.gameObject.layer == 10 ) MainScript.UserInFrontZone = false ;
	}

}

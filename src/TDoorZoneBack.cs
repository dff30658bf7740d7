/*
 * Trigger zone that sets the parent TDoor's back-zone flag while a layer 10 collider stays inside,
 * and clears it on exit.
 */
using System;
using UnityEngine;

[Serializable]
public class TDoorZoneBack : MonoBehaviour {
	TDoor MainScript ;

	void Start () {
		MainScript = (TDoor)transform.parent.GetComponent(typeof(TDoor)) ;
	}


	void OnTriggerStay ( Collider other ){
		if ( other.gameObject.layer == 10 ) MainScript.UserInBackZone = true ;
	}

	void OnTriggerExit ( Collider other ){
		if ( other.gameObject.layer == 10 ) MainScript.UserInBackZone = false ;
	}

}

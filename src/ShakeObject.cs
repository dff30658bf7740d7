/*
 * Gives a nearly still rigidbody a small push of one fifth of the received vector.
 */
using System;
using UnityEngine;

[Serializable]
public class ShakeObject : MonoBehaviour {
	

	void Shake (Vector3 vec){
		if ( rigidbody.velocity.magnitude >= 0.2f ) return ;
		rigidbody.velocity = vec*0.2f ;
	}

}

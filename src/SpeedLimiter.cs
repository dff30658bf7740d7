/*
 * Each frame, caps a non-kinematic rigidbody's speed at SpeedLimit while keeping its direction.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedLimiter : MonoBehaviour {
	public int SpeedLimit = 25;

	void Update (){
		if ( rigidbody.velocity.magnitude > SpeedLimit && !rigidbody.isKinematic)
		rigidbody.velocity = rigidbody.velocity.normalized*SpeedLimit ;
	}

}

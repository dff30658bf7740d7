/*
 * Lets a beam switch this rigidbody between normal gravity and floating. Update keeps useGravity
 * opposite to the flag. While floating, it steers velocity along the beam axis and toward it.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectAntiGravity : MonoBehaviour {
	public float AntiGravityForce = 1.3f ;
	bool AntiGravity	= false ;
	bool OldAntiGravity ;
	GameObject AntiGravityGO ;
	Vector3 GravityNormal ;
	Vector3 GravityCenter ;

	void Update () {
		
		if (transform.CompareTag("Deleted") ) return;
        
		if ( OldAntiGravity != AntiGravity || AntiGravity == rigidbody.useGravity ) {
			if (rigidbody) rigidbody.useGravity = !AntiGravity ;
			OldAntiGravity = AntiGravity ;
		}


		if (AntiGravity && rigidbody && !rigidbody.isKinematic ){
			Vector3 PLP = GravityCenter - transform.position ;
			// The two cross products leave the part of PLP perpendicular to the axis, so PPF
			// points from the object to the axis. The dot product below is its squared length,
			// which exceeds 0.01 once the object is more than 0.1 away.
			Vector3 PPN = Vector3.Cross(GravityNormal,PLP);
			Vector3 PPF = Vector3.Cross(PPN,GravityNormal);

			Vector3 Force = GravityNormal*AntiGravityForce ;
			//if outside of stream, this is making him floow the flow until he's inside
			if (Vector3.Dot(PPF,PLP) > 0.010f ) Force += PPF.normalized*AntiGravityForce*1.3f ;
			rigidbody.velocity = Vector3.Lerp(rigidbody.velocity,Force,Time.deltaTime*15); 
			rigidbody.angularVelocity = Vector3.Lerp(rigidbody.angularVelocity,Vector3.zero,Time.deltaTime*4) ;
		}
	}

	void SetAntiGravity ( bool Active ) {
		AntiGravity = Active ;
	}

	void SetAntiGravityParams ( GameObject AGGO ) {
		// Ignored while floating, so the first beam's axis stays until anti-gravity is switched
		// off.
		if (AntiGravity) return ;
		AntiGravityGO = AGGO ;
		GravityNormal = AGGO.transform.up ;
		GravityCenter = AGGO.transform.position ;
	}



}

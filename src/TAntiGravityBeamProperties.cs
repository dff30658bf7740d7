/*
 * Turns this trigger beam into a floating stream for objects on layers 10 and 11. On entry, or
 * while inside, it marks the object's root with an AntiGravityIT pointing at this beam, sends it
 * the parent's axis and switches its anti-gravity on. On exit, or when the beam is destroyed, it
 * switches anti-gravity off and removes the marker. AffectedObjects, keyed by instance ID, tracks
 * the roots this beam has claimed.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TAntiGravityBeamProperties : MonoBehaviour {
	GameObject BaseObject;
	GameObject MainObject;
	bool UpAndDown;
	bool Initialized;
	Hashtable AffectedObjects;

	void Start () {
		AffectedObjects = new Hashtable() ;
		BaseObject = transform.parent.gameObject ;
	}

	void Update () {
		
		// On the first frame, the beam is nudged down 0.1 along its up axis onto layer 22; on the
		// next frame, it moves back up onto layer 12.
		if (UpAndDown) {
			UpAndDown = false ;
			transform.position += transform.up * 0.1f ;
			gameObject.layer = 12   ;
		}

		if (!Initialized) {
			Initialized = true ;
			UpAndDown = true ;
			transform.position -= transform.up * 0.1f ;
			gameObject.layer = 22 ;
		}
	}

	void OnTriggerEnter ( Collider other ){
		if ( other.gameObject.layer == 10 || other.gameObject.layer == 11 ) {
			//normal interaction				
			MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag) ;
			AntiGravityIT AIT = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT)) ;
			
			if (!AIT || !AIT.AntigravityBeam) {
				AIT = (AntiGravityIT)MainObject.AddComponent(typeof(AntiGravityIT)) ;
				AIT.AntigravityBeam = gameObject ;				
				// Params are sent before enabling because SetAntiGravityParams is ignored once
				// anti-gravity is on.
				MainObject.SendMessage("SetAntiGravityParams",BaseObject,SendMessageOptions.DontRequireReceiver) ;
				MainObject.SendMessage("SetAntiGravity",true,SendMessageOptions.DontRequireReceiver) ;
				if (!AffectedObjects.ContainsKey(MainObject.GetInstanceID())) AffectedObjects.Add(MainObject.GetInstanceID(),MainObject) ;
			}
		}
	}


	/// <summary>
	/// Repeats the entry logic each physics step, so an object already inside is claimed again once
	/// another beam's exit has removed its marker.
	/// </summary>
	void OnTriggerStay ( Collider other ) {
		if ( other.gameObject.layer == 10 || other.gameObject.layer == 11 ) { 
			//normal interaction			
			MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag) ;
			AntiGravityIT AIT = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT)) ;
			
			if (!AIT || !AIT.AntigravityBeam) {
				AIT = (AntiGravityIT)MainObject.AddComponent(typeof(AntiGravityIT)) ;
				AIT.AntigravityBeam = gameObject ;
				MainObject.SendMessage("SetAntiGravityParams",BaseObject,SendMessageOptions.DontRequireReceiver) ;				
				MainObject.SendMessage("SetAntiGravity",true,SendMessageOptions.DontRequireReceiver) ;
				if (!AffectedObjects.ContainsKey(MainObject.GetInstanceID())) AffectedObjects.Add(MainObject.GetInstanceID(),MainObject) ;
			}
		}
	}
	
	void OnTriggerExit ( Collider other ) {
		if ( other.gameObject.layer == 10 || other.gameObject.layer == 11 ) {
			//normal interaction			
			MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag) ;
			AntiGravityIT AIT = (AntiGravityIT)MainObject.GetComponent(typeof(AntiGravityIT)) ;
			// Only the beam that owns the marker releases the object, so leaving this beam while
			// another one holds the object changes nothing.
			if ( AIT && AIT.AntigravityBeam == gameObject ) {				
				MainObject.SendMessage("SetAntiGravity",false,SendMessageOptions.DontRequireReceiver) ;
				Destroy(AIT) ;
				AffectedObjects.Remove(MainObject.GetInstanceID()) ;				
			}
		}
	}
	
	void OnDestroy () {
		foreach ( DictionaryEntry dicEntry  in AffectedObjects ) {
			GameObject GO = dicEntry.Value as GameObject ;
			if (!GO) continue ;						
			GO.SendMessage("SetAntiGravity",false,SendMessageOptions.DontRequireReceiver) ;					
			AntiGravityIT AIT = (AntiGravityIT)GO.GetComponent(typeof(AntiGravityIT)) ;			
			DestroyImmediate(AIT) ;
			
		}
		AffectedObjects.Clear() ;
	}


}

/*
 * Lifts the parent 0.01 units for every enter or stay callback from a layer 22 collider. At 50
 * physics steps a second, that is about 0.5 units per second.
 */
using UnityEngine;

[System.Serializable]
public class ObjectKeeper : MonoBehaviour {

	 public void OnTriggerEnter (Collider other) {
		 if(other.gameObject.layer == 22)	
		transform.parent.position += Vector3.up * 0.01f;
	 }
	 public void OnTriggerStay (Collider other) {
		 if(other.gameObject.layer == 22)	
		transform.parent.position += Vector3.up * 0.01f;
		
	 }
}

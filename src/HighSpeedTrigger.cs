/*
 * Handles a collider leaving the portal's high-speed trigger. It drops the collider from the
 * PortalsStuff inside zone, then looks for another collider on the same root object that carries
 * an InsideIT marker not yet flagged Deleted. If no such marker is found, a layer 11 object counts
 * as having left, and its non-clone ModifiedObjectScript is destroyed when it belongs to this
 * portal. A ModifiedFpsScript bound to this portal is destroyed on any exit, whether or not the
 * object is still inside.
 */
using UnityEngine;

[System.Serializable]
public class HighSpeedTrigger : MonoBehaviour {

	private PortalsStuff PS;
	private ModifiedObjectScript ModifiedObjectScript_Script;
	private ModifiedFpsScript ModifiedFpsScript_Script;
	private GameObject MainObject;
	
	public void Start () {
		// The parent object is expected to hold PortalsStuff; the null check in OnTriggerExit
		// covers the case where it does not.
		PS = (PortalsStuff)transform.parent.gameObject.GetComponent("PortalsStuff");
	}

	 public void OnTriggerExit (Collider other) {
		if(other.gameObject.layer == 2) return;
		bool StillInside = true;
		if(PS)
			PS.AddToZone(other, Zone.Inside, Status.Remove);
			
		MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
		Component[] Colliders = MainObject.GetComponentsInChildren(typeof(Collider));
		InsideIT insideScr;
		// The collider that just left is skipped. A live marker on any other collider means the
		// object still overlaps the portal. InsideIT sets Deleted on its first Update, so only
		// markers added this frame count.
		for(int i = 0; i < Colliders.Length; i++){
			if(Colliders[i] == other) continue;
			insideScr = (InsideIT)Colliders[i].gameObject.GetComponent("InsideIT");
			if(insideScr && !insideScr.Deleted){
				StillInside = false;
				break;
			}
		}
		if(other.gameObject.layer == 11){
			if(StillInside){
				ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent("ModifiedObjectScript");
				if(ModifiedObjectScript_Script && !ModifiedObjectScript_Script.Clone)
				if(ModifiedObjectScript_Script.Portal == transform.parent)
					Destroy(ModifiedObjectScript_Script);
			}
		}
		ModifiedFpsScript_Script = (ModifiedFpsScript)MainObject.GetComponent("ModifiedFpsScript");
		if(ModifiedFpsScript_Script && ModifiedFpsScript_Script.Portal == transform.parent)
			Destroy(ModifiedFpsScript_Script);
	 }

}

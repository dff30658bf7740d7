/*
 * Tracks colliders in the portal's inside zone. Nothing happens until Init has run, because Init
 * fetches PS from the parent and sets Initialized. On enter and stay, a layer 9 or 11 object whose
 * ModifiedObjectScript points at this portal as its otherPortal gets an IgnoreIT marker and is
 * removed from the zone. Any other collider is marked Modified. An exit removes the collider from
 * the zone and makes the trigger dip 0.01 for one frame, the same way IgnoreTriger does. Ignored
 * walls and layer 2 are skipped, as in IgnoreTriger.
 */
using UnityEngine;

public class InsideTrigger : MonoBehaviour {

	private PortalsStuff PS;
	private PortalColisionController PCScript;
	private bool Down = true;
	private bool Push;
	private ModifiedObjectScript ModifiedObjectScript_Script;
	private IgnoreIT IgnoreIT_Script;
	private GameObject MainObject;
	private bool Initialized;
	
	public void Start () {
		GameObject PC = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)PC.GetComponent("PortalColisionController");
	}

	/// <summary>
	/// Must be called once the trigger sits under the portal object. Before that call, every
	/// callback returns immediately.
	/// </summary>
	public void Init () {
		PS = (PortalsStuff)transform.parent.gameObject.GetComponent("PortalsStuff");
		Initialized = true;
	}

	 public void OnTriggerEnter (Collider other) {
		 if(!Initialized) return;
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		if(other.gameObject.layer == 9 || other.gameObject.layer == 11){
			// Resolves the root object by tag, because the script components sit on the root
			// rather than on the collider's own object.
			MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
			ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent("ModifiedObjectScript");
			if(ModifiedObjectScript_Script && ModifiedObjectScript_Script.otherPortal == transform.parent){
				IgnoreIT_Script = (IgnoreIT)MainObject.GetComponent("IgnoreIT");
				// IgnoreIT is added only once, so the first portal to add it keeps its Portal
				// value even on later matches.
				if(!IgnoreIT_Script){
					IgnoreIT_Script = (IgnoreIT)MainObject.AddComponent("IgnoreIT");
					IgnoreIT_Script.Portal = transform.parent;
				}
				PS.AddToZone(other, Zone.Inside, Status.Remove);
				return;
			}
		}
		PS.AddToZone(other, Zone.Inside, Status.Modified);
	 }

	 public void OnTriggerExit (Collider other) {
		if(!Initialized) return;
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		Push = true;
		PS.AddToZone(other, Zone.Inside, Status.Remove);
	 }

	 /// <summary>
	 /// Repeats the enter logic each physics step, so an object whose ModifiedObjectScript changes
	 /// while it overlaps is reclassified.
	 /// </summary>
	 public void OnTriggerStay (Collider other) {
		if(!Initialized) return;
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		if(other.gameObject.layer == 9 || other.gameObject.layer == 11){
			MainObject = Parent.GetParent(other.gameObject,other.gameObject.tag);
			ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent("ModifiedObjectScript");
			if(ModifiedObjectScript_Script && ModifiedObjectScript_Script.otherPortal == transform.parent){
				IgnoreIT_Script = (IgnoreIT)MainObject.GetComponent("IgnoreIT");
				if(!IgnoreIT_Script){
					IgnoreIT_Script = (IgnoreIT)MainObject.AddComponent("IgnoreIT");
					IgnoreIT_Script.Portal = transform.parent;
				}
				PS.AddToZone(other, Zone.Inside, Status.Remove);
				return;
			}
		}
		PS.AddToZone(other, Zone.Inside, Status.Modified);
	 }

	 public void Update () {
		if(!Initialized) return;
		if(!Down){
			var value = transform.localPosition.y + 0.01f;
			Vector3 position = transform.localPosition;
			position.y = value;
			transform.localPosition = position;
			Down = true;
		}
		if(Push && Down){
			var value = transform.localPosition.y - 0.01f;
			Vector3 position = transform.localPosition;
			position.y = value;
			transform.localPosition = position;
			Down = false;
			Push = false;
		}
	 }
}

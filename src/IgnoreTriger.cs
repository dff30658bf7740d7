/*
 * Keeps the portal's ignore zone in step with the colliders touching this trigger. Enter and Stay
 * mark a collider as Modified and cancel any pending removal. Exit queues the collider with a
 * timestamp, and FixedUpdate removes it from the zone only once that wait has run out. Re-entering
 * within the wait keeps the collider in the zone. Colliders listed in the controller's ignored
 * walls for this portal, and layer 2 colliders, are skipped. Start must run first, because every
 * callback uses PS and PCScript.
 */
using UnityEngine;
using System.Collections;

public class IgnoreTriger : MonoBehaviour {

	private PortalsStuff PS;
	private PortalColisionController PCScript;
	private bool Down = true;
	private bool Push;
	/// <summary>
	/// Maps a game object's instance id to an ObjectWithTime, holding exits that are waiting to be
	/// removed.
	/// </summary>
	private Hashtable DeleteObjects;
	private float DeleteTimeWait = 0.1f;
	
	public void Start () {
		PS = (PortalsStuff)transform.parent.gameObject.GetComponent("PortalsStuff");
		DeleteObjects = new Hashtable();
		GameObject PC = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)PC.GetComponent("PortalColisionController");
	}

	 public void Update () {
		// After an exit, the trigger sits 0.01 lower for exactly one frame. The frame Push is
		// seen, it moves down and Down becomes false. On the next Update it moves back up.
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

	public void FixedUpdate () {
		if(DeleteObjects.Count > 0){
			int[] array = new int[DeleteObjects.Count];
			int i = 0;
			foreach (DictionaryEntry de in DeleteObjects) {
				 ObjectWithTime time_delete = (ObjectWithTime)de.Value;					
				 // The wait scales with timeScale. At a timeScale of 1, an exit is processed once
				 // more than 0.1 s has passed; at 0.5, the threshold is 0.05 s of Time.time.
				 if(Time.time-time_delete.time > Time.timeScale * DeleteTimeWait){
					if(time_delete.obj) PS.AddToZone(time_delete.obj.collider, Zone.Ignore, Status.Remove);
					// Keys are gathered and removed after the loop, because a Hashtable cannot
					// change while it is being enumerated. Slots not filled stay 0 and are
					// skipped.
					array[i] = (int)de.Key;
					i++;					
				 }
			}
			for(i = 0; i < array.Length; i++) if(array[i] != 0) DeleteObjects.Remove(array[i]);
		}
	}

	 public void OnTriggerEnter (Collider other) {	
		// The parent's tag selects which controller table to check. Those tables are keyed by
		// collider instance id, while DeleteObjects uses the game object's instance id.
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		DeleteObjects.Remove(other.gameObject.GetInstanceID());
		PS.AddToZone(other, Zone.Ignore, Status.Modified);
	 }

	 public void OnTriggerExit (Collider other) {
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		Push = true;
		int id = other.gameObject.GetInstanceID();
		if(!DeleteObjects.Contains(id))
			DeleteObjects.Add(id, new ObjectWithTime(other.transform, Time.time));
	 }

	 public void OnTriggerStay (Collider other) {	
		if((transform.parent.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(other.GetInstanceID())) ||
			(transform.parent.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(other.GetInstanceID()))) return;
		if(other.gameObject.layer == 2) return;
		PS.AddToZone(other, Zone.Ignore, Status.Modified);
		DeleteObjects.Remove(other.gameObject.GetInstanceID());
	 }

	public void OnDestroy () {
		if(DeleteObjects != null)DeleteObjects.Clear();
	}
}

/// <summary>
/// Pairs an exiting object with the Time.time at which it left.
/// </summary>
public class ObjectWithTime{
	
	public Transform obj;
	public float time;
	public ObjectWithTime (Transform @object, float time_) {
		obj = @object;
		time = time_;
	}
}

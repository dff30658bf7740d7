/*
 * Marker whose Deleted flag becomes true from its first Update on.
 */
using UnityEngine;

public class InsideIT : MonoBehaviour {

	public bool Deleted;
	public GameObject Portal;
	 public void Update () {
		Deleted = true;
	 }
}

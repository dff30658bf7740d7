/*
 * Finds the face of this object that the Handler points at, in edit mode as well as play mode.
 * When the Handler has moved since the last check, a ray cast along Handler.up gives that face's
 * normal. When centering is on, a second cast from the Handler against that normal gives the point
 * where it meets the face. A far-off sentinel vector marks results not yet found, and debug rays
 * show whichever results exist.
 */
using System;

using UnityEngine;

[ExecuteInEditMode()]
[Serializable()]
public class PortalOnSide : MonoBehaviour {
	private Vector3 DefaultNonDefinedVector;
	public Transform Handler;
	public Vector3 CenterPoint;
	public Vector3 SideNormal;
	public bool isCentered;
	private bool Calculated = false;
	private Vector3 oldHandlerPosition;
	private bool oldIsCentered;
	public PortalOnSide() {
		DefaultNonDefinedVector = new Vector3(-1000, -1000, -1000);
		CenterPoint = DefaultNonDefinedVector;
		SideNormal = DefaultNonDefinedVector;
	}
	public virtual void Start() {
		if (Handler) {
			// Negating the position makes the first Update see a move and compute the normal,
			// unless the Handler sits exactly at the origin.
			oldHandlerPosition = -Handler.position;
			oldIsCentered = !isCentered;
		}
	}
	public virtual void Update() {
		if (!Handler)
			return;
		if (oldHandlerPosition != Handler.position) {
			Calculated = false;
			SideNormal = DefaultNonDefinedVector;
			CenterPoint = DefaultNonDefinedVector;
			oldHandlerPosition = Handler.position;
			oldIsCentered = false;
			// Calculating Side Normal
			RaycastHit[] hits = null;
			hits = Physics.RaycastAll(Handler.position, Handler.up);
			foreach (RaycastHit hit in hits) {
				Transform h = hit.transform;
				if (h == transform) {
					Calculated = true;
					SideNormal = hit.normal;
					break;
				}
			}
		}

		// The center is computed again only when isCentered differs from the value last seen. A
		// move sets oldIsCentered to false, so the center is recomputed after each move while
		// centering stays on.
		if (isCentered && Calculated && (oldIsCentered != isCentered)) {
			oldIsCentered = isCentered;
			// Calculating Center Point
			RaycastHit[] hits = null;
			hits = Physics.RaycastAll(Handler.position, -SideNormal);
			foreach (RaycastHit hit in hits) {
				Transform h = hit.transform;
				if (h == transform) {
					CenterPoint = hit.point;
					break;
				}
			}
		}

		// Drawings
		if (SideNormal != DefaultNonDefinedVector)
			Debug.DrawRay(Handler.position, Handler.up, Color.red);
		if (isCentered && CenterPoint != DefaultNonDefinedVector)
			Debug.DrawRay(Handler.position, CenterPoint - Handler.position, Color.green);
		// End Drawings
	}
	public virtual void Main() {
	}
}

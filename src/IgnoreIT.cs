/*
 * Marker recording which portal's trigger attached it to an object.
 */
using UnityEngine;

public class IgnoreIT : MonoBehaviour {

	public Transform Portal;
}

/*
 * Makes colliders on the chosen layers ride a platform by parenting them to this trigger's parent
 * while inside, and moves them to the scene root on exit. A layer-11 collider tagged Collider
 * moves its Turret-tagged ancestor instead of itself.
 */
using UnityEngine;

[System.Serializable]
public class PlatformTrigger : MonoBehaviour
{
    public LayerMask Layers = -1;
    private Transform MainObject;
	private int objLayerMask;

	/// <summary>
	/// Returns the first ancestor whose tag matches name, or null once the root is passed. The
	/// object itself is never checked.
	/// </summary>
	public virtual Transform GetParent (GameObject obj, string name)
	{
		if (!obj.transform.parent)
			return null;
		else
		if (obj.transform.parent.tag == name)
			return obj.transform.parent;
		else
			return GetParent (obj.transform.parent.gameObject, name);
	}

	public virtual void OnTriggerStay (Collider other)
	{
		// Masking with 31 keeps the shift within 0..31.
		objLayerMask = 1 << (other.gameObject.layer & 31);
		if ((objLayerMask & Layers.value) == 0)
				return;
		
		if (other.gameObject.layer == 11 && other.tag == "Collider")
			MainObject = GetParent (other.gameObject, "Turret");
		else 
			MainObject = other.gameObject.transform;
		
		// The parent is reassigned only when it differs, so the per-frame stay callback does not
		// reparent again. A failed Turret lookup leaves MainObject null and does nothing.
		if (MainObject && MainObject.parent != transform.parent)
		{
			MainObject.parent = transform.parent;
		}
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		objLayerMask = 1 << (other.gameObject.layer & 31);
		if ((objLayerMask & Layers.value) == 0)
				return;
		
		if (other.gameObject.layer == 11 && other.tag == "Collider")
			MainObject = GetParent (other.gameObject, "Turret");
		else 
			MainObject = other.gameObject.transform;
		
		if (MainObject && MainObject.parent != transform.parent)
			MainObject.parent = transform.parent;
	}
	
	public virtual void OnTriggerExit (Collider other)
	{		
		objLayerMask = 1 << (other.gameObject.layer & 31);
		if ((objLayerMask & Layers.value) == 0)
				return;
		
		if (other.gameObject.layer == 11  && other.tag == "Collider")
			MainObject = GetParent (other.gameObject, "Turret");
		else 
			MainObject = other.gameObject.transform;
		
		if (MainObject)
			MainObject.parent = null;
	}
}

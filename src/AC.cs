/*
 * Holds serializable records for objects tracked in trigger zones and for portal setup, plus
 * static hierarchy and component helpers. iObject and iZone key each collider by its GameObject's
 * instance ID along with a Status; iObject also stores a Zone. Parent resolves a partial collider
 * to the ComplexObject it belongs to, and adds or removes the InsideIT component by name.
 */
using UnityEngine;

#region INSIDE
[System.Serializable]
public class iObject { // The object inside the trigger zone
	public int id;
	public Collider @object;
	public Zone zone;	
	public Status status;	
	public Zone from; // transfer from zone to zone (Inside-> Outside)
	
	public iObject(Collider object_, Status status_, Zone zone_){
		// A null collider gives id -1 and no object reference. Otherwise id is the GameObject's
		// instance ID, so colliders on one GameObject share an id.
		if (object_){
			id = object_.gameObject.GetInstanceID();
			@object = object_;	
		}
		else
		{
			id = -1;	
			@object = null;
		}
		
		zone = zone_;
		status = status_;
		from = Zone.None;
	}
}

[System.Serializable]
public class PortalRegistration
{
	public Transform PortalPrefab;
	public Transform HitWave;
	public Transform Parent;
	public Vector3 Position;
	public Quaternion Rotation;
	public bool Prepared;
	
	public virtual void Clear ()
	{
		PortalPrefab = null;
		Parent = null;
		HitWave = null;
		Position = Vector3.zero;
		Rotation = Quaternion.identity;
		Prepared = false;
	}
}

[System.Serializable]
public class iZone { // objects of other zone (for exclude from random generator)
	public int id;
	public Collider @object;
	public Status status;
	
	public iZone(Collider object_, Status status_){
		id = object_.gameObject.GetInstanceID();
		@object = object_;
		status = status_;
	}
}
#endregion

#region COMMON
[System.Serializable]
public class Parent{
	/// <summary>
	/// For the PartialCollider tag, climbs the transform hierarchy recursively until it finds an
	/// ancestor tagged ComplexObject, and returns null if it reaches the root first. The tag is
	/// passed unchanged at each level. Any other tag returns the collider's own GameObject.
	/// </summary>
	public static GameObject GetParent ( GameObject collider, string tag )
	{
		GameObject Objt = null;
		var obj = collider.transform;		
		
		if (tag == "PartialCollider")
		{
			if (obj.transform.parent)
				Objt = (obj.transform.parent.tag == "ComplexObject") ?
						obj.transform.parent.gameObject : GetParent (obj.transform.parent.gameObject, tag);
			else
			{   
				// something wrong happend, check complex object, because this object can be broken
				System.Console.WriteLine ("Return null. Check complex object, because it is broken");
				Objt = null;
			}
		}
		else
			Objt = collider.gameObject;
		
		return Objt;
	}
	
	public static InsideIT AddInsideITScriptForPartialCollider (GameObject obj)
	{
		if (obj.tag != "PartialCollider")
			return null;
		
		return AddScriptIfNeeded (obj, "InsideIT") as InsideIT;
	}
	
	public static void DestroyInsideITScriptForPartialCollider (GameObject obj)
	{
		DestroyScript (obj, "InsideIT");
	}
	
	public static void DestroyScript (GameObject obj, string ScriptName)
	{
		var TempScript = obj.GetComponent(ScriptName);
		
		if (TempScript)
			Object.Destroy (TempScript);
	}
	
	/// <summary>
	/// Looks the component up by type name and adds it only when none is present, so repeated calls
	/// never stack duplicates.
	/// </summary>
	public static Component AddScriptIfNeeded (GameObject obj, string ScriptName)
	{
		var TempScript = obj.GetComponent(ScriptName);
		
		if (!TempScript)
			TempScript = obj.AddComponent(ScriptName);
		
		return TempScript;
	}
}
#endregion

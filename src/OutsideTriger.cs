/*
 * Tracks which colliders are on the outer side of a portal and reports them to the PortalsStuff on
 * the portal (this trigger's parent) through AddToZone, in the Outside zone and, while they stay,
 * the Block zone. Each trigger callback first skips walls listed in the controller's ignore table
 * for this portal, and layer 2 colliders. Layer 9 and 11 objects that this portal already handles
 * are removed from both zones instead. OnTriggerExit raises Push, which Update turns into a
 * one-frame dip of the trigger along local z.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class OutsideTriger : UnityEngine.MonoBehaviour
{
	private PortalsStuff PS;
	private PortalColisionController PCScript;
	private UnityEngine.Transform BlockPanels;
	private bool Down = true;
	private bool Push;
	private IgnoreIT IgnoreIT_Script;
	private ModifiedObjectScript ModifiedObjectScript_Script;
	private float WorkTime;
	private UnityEngine.GameObject MainObject;

	/// <summary>
	/// Walks up from obj's parent and returns the first ancestor whose tag equals name. obj itself
	/// is never tested, and null is returned once a root is reached without a match.
	/// </summary>
	public virtual UnityEngine.Transform GetParent( UnityEngine.GameObject obj, System.String name )
	{
		if ( !obj.transform.parent )
		{
			return (UnityEngine.Transform)null;
		}
		if ( obj.transform.parent.tag == name )
		{
			return obj.transform.parent;
		}
		return GetParent( obj.transform.parent.gameObject, name );
	}

	public virtual void Start()
	{
		// PS and BlockPanels come from the parent, so this trigger must be a child of a portal
		// object that has PortalsStuff and a BlockPanels child.
		PS = (PortalsStuff)transform.parent.gameObject.GetComponent( "PortalsStuff" );
		BlockPanels = transform.parent.Find( "BlockPanels" );
		UnityEngine.GameObject portalControler = UnityEngine.GameObject.FindWithTag( "PortalController" );
		PCScript = (PortalColisionController)portalControler.GetComponent( "PortalColisionController" );
		WorkTime = 0;
	}

	public virtual void OnTriggerEnter( UnityEngine.Collider other )
	{
		// The parent's tag picks the table: Portal1 checks IgnoredWalls_P1 and Portal2 checks
		// IgnoredWalls_P2, keyed by the collider's instance ID.
		if ( ( transform.parent.CompareTag( "Portal1" ) && PCScript.IgnoredWalls_P1.ContainsKey( other.GetInstanceID() ) ) || ( transform.parent.CompareTag( "Portal2" ) && PCScript.IgnoredWalls_P2.ContainsKey( other.GetInstanceID() ) ) )
		{
			return;
		}
		if ( other.gameObject.layer == 2 )
		{
			return;
		}
		if ( other.gameObject.layer == 9 || other.gameObject.layer == 11 )
		{
			// If an IgnoreIT on the collider points at this portal, or else a ModifiedObjectScript
			// on the tagged ancestor has this portal as otherPortal, the object is cleared from
			// both zones. An IgnoreIT pointing at another portal falls through to the Outside
			// mark.
			IgnoreIT_Script = (IgnoreIT)other.gameObject.GetComponent( "IgnoreIT" );
			if ( IgnoreIT_Script )
			{
				if ( IgnoreIT_Script.Portal == transform.parent )
				{
					PS.AddToZone( other, Zone.Outside, Status.Remove );
					PS.AddToZone( other, Zone.Block, Status.Remove );
					return;
				}
			}
			else
			{
				MainObject = Parent.GetParent( other.gameObject, other.gameObject.tag );
				ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent( "ModifiedObjectScript" );
				if ( ModifiedObjectScript_Script && ModifiedObjectScript_Script.otherPortal && ModifiedObjectScript_Script.otherPortal == transform.parent )
				{
					PS.AddToZone( other, Zone.Outside, Status.Remove );
					PS.AddToZone( other, Zone.Block, Status.Remove );
					return;
				}
			}
		}
		if ( other.gameObject.layer == 10 )
		{
			if ( WorkTime < 0.2f )
			{
				// Only during the first 0.2 s after Start. The step runs along the portal's up
				// axis with y forced to 0.01, so up = (0,0,1) gives a step of (0, 0.01, 0.02).
				UnityEngine.Vector3 itemPush = transform.parent.up.normalized * 0.02f;
				itemPush.y = 0.01f;
				other.transform.position = other.transform.position + itemPush;
			}
		}
		PS.AddToZone( other, Zone.Outside, Status.Modified );
	}

	public virtual void OnTriggerExit( UnityEngine.Collider other )
	{
		if ( ( transform.parent.CompareTag( "Portal1" ) && PCScript.IgnoredWalls_P1.ContainsKey( other.GetInstanceID() ) ) || ( transform.parent.CompareTag( "Portal2" ) && PCScript.IgnoredWalls_P2.ContainsKey( other.GetInstanceID() ) ) )
		{
			return;
		}
		if ( other.gameObject.layer == 2 )
		{
			return;
		}
		// Push makes the next Update dip the trigger. Both zones are cleared so the leaving object
		// keeps no membership.
		Push = true;
		PS.AddToZone( other, Zone.Outside, Status.Remove );
		PS.AddToZone( other, Zone.Block, Status.Remove );
	}

	public virtual void OnTriggerStay( UnityEngine.Collider other )
	{
		if ( ( transform.parent.CompareTag( "Portal1" ) && PCScript.IgnoredWalls_P1.ContainsKey( other.GetInstanceID() ) ) || ( transform.parent.CompareTag( "Portal2" ) && PCScript.IgnoredWalls_P2.ContainsKey( other.GetInstanceID() ) ) )
		{
			return;
		}
		if ( other.gameObject.layer == 2 )
		{
			return;
		}
		if ( other.gameObject.layer == 9 || other.gameObject.layer == 11 )
		{
			IgnoreIT_Script = (IgnoreIT)other.gameObject.GetComponent( "IgnoreIT" );
			if ( IgnoreIT_Script )
			{
				if ( IgnoreIT_Script.Portal == transform.parent )
				{
					PS.AddToZone( other, Zone.Outside, Status.Remove );
					PS.AddToZone( other, Zone.Block, Status.Remove );
					return;
				}
			}
			else
			{
				MainObject = Parent.GetParent( other.gameObject, other.gameObject.tag );
				ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent( "ModifiedObjectScript" );
				if ( ModifiedObjectScript_Script && ModifiedObjectScript_Script.otherPortal && ModifiedObjectScript_Script.otherPortal == transform.parent )
				{
					PS.AddToZone( other, Zone.Outside, Status.Remove );
					PS.AddToZone( other, Zone.Block, Status.Remove );
					return;
				}
			}
		}
		PS.AddToZone( other, Zone.Outside, Status.Modified );
		System.Object portalBlockClone;
		bool preventPlanes = false;
		// Iterating a Transform yields its direct children. Each panel's plane uses its up axis
		// and position, and GetSide is true when the collider's pivot is on the side up points to.
		// One such panel puts the object in Block; no panels, or none in front, removes it.
		foreach ( var portalBlockClone_loopVariable in BlockPanels as IEnumerable )
		{
			portalBlockClone = portalBlockClone_loopVariable;
			if ( new UnityEngine.Plane( ( portalBlockClone as UnityEngine.Transform ).transform.up, ( portalBlockClone as UnityEngine.Transform ).transform.position ).GetSide( other.transform.position ) )
			{
				preventPlanes = true;
				break;
			}
		}
		if ( preventPlanes )
		{
			PS.AddToZone( other, Zone.Block, Status.Modified );
		}
		else
		{
			PS.AddToZone( other, Zone.Block, Status.Remove );
		}
	}

	public virtual void Update()
	{
		WorkTime += UnityEngine.Time.deltaTime;
		// Undoes the 0.01 dip a frame after it was applied. This runs before the Push check, so a
		// new Push in the same frame dips again right after the restore.
		if ( !Down )
		{
			float newY = transform.localPosition.z + 0.01f;
			UnityEngine.Vector3 tempVect = transform.localPosition;
			tempVect.z = newY;
			transform.localPosition = tempVect;
			Down = true;
		}
		if ( Push && Down )
		{
			float newY = transform.localPosition.z - 0.01f;
			UnityEngine.Vector3 tempVect = transform.localPosition;
			tempVect.z = newY;
			transform.localPosition = tempVect;
			Down = false;
			Push = false;
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Equips objects entering a portal's trigger so they can be carried to otherPortal, and removes
 * that state when they leave. For layers 9 and 11 it marks the touching collider with InsideIT and
 * adds a ModifiedObjectScript to the tagged main object. Layer 10 objects get a ModifiedFpsScript
 * and the PlayerTemp tag. On entry, layer 2 objects whose ModifiedSystemScript is not yet Inited
 * are initialised. OnTriggerStay repeats the enter work except for layer 2, so objects already
 * overlapping are picked up. OnTriggerExit checks the InsideIT marks on sibling colliders to tell
 * whether the object has fully left.
 */
using System;

[Serializable]
public class PortalGoingThrough : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform otherPortal;
	private ModifiedObjectScript ModifiedObjectScript_Script;
	private ModifiedFpsScript ModifiedFpsScript_Script;
	private ModifiedSystemScript ModifiedSystemScript_Script;
	private IgnoreIT IgnoreIT_Script;
	private InsideIT InsideIT_Script;
	private UnityEngine.GameObject MainObject;
	private bool Destroying;

	/// <summary>
	/// Until this sets otherPortal, every trigger callback returns at once.
	/// </summary>
	public virtual void InitPortal( UnityEngine.Transform portal )
	{
		otherPortal = portal;
	}

	public virtual void OnTriggerEnter( UnityEngine.Collider other )
	{
		if ( !otherPortal )
		{
			return;
		}
		if ( other.gameObject.layer == 9 || other.gameObject.layer == 11 )
		{
			MainObject = Parent.GetParent( other.gameObject, other.gameObject.tag );
			InsideIT_Script = Parent.AddInsideITScriptForPartialCollider( other.gameObject );
			IgnoreIT_Script = (IgnoreIT)MainObject.GetComponent( "IgnoreIT" );
			// The mark ties this collider to this portal. OnTriggerExit clears it and looks for it
			// on sibling colliders.
			if ( InsideIT_Script )
			{
				InsideIT_Script.Deleted = false;
				InsideIT_Script.Portal = transform.parent.gameObject;
			}
			// A main object whose IgnoreIT belongs to this portal gets no ModifiedObjectScript
			// from it.
			if ( IgnoreIT_Script && IgnoreIT_Script.Portal == transform.parent )
			{
				return;
			}
			ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent( "ModifiedObjectScript" );
			// Added only when absent, so the first portal's settings are kept. Portal, otherPortal
			// and Clone are set before Init is called. Clone is true only for a main object on
			// layer 9.
			if ( !ModifiedObjectScript_Script )
			{
				ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.AddComponent( "ModifiedObjectScript" );
				ModifiedObjectScript_Script.Portal = transform.parent;
				ModifiedObjectScript_Script.otherPortal = otherPortal;
				ModifiedObjectScript_Script.Clone = 9 == MainObject.layer;
				ModifiedObjectScript_Script.Init();
			}
		}
		else
		{
			if ( other.gameObject.layer == 10 )
			{
				ModifiedFpsScript_Script = (ModifiedFpsScript)other.gameObject.GetComponent( "ModifiedFpsScript" );
				if ( ModifiedFpsScript_Script )
				{
					// An existing script tied to this portal, with its tag back to Player, is
					// re-armed. Its tag becomes PlayerTemp and Teleported is cleared. A script
					// tied to the other portal is left untouched.
					if ( other.gameObject.tag == "Player" && ModifiedFpsScript_Script.Portal == transform.parent )
					{
						other.gameObject.tag = "PlayerTemp";
						ModifiedFpsScript_Script.Teleported = false;
					}
				}
				else
				{
					other.gameObject.tag = "PlayerTemp";
					ModifiedFpsScript_Script = (ModifiedFpsScript)other.gameObject.AddComponent( "ModifiedFpsScript" );
					ModifiedFpsScript_Script.Portal = transform.parent;
					ModifiedFpsScript_Script.otherPortal = otherPortal;
					ModifiedFpsScript_Script.Init();
				}
				return;
			}
			if ( other.gameObject.layer == 2 )
			{
				ModifiedSystemScript_Script = (ModifiedSystemScript)other.gameObject.GetComponent( "ModifiedSystemScript" );
				if ( ModifiedSystemScript_Script && !ModifiedSystemScript_Script.Inited )
				{
					ModifiedSystemScript_Script.Portal = transform.parent;
					ModifiedSystemScript_Script.otherPortal = otherPortal;
					ModifiedSystemScript_Script.Init();
				}
			}
		}
	}

	public virtual void OnTriggerStay( UnityEngine.Collider other )
	{
		if ( !otherPortal )
		{
			return;
		}
		if ( other.gameObject.layer == 9 || other.gameObject.layer == 11 )
		{
			MainObject = Parent.GetParent( other.gameObject, other.gameObject.tag );
			InsideIT_Script = Parent.AddInsideITScriptForPartialCollider( other.gameObject );
			IgnoreIT_Script = (IgnoreIT)MainObject.GetComponent( "IgnoreIT" );
			if ( InsideIT_Script )
			{
				InsideIT_Script.Deleted = false;
				InsideIT_Script.Portal = transform.parent.gameObject;
			}
			if ( IgnoreIT_Script && IgnoreIT_Script.Portal == transform.parent )
			{
				return;
			}
			ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent( "ModifiedObjectScript" );
			if ( !ModifiedObjectScript_Script )
			{
				ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.AddComponent( "ModifiedObjectScript" );
				ModifiedObjectScript_Script.Portal = transform.parent;
				ModifiedObjectScript_Script.otherPortal = otherPortal;
				ModifiedObjectScript_Script.Clone = 9 == MainObject.layer;
				ModifiedObjectScript_Script.Init();
			}
		}
		else
		{
			if ( other.gameObject.layer == 10 )
			{
				ModifiedFpsScript_Script = (ModifiedFpsScript)other.gameObject.GetComponent( "ModifiedFpsScript" );
				if ( ModifiedFpsScript_Script )
				{
					if ( other.gameObject.tag == "Player" && ModifiedFpsScript_Script.Portal == transform.parent )
					{
						other.gameObject.tag = "PlayerTemp";
						ModifiedFpsScript_Script.Teleported = false;
					}
				}
				else
				{
					other.gameObject.tag = "PlayerTemp";
					ModifiedFpsScript_Script = (ModifiedFpsScript)other.gameObject.AddComponent( "ModifiedFpsScript" );
					ModifiedFpsScript_Script.Portal = transform.parent;
					ModifiedFpsScript_Script.otherPortal = otherPortal;
					ModifiedFpsScript_Script.Init();
				}
				return;
			}
		}
	}

	public virtual void DestroyZone()
	{
		// Read only in OnTriggerExit, where it allows a non-clone ModifiedObjectScript to be
		// removed.
		Destroying = true;
	}

	public virtual void OnTriggerExit( UnityEngine.Collider other )
	{
		bool notInHere = true;
		if ( !otherPortal )
		{
			return;
		}
		if ( other.gameObject.tag == "PlayerTemp" )
		{
			other.gameObject.tag = "Player";
		}
		InsideIT_Script = (InsideIT)other.GetComponent( "InsideIT" );
		if ( InsideIT_Script )
		{
			InsideIT_Script.Deleted = true;
			InsideIT_Script.Portal = null;
		}
		Parent.DestroyInsideITScriptForPartialCollider( other.gameObject );
		MainObject = Parent.GetParent( other.gameObject, other.gameObject.tag );
		// The object still counts as here if any other collider under the main object has a live
		// InsideIT pointing at this portal. For example, a body with two colliders keeps its
		// scripts while the second collider remains inside.
		UnityEngine.Component[] MainObjectCols = MainObject.GetComponentsInChildren( typeof( UnityEngine.Collider ) );
		foreach ( UnityEngine.Collider ol in MainObjectCols )
		{
			if ( ol == other )
			{
				continue;
			}
			InsideIT IIT = (InsideIT)ol.gameObject.GetComponent( "InsideIT" );
			if ( IIT && !IIT.Deleted && IIT.Portal == transform.parent.gameObject )
			{
				notInHere = false;
				break;
			}
		}
		IgnoreIT_Script = (IgnoreIT)MainObject.GetComponent( "IgnoreIT" );
		ModifiedObjectScript_Script = (ModifiedObjectScript)MainObject.GetComponent( "ModifiedObjectScript" );
		// A layer 11 object that has fully left loses its ModifiedObjectScript, and also its
		// IgnoreIT if that belongs to another portal. Destroy is deferred to the end of the frame,
		// so these references stay valid for the checks below.
		if ( other.transform.gameObject.layer == 11 )
		{
			if ( notInHere )
			{
				if ( IgnoreIT_Script )
				{
					if ( IgnoreIT_Script.Portal != transform.parent )
					{
						UnityEngine.Object.Destroy( ModifiedObjectScript_Script );
						UnityEngine.Object.Destroy( IgnoreIT_Script );
					}
				}
				else
				{
					UnityEngine.Object.Destroy( ModifiedObjectScript_Script );
				}
			}
		}
		// An IgnoreIT owned by this portal is removed on every exit, whatever the layer or whether
		// other colliders are still inside.
		if ( IgnoreIT_Script && IgnoreIT_Script.Portal == transform.parent )
		{
			UnityEngine.Object.Destroy( IgnoreIT_Script );
		}
		// After DestroyZone, a leaving object with a non-clone script loses it and its IgnoreIT
		// even while partly inside.
		if ( Destroying && ModifiedObjectScript_Script && !ModifiedObjectScript_Script.Clone )
		{
			UnityEngine.Object.Destroy( ModifiedObjectScript_Script );
			UnityEngine.Object.Destroy( IgnoreIT_Script );
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Reset volume. When a layer 10 collider enters, it destroys both portals through the controller,
 * or reloads the current level if DestroyUser is set. A layer 11 collider's rigidbody object is
 * retagged Deleted.
 */
using System;

[Serializable]
public class Reset_DestroyerScript : UnityEngine.MonoBehaviour
{
	private PortalColisionController PCScript;
	public bool DestroyUser = false;

	public virtual void Start()
	{
		UnityEngine.GameObject portalControler = UnityEngine.GameObject.FindWithTag( "PortalController" );
		PCScript = (PortalColisionController)portalControler.GetComponent( "PortalColisionController" );
	}

	public virtual void OnTriggerEnter( UnityEngine.Collider other )
	{
		if ( other.gameObject.layer == 10 )
		{
			if ( !DestroyUser )
			{
				PCScript.DestroyPortal( 1, true );
				PCScript.DestroyPortal( 2, true );
			}
			else
			{
				UnityEngine.Application.LoadLevel( UnityEngine.Application.loadedLevelName );
			}
		}
		else
		{
			if ( other.gameObject.layer == 11 )
			{
				other.attachedRigidbody.gameObject.tag = "Deleted";
			}
		}
	}

	public virtual void OnTriggerStay( UnityEngine.Collider other )
	{
		if ( !DestroyUser && other.gameObject.layer == 10 )
		{
			// Repeats the removal while the collider stays and either portal is on, so portals
			// opened inside the volume are removed too.
			if ( PCScript.portal1isON || PCScript.portal2isON )
			{
				PCScript.DestroyPortal( 1, true );
				PCScript.DestroyPortal( 2, true );
			}
		}
	}

	public virtual void Main()
	{
	}
}

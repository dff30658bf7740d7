/*
 * Sets up a portal's scanner zone and then stops entering objects from colliding with it.
 * FixedUpdate polls the PortalColisionController until the other portal is on and its scanner mesh
 * exists. It then puts that mesh in a MeshCollider on the ScanerOut child and registers the
 * collider with the controller. The initialize flag then stops the polling. Once initialised,
 * OnTriggerEnter tells the entering object to stop colliding with both portals and ignores its
 * collisions with both zone colliders.
 */
using System;

[Serializable]
public class ScanerTrigger : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform scanerzoneIn;
	public UnityEngine.Transform scanerzoneOut;
	private UnityEngine.GameObject pct;
	private PortalColisionController PCScript;
	private bool initialize;

	public virtual void Start()
	{
		pct = UnityEngine.GameObject.FindWithTag( "PortalController" );
		PCScript = (PortalColisionController)pct.GetComponent( "PortalColisionController" );
		scanerzoneIn = transform.parent.Find( " ScanerIn" );
		scanerzoneOut = transform.parent.Find( " ScanerOut" );
	}

	public virtual void FixedUpdate()
	{
		if ( !initialize )
		{
			// Cross-wired: a Portal2 parent takes portal 1's mesh and registers as 2. Any other
			// tag takes portal 2's mesh and registers as 1.
			if ( transform.parent.gameObject.tag == "Portal2" )
			{
				if ( PCScript.portal1isON && PCScript.scaner1Mesh )
				{
					if ( scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) ) == null )
					{
						scanerzoneOut.gameObject.AddComponent( typeof( UnityEngine.MeshCollider ) );
					}
					((UnityEngine.MeshCollider)scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) )).sharedMesh = null;
					((UnityEngine.MeshCollider)scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) )).sharedMesh = PCScript.scaner1Mesh;
					PCScript.AddOutCollision( scanerzoneOut.collider, 2 );
					initialize = true;
				}
			}
			else
			{
				if ( PCScript.portal2isON && PCScript.scaner2Mesh )
				{
					if ( scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) ) == null )
					{
						scanerzoneOut.gameObject.AddComponent( typeof( UnityEngine.MeshCollider ) );
					}
					((UnityEngine.MeshCollider)scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) )).sharedMesh = null;
					((UnityEngine.MeshCollider)scanerzoneOut.GetComponent( typeof( UnityEngine.MeshCollider ) )).sharedMesh = PCScript.scaner2Mesh;
					PCScript.AddOutCollision( scanerzoneOut.collider, 1 );
					initialize = true;
				}
			}
		}
	}

	public virtual void OnTriggerEnter( UnityEngine.Collider other )
	{
		if ( initialize && scanerzoneIn.collider && scanerzoneOut.collider )
		{
			// BroadcastMessage reaches the object and all of its children. DontRequireReceiver
			// skips any that have no BodyDontCollideWithPortals handler.
			other.gameObject.BroadcastMessage( "BodyDontCollideWithPortals", 1, UnityEngine.SendMessageOptions.DontRequireReceiver );
			other.gameObject.BroadcastMessage( "BodyDontCollideWithPortals", 2, UnityEngine.SendMessageOptions.DontRequireReceiver );
			UnityEngine.Physics.IgnoreCollision( other, scanerzoneIn.collider );
			UnityEngine.Physics.IgnoreCollision( other, scanerzoneOut.collider );
		}
	}

	public virtual void Main()
	{
	}
}

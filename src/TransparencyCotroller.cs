/*
 * Fades the parent's material by setting _TransValue from the camera's distance to this object's
 * plane. If neither raycast from the camera hits something that shares this object's parent, the
 * value is reset to 1. A layer 10 collider inside the trigger keeps the fade active without a hit.
 */
using System;

[Serializable]
public class TransparencyCotroller : UnityEngine.MonoBehaviour
{
	private UnityEngine.Camera cam;
	private float bc;
	private float minDistance = 0.15f;
	private float maxDistance = 0.3f;
	private float transparency;
	private bool lockTransparency;
	private UnityEngine.Plane plane;

	public virtual void Start()
	{
		cam = UnityEngine.Camera.main;
		transparency = 1;
		plane = new UnityEngine.Plane( transform.up, transform.position );
		lockTransparency = false;
	}

	public virtual void Update()
	{
		if ( !cam )
		{
			return;
		}
		UnityEngine.RaycastHit hit = default( UnityEngine.RaycastHit );
		bool raycasted = default( bool );
		// The ray along the normal reaches up to 1 unit and sees only layer 18 (262144 = 1<<18).
		// The ray against the normal sees every layer except 18 (-262145 = ~(1<<18)).
		if ( UnityEngine.Physics.Raycast( cam.transform.position, plane.normal, out hit, 1f, 262144 ) )
		{
			raycasted = hit.collider.transform.parent == transform.parent;
		}
		if ( !raycasted && UnityEngine.Physics.Raycast( cam.transform.position, -plane.normal, out hit, 1f, -262145 ) )
		{
			raycasted = hit.collider.transform.parent == transform.parent;
		}
		if ( !raycasted && !lockTransparency )
		{
			transform.parent.renderer.material.SetFloat( "_TransValue", 1f );
			return;
		}
		float distance = UnityEngine.Mathf.Abs( plane.GetDistanceToPoint( cam.transform.position ) );
		if ( distance <= minDistance )
		{
			bc = 0;
		}
		else
		{
			if ( distance >= maxDistance )
			{
				bc = 1f;
			}
			else
			{
				// The value is linear between the limits. A distance of 0.225 gives 1 - 0.075 /
				// 0.15 = 0.5, 0.15 or less gives 0, and 0.3 or more gives 1.
				bc = 1f - ( maxDistance - distance ) / ( maxDistance - minDistance );
			}
		}
		transform.parent.renderer.material.SetFloat( "_TransValue", bc );
	}

	public virtual void OnTriggerEnter( UnityEngine.Collider other )
	{
		if ( other.gameObject.layer == 10 )
		{
			lockTransparency = true;
		}
	}

	public virtual void OnTriggerStay( UnityEngine.Collider other )
	{
		if ( other.gameObject.layer == 10 )
		{
			lockTransparency = true;
		}
	}

	public virtual void OnTriggerExit( UnityEngine.Collider other )
	{
		if ( other.gameObject.layer == 10 )
		{
			lockTransparency = false;
		}
	}

	public virtual void Main()
	{
	}
}

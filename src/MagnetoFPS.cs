/*
 * Pulls a fast-moving FpsWalker toward whichever of two placed portals lies closest to its
 * direction of travel. Start registers this transform in the portal controller's MagnetObjects,
 * keyed by instance ID, and OnDestroy removes it again. AddPortal and DestroyPortal cache each
 * portal's position and up normal and switch it in or out. Update acts only while both portals are
 * added and speed exceeds MinSpeed, adding a horizontal correction to the walker's velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class MagnetoFPS : MonoBehaviour
{
	private PortalColisionController PCScript;
	private FpsWalker FPSScript;
	private bool Portal1Added;
	private bool Portal2Added;
	private Vector3 Portal1Position;
	private Vector3 Portal2Position;
	private Vector3 Portal1Normal;
	private Vector3 Portal2Normal;		
	private Vector3 VectorToPortal1;	
	private Vector3 VectorToPortal2;
	/// <summary>
	/// Compared with Velocity.magnitude; at or below it no pull is applied.
	/// </summary>
	private int MinSpeed = 270;
	private int MagnitForce = 250;
	private float AngleTo1;
	private float AngleTo2;
	private float Angle;
	private int Range;
	public int ForceAction = 24;
	private Vector3 StabilisationVelocity;
	
	public virtual void Start()
	{
		var PortalController = GameObject.FindWithTag("PortalController");
		PCScript = (PortalController.GetComponent("PortalColisionController") as PortalColisionController);
		PCScript.MagnetObjects.Add(transform.GetInstanceID(),transform);
		FPSScript = (GetComponent("FpsWalker") as FpsWalker);
	}
	
	public virtual void Update()
	{
		if (Portal1Added && Portal2Added && !((FPSScript.Velocity.magnitude <= MinSpeed)))
		{					
			VectorToPortal1 = Portal1Position - transform.position;
			VectorToPortal2 = Portal2Position - transform.position;					
			// 180 marks a portal as no candidate; it only gets a real angle when velocity is at
			// least 130 degrees from its normal, that is, heading into its face.
			AngleTo1 = 180;
			AngleTo2 = 180;
			if (!((Vector3.Angle(Portal1Normal, FPSScript.Velocity) < 130)))
			{
				AngleTo1 = Vector3.Angle(VectorToPortal1, FPSScript.Velocity);
			}			
			if (!((Vector3.Angle(Portal2Normal, FPSScript.Velocity) < 130)))
			{
				AngleTo2 = Vector3.Angle(VectorToPortal2, FPSScript.Velocity);
			}
			// On a tie portal 1 wins.
			if (!((AngleTo1 > AngleTo2)))
			{
				Angle = AngleTo1;
				StabilisationVelocity = VectorToPortal1.normalized - FPSScript.Velocity.normalized;
			}
			else
			{
				Angle = AngleTo2;
				StabilisationVelocity = VectorToPortal2.normalized - FPSScript.Velocity.normalized;
			}			
			// Dropping the vertical part keeps the correction purely horizontal.
			StabilisationVelocity.y = 0;			
			// When the correction points along the planar velocity the acceptance cone halves:
			// with ForceAction 24, Range is 12 degrees instead of 24.
			if (!((Vector3.Dot(StabilisationVelocity, FPSScript.PlaneVelocity) < 0)))
			{
				Range = ForceAction / 2;
			}
			else
			{
				Range = ForceAction;
			}			
			// No pull beyond Range, and none once within 0.1 degrees of the target direction.
			if (!((Angle >= Range)) && !((Angle <= 0.1f)))
			{		
				// A weaker pull applies while any movement key is held.
				if (FPSScript.btnRight || FPSScript.btnLeft || FPSScript.btnForvard || FPSScript.btnBack)
					MagnitForce = 100;
				else
					MagnitForce = 250;
				FPSScript.Velocity = FPSScript.Velocity + StabilisationVelocity.normalized * MagnitForce * Time.deltaTime;
			}				
		}
	}
	
	public virtual void OnDestroy()
	{		
		if (PCScript && PCScript.MagnetObjects != null && transform)
		{
			PCScript.MagnetObjects.Remove(transform.GetInstanceID());			
		}
	}
	
	public virtual void AddPortal( int num)
	{
		switch(num)
		{
			case 1:
				Portal1Position = PCScript.portal1.transform.position;
				Portal1Normal = PCScript.portal1.transform.up;
				Portal1Added = true;
				break;
			case 2:
				Portal2Position = PCScript.portal2.transform.position;
				Portal2Normal = PCScript.portal2.transform.up;
				Portal2Added = true;
				break;
		}
	}
	
	public virtual  void DestroyPortal(int num)
	{
		switch(num)
		{
			case 1:
				Portal1Added = false;
				break;
			case 2:
				Portal2Added = false;
				break;
		}
	}
}

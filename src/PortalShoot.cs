/*
 * Aims a portal from the screen center when MakePortal is called; num 1 places the first portal
 * and any other value the second. Five rays, the center and four diagonal offsets, each require a
 * layerMask hit no farther than the nearest layerMaskFail hit. A valid placement is queued in the
 * controller's PortalRegister1, with the other portal's saved shadow re-queued in PortalRegister2,
 * and a PortalCheck marker is spawned. A rejected one registers the portal at a failure point and
 * calls CreatePortals directly.
 */
using System;
using UnityEngine;

[Serializable]
public class PortalShoot : MonoBehaviour
{
	public Transform Portal1;
	public Transform Portal2;
	public Transform PortalCheck;
	public Transform HitWaveIn;
	public Transform HitWaveOut;
	
	public Camera mainCamera;
	private PortalColisionController PCScript;
	private Transform portal;
	private Transform HitWave;
	private bool RecreateOtherPortal;
	private Vector3 RecreateOtherPortalPos;
	private Quaternion RecreateOtherPortalRot;
	private Transform RecreateOtherPortalPar;
	/// <summary>
	/// Sentinel for vectors that are unset, both on PortalOnSide and for the chosen position.
	/// </summary>
	private Vector3 DefaultNonDefinedVector =  new Vector3(-1000,-1000,-1000);
	
	/// <summary>
	/// Pixel offset of the four corner rays from the screen center.
	/// </summary>
	private int PixelShift = 5;	
	public LayerMask layerMaskFail = -1;
	public LayerMask layerMask = -1;
	
	public virtual void Start()
	{
		var PortalController = GameObject.FindWithTag("PortalController");
		PCScript = (PortalController.GetComponent("PortalColisionController") as PortalColisionController);
	}
	
	public virtual void MakePortal(  int num)
	{
		var PortalController = GameObject.FindWithTag( "PortalController");
		PCScript = (PortalController.GetComponent( "PortalColisionController") as PortalColisionController);
		// Reset so that only a portal actually replaced below is recorded.
		PCScript.PortalRegstrOld_Num = 0;
		
		var ray = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2,0));		
		var ray1 = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 + PixelShift,Screen.height / 2 + PixelShift,0));		
		var ray2 = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 + PixelShift,Screen.height / 2 - PixelShift,0));		
		var ray3 = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 - PixelShift,Screen.height / 2 + PixelShift,0));		
		var ray4 = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 - PixelShift,Screen.height / 2 - PixelShift,0));		
		var ray5 = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2,0));	
		
		var mask = new RaycastHit();
		// mind stays 1000 when layerMaskFail misses, so a layerMask hit farther than 1000 units
		// also rejects the placement.
		var mind = 1000f;
		var IsCorrect = true;		
		var NullVector = Vector3.zero;
		
		// hitPoint and Normal place the failed portal; Vector3.zero means no failure point found
		// yet.
		var hitPoint = Vector3.zero;
		var Normal = Vector3.zero;
		
		mind = 1000f;
		if (Physics.Raycast(ray,out mask,Mathf.Infinity,layerMaskFail))
		{			
			mind = mask.distance;
			hitPoint = mask.point;
			Normal = mask.normal;
		}
		if (Physics.Raycast(ray,out mask,Mathf.Infinity,layerMask))
		{			
			// Rejects when the layerMask hit is farther than the layerMaskFail hit; equal
			// distances pass.
			if (!((mind >= mask.distance)))
				IsCorrect = false;			
		}
		else
		{			
			IsCorrect = false;
		}
		
		mind = 1000f;				
		if (Physics.Raycast(ray1,out mask,Mathf.Infinity,layerMaskFail))
		{
			mind = mask.distance;
			// Only the first ray with a layerMaskFail hit supplies the failure point.
			if (hitPoint == Vector3.zero)
			{
				hitPoint = mask.point;
				Normal = mask.normal;
			}						
		}
		if (Physics.Raycast(ray1,out mask,Mathf.Infinity,layerMask))
		{			
			if (!((mind >= mask.distance)))
				IsCorrect = false;			
		}
		else
		{			
			IsCorrect = false;
		}
		
		mind = 1000f;
		if (Physics.Raycast(ray2,out mask,Mathf.Infinity,layerMaskFail))
		{
			mind = mask.distance;
			if (hitPoint == Vector3.zero)
			{
				hitPoint = mask.point;
				Normal = mask.normal;
			}
		}		
		if (Physics.Raycast(ray2,out mask,Mathf.Infinity,layerMask))
		{			
			if (!((mind >= mask.distance)))
				IsCorrect = false;			
		}
		else
		{			
			IsCorrect = false;
		}
		
		mind = 1000f;
		if (Physics.Raycast(ray3,out mask,Mathf.Infinity,layerMaskFail))
		{
			mind = mask.distance;
			if (hitPoint == Vector3.zero)
			{
				hitPoint = mask.point;
				Normal = mask.normal;
			}
		}				
		if (Physics.Raycast(ray3,out mask,Mathf.Infinity,layerMask))
		{			
			if (!((mind >= mask.distance)))
				IsCorrect = false;			
		}
		else
		{			
			IsCorrect = false;
		}
		
		mind = 1000f;
		if (Physics.Raycast(ray4,out mask,Mathf.Infinity,layerMaskFail))
		{
			mind = mask.distance;
			if (hitPoint == Vector3.zero)
			{
				hitPoint = mask.point;
				Normal = mask.normal;
			}
		}				
		if (Physics.Raycast(ray4,out mask,Mathf.Infinity,layerMask))
		{			
			if (!((mind >= mask.distance)))
				IsCorrect = false;			
		}
		else
		{			
			IsCorrect = false;
		}
		
		// Same center ray as the first; its layerMask hit decides the final pose.
		if (Physics.Raycast(ray5,out mask,Mathf.Infinity,layerMask))
		{
			var POS = (mask.transform.GetComponent(typeof(PortalOnSide)) as PortalOnSide);
			var POSP = DefaultNonDefinedVector;
			// A PortalOnSide limits portals to one face: a hit normal whose dot with SideNormal is
			// at or below 0.99 (about 8 degrees off) fails here, otherwise a centered side snaps
			// to CenterPoint.
			if (POS && POS.SideNormal != DefaultNonDefinedVector)
			{
				if ((Vector3.Dot(mask.normal, POS.SideNormal.normalized) <= 0.99f))
				{
					hitPoint = mask.point;
					Normal = mask.normal;				
					IsCorrect = false;
				}
				else
				{
					if (POS.isCentered && POS.CenterPoint != DefaultNonDefinedVector)
						POSP = POS.CenterPoint;				
				}
			}
			
			if (IsCorrect)
			{
				Transform PortalPref = null;
				Transform OtherPortalPref = null;
				Transform HUD_Portal_Check = null;
				
				
				// If the portal being placed already has a shadow, it is recorded as the old one.
				// If the other portal has a shadow, its pose is saved for recreation. Then this
				// number's shadow is destroyed.
				if (num == 1)
				{
					PortalPref = Portal1;
					OtherPortalPref = Portal2;
					if (PCScript.portal1Shadow)
					{
						PCScript.PortalRegstrOld_Num = 1;
						PCScript.PortalRegstrOld_Obj = PCScript.portal1;
					}					
					if (PCScript.portal2Shadow)
					{
						RecreateOtherPortal = true;
						RecreateOtherPortalPos = PCScript.portal2Shadow.transform.position;
						RecreateOtherPortalRot = PCScript.portal2Shadow.transform.rotation;
					}
					else
					{
						RecreateOtherPortal = false;
					}					
					PCScript.DestroyShadow( 1);
				}
				else
				{		
					PortalPref = Portal2;
					OtherPortalPref = Portal1;					
					if (PCScript.portal1Shadow)
					{
						RecreateOtherPortal = true;
						RecreateOtherPortalPos = PCScript.portal1Shadow.transform.position;
						RecreateOtherPortalRot = PCScript.portal1Shadow.transform.rotation;
					}
					else
					{
						RecreateOtherPortal = false;
					}
					if (PCScript.portal2Shadow)
					{					
						PCScript.PortalRegstrOld_Num = 2;
						PCScript.PortalRegstrOld_Obj = PCScript.portal2;					
					}					
					PCScript.DestroyShadow( 2);
					
				}
				
				// Horizontal part of the normal; zero on floors and ceilings.
				var OrientationInWave = ( new Vector3(mask.normal.x,0,mask.normal.z));
				// Yaw source for floors and ceilings: the horizontal direction to the hit, or the
				// shooter's forward when that is 0.1 units or shorter.
				var HitDirection = mask.point - transform.position;
				HitDirection.y = 0;
				if (!((HitDirection.magnitude > 0.1f)))
					HitDirection = transform.forward;	
				var PortalRotation = Quaternion.FromToRotation(Vector3.up,mask.normal);
				var rotation = 0f;
				// Yaw from +Z over 0 to 360: vectors on the +X side keep the angle, others use 360
				// minus it, so -X gives 270.
				if (!((OrientationInWave.magnitude <= 0.0001f)))
				{					
					if (!((Vector3.Angle(Vector3.right,OrientationInWave) > 90)))
					{
						rotation = Vector3.Angle(Vector3.forward,OrientationInWave);
					}			
					else
					{
						rotation = 360 - Vector3.Angle(Vector3.forward,OrientationInWave);
					}			
				}
				else
				{					
					if (!((Vector3.Angle(Vector3.right,HitDirection) > 90)))
					{
						rotation = Vector3.Angle(Vector3.forward,HitDirection);
					}			
					else
					{
						rotation = 360 - Vector3.Angle(Vector3.forward,HitDirection);
					}			
				}
				var localRotation = 180;				
				// On walls the portal's up follows the normal and it then turns about that axis by
				// yaw plus 180. Floors use the yaw alone, and ceilings also flip 180 about Z.
				if (OrientationInWave != Vector3.zero)
					PortalRotation *= Quaternion.Euler(new Vector3(0,rotation + localRotation,0));
				else
					if (!((mask.normal.y <= 0)))
				{
					PortalRotation = Quaternion.Euler(new Vector3(0,rotation,0));
				}
				else
				{					
					PortalRotation = Quaternion.Euler(new Vector3(0,rotation,180));
				}
				
				// Without a snapped center the portal sits at the raw hit point.
				if (POSP==DefaultNonDefinedVector)
				{
					POSP = mask.point;
				}
				
				// Only queued here; the controller builds the portals.
				PCScript.PortalRegister1.PortalPrefab = PortalPref;
				PCScript.PortalRegister1.HitWave = HitWaveIn;
				PCScript.PortalRegister1.Position = POSP;
				PCScript.PortalRegister1.Rotation = PortalRotation;
				PCScript.PortalRegister1.Prepared = true;				
				
				
				if (RecreateOtherPortal)
				{
					PCScript.PortalRegister2.PortalPrefab = OtherPortalPref;
					PCScript.PortalRegister2.HitWave = HitWaveOut;
					PCScript.PortalRegister2.Position = RecreateOtherPortalPos;
					PCScript.PortalRegister2.Rotation = RecreateOtherPortalRot;
					PCScript.PortalRegister2.Prepared = true;
				}
				
				// The marker sits 0.8001 units out along the normal.
				HUD_Portal_Check = (Transform) Instantiate(PortalCheck,POSP + mask.normal * 0.8001f,PortalRotation);			
			}
		}
		
		// Also taken when the center ray misses layerMask; hitPoint is then the first failing hit,
		// the side-check hit, or zero.
		if (!IsCorrect)
		{
			if (num == 1)
			{
				PCScript.PortalRegister1.PortalPrefab = Portal1;				
				PCScript.PortalRegister1.Rotation = Quaternion.FromToRotation(Vector3.up,Normal);
				PCScript.PortalRegister1.Prepared = true;
				PCScript.CreatePortals(false,Vector3.zero,hitPoint);	
			}
			else
			{
				PCScript.PortalRegister1.PortalPrefab = Portal2;			
				PCScript.PortalRegister1.Rotation = Quaternion.FromToRotation(Vector3.up,Normal);
				PCScript.PortalRegister1.Prepared = true;
				PCScript.CreatePortals(false,Vector3.zero,hitPoint);				
			}			
		}		
	}
}

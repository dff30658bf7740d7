/*
 * Creates a portal at this object's predefined spot. MakePortal takes the center point from
 * PortalOnSide, destroys the shadow of the requested portal, and remembers where the other
 * portal's shadow stood. It then fills the controller's PortalRegister1, and PortalRegister2 if
 * the other portal must be recreated, and calls CreatePortals. This object's collider is added to
 * IgnoredWalls_Tmp.
 */
using UnityEngine;

[System.Serializable]
public class MakingPredefinedPortals : MonoBehaviour {

	public Transform Portal1;
	public Transform Portal2;
	public Transform HitWaveIn;
	public Transform HitWaveOut;
	private PortalColisionController PCScript;
	private Transform portal;
	private Transform HitWave;
	private bool RecreateOtherPortal;
	private Vector3 RecreateOtherPortalPos;
	private Quaternion RecreateOtherPortalRot;
	private Transform RecreateOtherPortalPar;
	/// <summary>
	/// Sentinel meaning "not set", compared against the PortalOnSide fields and passed to
	/// CreatePortals.
	/// </summary>
	private Vector3 DefaultNonDefinedVector = new Vector3(-1000,-1000,-1000);

	public void Start () {
		GameObject PC = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)PC.GetComponent("PortalColisionController");
	}

	public void MakePortal (int num) {
		// The controller is fetched again here, so MakePortal works even if it is called before
		// Start.
		GameObject PC = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)PC.GetComponent("PortalColisionController");
		PCScript.PortalRegstrOld_Num = 0;
		PortalOnSide PosS = (PortalOnSide)GetComponent(typeof(PortalOnSide));
		Vector3 PortalPosition = DefaultNonDefinedVector;
		// A position is used only when PortalOnSide exists, is centered and has both its normal
		// and center defined. Otherwise PortalPosition stays at the sentinel.
		if(PosS && PosS.SideNormal != DefaultNonDefinedVector && PosS.isCentered && PosS.CenterPoint != DefaultNonDefinedVector)
			PortalPosition = PosS.CenterPoint;
		Transform PortalToMake;
		Transform PortalToMakeOtherSide;
		// num 1 makes portal 1. Any other value takes the portal 2 branch.
		if(num == 1){
			PortalToMake = Portal1;
			PortalToMakeOtherSide = Portal2;
			// When the portal being replaced already has a shadow, its number and object are
			// recorded as the old registration before DestroyShadow removes it.
			if(PCScript.portal1Shadow){
				PCScript.PortalRegstrOld_Num = 1;
				PCScript.PortalRegstrOld_Obj = PCScript.portal1;
			}
			if(PCScript.portal2Shadow){
				RecreateOtherPortal = true;
				RecreateOtherPortalPos = PCScript.portal2Shadow.transform.position;
				RecreateOtherPortalRot = PCScript.portal2Shadow.transform.rotation;
				
			}else RecreateOtherPortal = false;
			// DestroyShadow runs before the position check, so it runs even when no portal is
			// created.
			PCScript.DestroyShadow(1);
		}else{
			PortalToMake = Portal2;
			PortalToMakeOtherSide = Portal1;
			if(PCScript.portal1Shadow){
				RecreateOtherPortal = true;
				RecreateOtherPortalPos = PCScript.portal1Shadow.transform.position;
				RecreateOtherPortalRot = PCScript.portal1Shadow.transform.rotation;
			}else RecreateOtherPortal = false;
			if(PCScript.portal2Shadow){
				PCScript.PortalRegstrOld_Num = 2;
				PCScript.PortalRegstrOld_Obj = PCScript.portal2;
			}
			PCScript.DestroyShadow(2);
		}
		if(PortalPosition != DefaultNonDefinedVector){
			PCScript.PortalRegister1.PortalPrefab = PortalToMake;
			PCScript.PortalRegister1.HitWave = HitWaveIn;
			PCScript.PortalRegister1.Position = PortalPosition;
			// The Euler(0,0,180) term turns the handler's rotation half a turn about its z axis.
			PCScript.PortalRegister1.Rotation = PosS.Handler.rotation *  Quaternion.Euler(0,0,180);
			PCScript.PortalRegister1.Prepared = true;
			PCScript.IgnoredWalls_Tmp.Add(collider.GetInstanceID(),collider);
			if(RecreateOtherPortal){
				PCScript.PortalRegister2.PortalPrefab = PortalToMakeOtherSide;
				PCScript.PortalRegister2.HitWave = HitWaveOut;
				PCScript.PortalRegister2.Position = RecreateOtherPortalPos;
				PCScript.PortalRegister2.Rotation = RecreateOtherPortalRot;
				PCScript.PortalRegister2.Prepared = true;
			}
			PCScript.CreatePortals(true, PortalPosition, DefaultNonDefinedVector);
		}
	}
}

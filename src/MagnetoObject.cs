/*
 * Bends a fast-moving rigidbody's horizontal path toward whichever portal it is heading at. It
 * registers itself in the controller's MagnetObjects on Start and unregisters on destroy.
 * AddPortal caches a portal's position and up vector and sets its flag, and DestroyPortal clears
 * that flag. Steering runs only while both flags are set. Start fills the cached values only if
 * both flags are already set, for example by Magnetize called earlier.
 */
using UnityEngine;

[System.Serializable]
public class MagnetoObject : MonoBehaviour {

	 private PortalColisionController PCScript;
	 private bool Portal1Added;
	 private bool Portal2Added;
	 private Vector3 Portal1Position;
	 private Vector3 Portal2Position;
	 private Vector3 Portal1Normal;
	 private Vector3 Portal2Normal;
	 private Vector3 VectorToPortal1;
	 private Vector3 VectorToPortal2;
	 private int MinSpeed = 4;
	 private int MagnitForce = 4;
	 private float AngleTo1;
	 private float AngleTo2;
	 private float Angle;
	 private int Range;
	 private Vector3 StabilisationVelocity;
	 private int ForceAction = 25;

	public void Start () {
		GameObject PC = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)PC.GetComponent("PortalColisionController");
		PCScript.MagnetObjects.Add(transform.GetInstanceID(), transform);
		if(Portal1Added && Portal2Added){
			Portal1Position=PCScript.portal1.transform.position;
			Portal1Normal=PCScript.portal1.transform.up;
			Portal2Position=PCScript.portal2.transform.position;
			Portal2Normal=PCScript.portal2.transform.up;
		}
	}

	public void Update () {
		if( ! ( Portal1Added && Portal2Added ) ) return;
		// No steering at 4 units per second or slower, or while the body is kinematic.
		if(rigidbody.velocity.magnitude <= MinSpeed) return;
		if( rigidbody.isKinematic ) return;
			VectorToPortal1 = Portal1Position - transform.position;
			VectorToPortal2 = Portal2Position - transform.position;
			AngleTo1 = 180;
			AngleTo2 = 180;
			// A portal is a candidate only if the velocity points at least 130 degrees away from
			// its normal. Otherwise its angle stays 180 and loses the comparison.
			if(Vector3.Angle (Portal1Normal, rigidbody.velocity) >= 130){
				AngleTo1 = Vector3.Angle (VectorToPortal1, rigidbody.velocity);
			}
			if(Vector3.Angle (Portal2Normal, rigidbody.velocity) >= 130){
				AngleTo2 = Vector3.Angle (VectorToPortal2, rigidbody.velocity);
			}
			// The smaller angle wins. For example, AngleTo1 = 10 and AngleTo2 = 180 pick portal 1,
			// and since 10 lies between 0.1 and 25, a push is applied.
			if(AngleTo1 <= AngleTo2 ){
				Angle = AngleTo1;
				StabilisationVelocity = VectorToPortal1.normalized - rigidbody.velocity.normalized;
			}else{
				Angle = AngleTo2;
				StabilisationVelocity = VectorToPortal2.normalized - rigidbody.velocity.normalized;
			}
			// The y component is zeroed, so the correction acts only horizontally. After
			// normalizing, it adds 4·deltaTime, about 0.067 per frame at 60 fps.
			StabilisationVelocity.y = 0;
			Range = ForceAction;
			if(Angle < Range && Angle > 0.1f){
				rigidbody.velocity += StabilisationVelocity.normalized * MagnitForce * Time.deltaTime;
			}
	}

	public void OnDestroy () {
		if(PCScript && PCScript.MagnetObjects != null && transform ){
			PCScript.MagnetObjects.Remove(transform.GetInstanceID());
		} 
	}

	/// <summary>
	/// num 1 or 2 selects the portal. Any other value is ignored.
	/// </summary>
	public void AddPortal(int num) {
		switch (num){
			case 1 :
				Portal1Position = PCScript.portal1.transform.position;
				Portal1Normal = PCScript.portal1.transform.up;
				Portal1Added = true;
				break;
			case 2 :
				Portal2Position = PCScript.portal2.transform.position;
				Portal2Normal = PCScript.portal2.transform.up;
				Portal2Added = true;
				break;
			default:
				break;
		}
	}

	public void DestroyPortal(int num) {
		switch (num){
			case 1 :
				Portal1Added = false;
				break;
			case 2 :
				Portal2Added = false;
				break;
			default:
				break;
		}
	}

	public void Magnetize() {
		Portal1Added = true;
		Portal2Added = true;
	}
	
}

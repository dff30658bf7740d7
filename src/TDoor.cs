/*
 * Opens and closes a sliding door. The back and front zone children set the two user flags. A
 * change in whether either flag is set goes to the TObject's mechanics and recolors the light.
 * Each frame, while the door is open, the left door eases toward y 1 and the right toward y -1;
 * while it is closed, both ease toward 0.
 */
using System;
using UnityEngine;

[Serializable]
public class TDoor : MonoBehaviour {
	public Transform Base ;
	public  Transform LeftDoor ;
	public Transform RightDoor ;
	TObject ObjectScript ;
	Material SharedMaterial ;
	int cActive = 0;   
	int cEnabled = 1;
	int cDisabled = 2;

	Color YellowColor = Color.yellow;
	Color GreenColor = new Color (0f,.85f,0f);
	Color RedColor = Color.red;
	public bool UserInBackZone ;
	public bool UserInFrontZone ;
	bool InAnyZone ;
	/// <summary>
	/// Starts true so the first frame with nobody in either zone counts as a change and pushes the
	/// closed state to TObject.
	/// </summary>
	bool OldInAnyZone = true ;

	void Start () {
		ObjectScript = (TObject)GetComponent(typeof(TObject)) ;
		for ( int i = 0; i < Base.renderer.materials.Length ; i++ ) {
			if ( Base.renderer.materials[i].name == "door-light (Instance)" ) SharedMaterial = Base.renderer.materials[i] ;
		}
		UpdateObject() ;
	
	}

	void Update () {
		InAnyZone = UserInBackZone  ||  UserInFrontZone ;

		//Mechanic "layout"
		if ( OldInAnyZone != InAnyZone ) {
			OldInAnyZone = InAnyZone ;
			ObjectScript.MechanicsIsActive = InAnyZone ;
			ObjectScript.StateUpdate() ;
			UpdateObject() ;
		}

		// A door that is enabled but does not use mechanic activation stays open regardless of the
		// zones.
		if ( ObjectScript.Active  || (ObjectScript.Enable && !ObjectScript.UseMechanicActivation)) {  
			// Each lerp covers Time.deltaTime*10 of the remaining gap, so at 60 fps the doors move
			// about a sixth of the remaining distance per frame.
			float L = Mathf.Lerp(LeftDoor.localPosition.y,1,Time.deltaTime*10) ;
			Vector3 LV3 = LeftDoor.localPosition ;
			LV3.y =  L ;
			LeftDoor.localPosition = LV3 ;
			float R = Mathf.Lerp(RightDoor.localPosition.y,-1,Time.deltaTime*10) ;
			Vector3 RV3 = RightDoor.localPosition ;
			RV3.y =   R ;
			RightDoor.localPosition =RV3 ;
		} else {
			float C = Mathf.Lerp(LeftDoor.localPosition.y,0,Time.deltaTime*10) ;
			Vector3 CleanLV3 = LeftDoor.localPosition ;
			CleanLV3.y =  C ;
			LeftDoor.localPosition = CleanLV3 ;
			float D = Mathf.Lerp(RightDoor.localPosition.y,0,Time.deltaTime*10) ;
			Vector3 CleanRV3 = RightDoor.localPosition ;
			CleanRV3.y =  D ;
			RightDoor.localPosition =  CleanRV3 ;
		}
	}



	void UpdateObject () {
		if ( ObjectScript.Enable ) {
			if ( ObjectScript.Active ) SwitchColor (cActive) ;
			else if ( !ObjectScript.UseMechanicActivation ) SwitchColor (cActive) ;
			else SwitchColor (cEnabled) ;

		} else SwitchColor (cDisabled) ;
	}

	void SwitchColor ( int num ) {
		switch ( num ) {
		case 0 :
			SharedMaterial.color = YellowColor ;
			break ;
		case 1 :
			SharedMaterial.color = GreenColor ;
			break ;
		case 2 :
			SharedMaterial.color = RedColor ;
			break ;			
		}
	}


}

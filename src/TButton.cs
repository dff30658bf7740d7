/*
 * Drives a floor button. While a cube or the player presses it, the cap eases down toward
 * DownState; otherwise it eases back up to UpState. Each change of the pressed state goes to the
 * TObject's mechanics, followed by a recolor of the light material: green when active, red when
 * only enabled, gray when disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class TButton : MonoBehaviour {
	float UpState = 0.03f ;
	float DownState = -0.05f ;
	float Speed = 0.25f ;
	public Transform Button ;
	public Transform Base ;
	TObject ObjectScript ;
	Material SharedMaterial ;
	public bool CubePressing ;
	public bool PlayerPressing ;
	public bool Pressed ;
	bool OldPressed ;
	int cActive = 0;   
	int cEnabled = 1;
	int cDisabled = 2;
	Color GrayColor = new Color(0.15f,0.15f,0.15f);
	Color GreenColor = new Color (0f,.85f,0f);
	Color RedColor = Color.red;
    Color StartColor;
    Color EndColor;

	void Start () {
		Pressed = false ;
		OldPressed = false;
		CubePressing = false;
		PlayerPressing = false;
		ObjectScript = (TObject)GetComponent(typeof(TObject)) ;
		// Renderer.materials returns per-renderer instances, whose names end in " (Instance)". If
		// several match, the last one is kept.
		for ( int i = 0; i < Base.renderer.materials.Length ; i++ ) {
			if ( Base.renderer.materials[i].name == "button-light (Instance)" ) SharedMaterial = Base.renderer.materials[i] ;
		}
		UpdateObject() ;

	}

	void Update () {
        if (!CubePressing && !PlayerPressing)
        {
			Pressed = false;
				// Lerping by Time.deltaTime*10 closes about a sixth of the remaining gap per frame
				// at 60 fps, so the cap approaches its target with no fixed end time.
				float B = Mathf.Lerp(Button.localPosition.z,UpState,Time.deltaTime*10) ;
				Vector3 BV3 = Button.transform.localPosition ;
				BV3.z = B ;
				Button.transform.localPosition = BV3 ;
        }
        else
        {
			Pressed = true;
				float B = Mathf.Lerp(Button.localPosition.z,DownState,Time.deltaTime*10) ;
				Vector3 BV3 = Button.transform.localPosition ;
				BV3.z = B ;
				Button.transform.localPosition = BV3 ;
		}

		// Acts only on a change, so TObject is told once per press and once per release.
		if ( OldPressed != Pressed ) {
			OldPressed = Pressed ;
			ObjectScript.MechanicsIsActive = Pressed ;
			ObjectScript.StateUpdate() ;
			UpdateObject() ;
		}

	}



	void UpdateObject () {
		if ( ObjectScript.Enable ) {
            if (ObjectScript.Active) SwitchColor(cActive);
            else SwitchColor(cEnabled);
        } else SwitchColor (cDisabled) ;

		
	}

	void SwitchColor ( int num ) {
		switch ( num ) {
		case 0 :
			SharedMaterial.color = GreenColor ;
			break ;
		case 1 :
			SharedMaterial.color = RedColor ;
			break ;
		case 2 :
			SharedMaterial.color = GrayColor ;
			break ;
		}
	}

}

/*
 * Spawns cubes from Resources prefabs one at a time. GenerateNewCube runs on start, on OnActive,
 * or on CubeDestroyed from a linked DestroyObject, and requests made during a spawn wait in
 * OrderArray. Each spawn can first tag the previous cube "Deleted". It then runs OpenGenerator,
 * which plays the opening and closing animations over 2.5 seconds, clears busy and serves the next
 * queued request.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TCubeGenerator : MonoBehaviour {
	public Transform Base;
	public  bool GenerateAutomaticallyOnStart ;
	public  bool GenerateAutomaticallyOnDestroy ;
	public  bool DestroyOnGenerateNew ;
	public  TObjectKind GenerateObjectKind ;
	TObject ObjectScript ;
	Material SharedMaterial ;
	int cActive = 0;   
	int cEnabled = 1;
	int cDisabled = 2;
	Color YellowColor = new Color(0f,0.85f,0f);
	Color GreenColor = new Color(0f,.85f,0f);
	Color RedColor = Color.red;
	bool busy = false ;
	/// <summary>
	/// Requests queued while busy. Pop takes the most recently pushed one first.
	/// </summary>
	UnityScript.Lang.Array OrderArray ;
	GameObject GeneratedCube ;
	/// <summary>
	/// Kept so the last cube can be found again with GameObject.Find if the reference is lost. The
	/// appended instance ID keeps names from different spawns apart.
	/// </summary>
	string GeneratedCubeName ;

	void Start () {
		ObjectScript = (TObject)GetComponent(typeof(TObject)) ;
		OrderArray = new UnityScript.Lang.Array() ;

		for ( int i = 0; i < Base.renderer.materials.Length ; i++ ) {
			if ( Base.renderer.materials[i].name == "generator-light (Instance)" ) SharedMaterial = Base.renderer.materials[i] ;
		}
		UpdateObject() ;
		if ( GenerateAutomaticallyOnStart ) GenerateNewCube(GenerateObjectKind) ;
	}



	void AddToOrder ( TObjectKind CubeType ){
		OrderArray.Push(CubeType) ;
	}

	void GenerateNewCube ( TObjectKind CubeType ) {
		if (busy) 	{
			AddToOrder(CubeType) ;
		} else {
			// The else belongs to the inner if: with DestroyOnGenerateNew set and no stored name,
			// the reference and name are only reset.
			if ( DestroyOnGenerateNew ) if ( !string.IsNullOrEmpty(GeneratedCubeName) ) {
					if ( !GeneratedCube ) GeneratedCube = GameObject.Find(GeneratedCubeName) ;
					// Tagging the old cube "Deleted" hands it to DestroyObject, which dissolves it
					// and then sends CubeDestroyed back here; that can trigger another spawn if
					// GenerateAutomaticallyOnDestroy is set.
					if ( GeneratedCube && GeneratedCube.tag != "Deleted") GeneratedCube.tag = "Deleted" ;	
				} else {
					GeneratedCube = null ;
					GeneratedCubeName = string.Empty ;	
				}

			busy = true ;
			if ( CubeType == TObjectKind.TCube ){
				GeneratedCube = (GameObject)Instantiate(Resources.Load("FirstOrderGenerated/pfbCompanionCube",typeof(GameObject)),transform.position,transform.rotation) ;
				GeneratedCube.name +="_"+GeneratedCube.GetInstanceID() ;
				GeneratedCubeName = GeneratedCube.name ;
			} else
			if ( CubeType == TObjectKind.TLaserCube ) {
				GeneratedCube = (GameObject)Instantiate(Resources.Load("FirstOrderGenerated/pfbLaserCube",typeof(GameObject)),transform.position,transform.rotation) ;
				GeneratedCube.name +="_"+GeneratedCube.GetInstanceID() ;
				GeneratedCubeName = GeneratedCube.name ;
			} else
			if ( CubeType == TObjectKind.TAngryBird ) {
				GeneratedCube = (GameObject)Instantiate(Resources.Load("FirstOrderGenerated/pfbAngryBird",typeof(GameObject)),transform.position,transform.rotation) ;
				GeneratedCube.name +="_"+GeneratedCube.GetInstanceID() ;
				GeneratedCubeName = GeneratedCube.name ;
			}else {
				print("This object could not be generated") ;
				// An unknown kind generates nothing and leaves the generator free for later requests.
				busy = false ;
				return ;
			}

			if ( GeneratedCube ) {
				DestroyObject DO = (DestroyObject)GeneratedCube.GetComponent("DestroyObject") ;
				// Linking the generator lets the cube's DestroyObject report CubeDestroyed to this
				// object.
				if ( DO ) DO.ParentGenerator = gameObject ;
			}
			StartCoroutine(OpenGenerator()) ;
		}
	}
	
	/// <summary>
	/// busy stays true for the whole 2.5 seconds, so requests that arrive meanwhile are queued and
	/// then served one per cycle through OnGenerate.
	/// </summary>
	IEnumerator OpenGenerator () {
		yield return new WaitForSeconds(1) ;
		animation.Play("opening") ;
		GeneratedCube.SendMessage("Shake",Vector3.up,SendMessageOptions.DontRequireReceiver) ;
		yield return new WaitForSeconds(1) ;
		animation.Play("closing") ;
		yield return new WaitForSeconds(0.5f) ;
		busy = false ;

		OnGenerate()  ;
	}

	void OnGenerate () {
		if ( OrderArray.length > 0 ) GenerateNewCube ((TObjectKind)OrderArray.Pop()) ;
	}

	void CubeDestroyed ( TObjectKind CubeType ) {
		if ( GenerateAutomaticallyOnDestroy) GenerateNewCube(CubeType) ;
	}

	void OnActive () {
		GenerateNewCube(GenerateObjectKind) ;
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

/*
 * For the first second, scales this light's lens flare by its distance to the main camera. After
 * that, it fades the light and the flare together, reaching zero half a second later.
 */
using System;
using UnityEngine;

[Serializable]
public class LightController : MonoBehaviour {
	LensFlare LF;
	Light L ;
	private float time ;
	Camera cam ;
	float bc ;
	float minDistance	= 6 ;
	float maxDistance 	= 15 ;
	float brightness ;

	void Start () {
		L = light ;
		LF = (LensFlare)GetComponent(typeof(LensFlare)) ;
		cam = Camera.main ;
		brightness = LF.brightness ;

	}


	void Update () {
		time += Time.deltaTime ;
		if (time < 1) {
			if ( !LF || !cam ) return ;
			float distance = Vector3.Distance(transform.position,cam.transform.position) ;
			if ( distance <= minDistance ) bc = 1 ;
			else if ( distance >= maxDistance ) bc = 0 ;
			else bc = (maxDistance-distance)/(maxDistance-minDistance) ;
			LF.brightness = brightness*bc ;
		} else {			
			L.intensity = 1-(time-1)*2 ;
			LF.brightness = (1-(time-1)*2)*bc ;
		}
		
	}

}

/*
 * Fades a lens flare and a light each frame, clamped to the range 0 to 1.
 */
using UnityEngine;

[System.Serializable]
public class SparksLightOut : MonoBehaviour {

	 public LensFlare lf;
	 public Transform tr;
	
	public void Start () {
		tr = transform;
		lf = (LensFlare)GetComponent(typeof(LensFlare));
	}
	public void Update () {
		// The flare loses 0.1 per second and the light 1 per second, so from 1 they reach 0 after
		// 10 s and 1 s.
		lf.brightness = Mathf.Clamp01(lf.brightness - Time.deltaTime/10);
		light.intensity = Mathf.Clamp01(light.intensity- Time.deltaTime);
	}
}

using UnityEngine;

[System.Serializable]
public class LightFlareCotroller : MonoBehaviour
{
	private LensFlare LF;
	private Camera cam;
	
	private float bc; // brightness for flare coefficient
	
	private float minDistance = 6f; // min distance, up to which the brightness is 100%
	private float maxDistance = 15f; // max distance, from which the brightness is 0
	
	private float brightness;
	
	public virtual void Start ()
	{
		LF = GetComponent(typeof(LensFlare)) as LensFlare;
		cam = Camera.main;
		
		if (LF)
			brightness = LF.brightness;
	}

	public virtual void Update ()
	{
		// Without a camera or flare nothing is adjusted, and the flare keeps its authored
		// brightness.
		if (!LF || !cam) // if LensFlare or camera is empty, exit
			return;
		
		var distance = Vector3.Distance (transform.position, cam.transform.position); // determine the distance between camera and flare
		
		if (distance <= minDistance)
			bc = 1;
		else
		if (distance >= maxDistance)
			bc = 0;
		else
			bc = (maxDistance -distance) /(maxDistance -minDistance); // calculate the coefficient brightness
		
		// Scales the brightness read in Start, so repeated frames do not compound the change.
		LF.brightness = brightness *bc;	
	}
}

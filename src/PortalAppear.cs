/*
 * Grows a portal from a tiny scale to Size over about 0.29 s, then removes the component.
 * InitAnimation must be called to start it, and passing false skips straight to Size.
 */
using UnityEngine;

[System.Serializable]
public class PortalAppear : MonoBehaviour {

	 public Vector3 Size = new Vector3(0.21f,1,0.35f);
	 public bool EnableAnimation = true;
	 private float time;
	 private bool Initialized;
	 private Vector3 StartSize;

	  public void InitAnimation(bool enabled) {
	  transform.localScale = new Vector3(0.002f, 1, 0.002f);
	  Initialized = true;
	  EnableAnimation = enabled;
		if(!EnableAnimation){
			transform.localScale = Size;
			Destroy(transform.GetComponent("PortalAppear"));
		}
	 }

	public void Start () {
		StartSize=transform.localScale;
	}

	public void Update () {
		if(! Initialized) return;
		// time rises 3.5 per second and is clamped to exactly 1, so the equality check below is
		// reached. The cosine value runs from 1 to 0 with easing; at time 0.5 it is 0.5, halfway
		// between StartSize and Size.
		time = Mathf.Clamp01 (time + Time.deltaTime * 3.5f);
		float value = Mathf.Cos(time * Mathf.PI) * 0.5f + 0.5f;
		
		transform.localScale = Vector3.Lerp(Size, StartSize, value);
		if(time == 1){
			Destroy(transform.GetComponent("PortalAppear"));
		}
	}
}

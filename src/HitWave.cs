/*
 * Expands a nearly flat wave from scale 0.002 to Size over about 0.29 seconds, easing _BumpAmt
 * from 128 down to 0, then destroys its GameObject.
 */
using System;

[System.Serializable]
public class HitWave : UnityEngine.MonoBehaviour
{
	private float Distortion;
	public UnityEngine.Vector3 Size;
	private float time;
	private UnityEngine.Vector3 StartSize;
	
	public HitWave ()
	{
		this.Distortion = 128f;
		this.Size = new UnityEngine.Vector3(0.15f, 1f, 0.3f);
	}

	public virtual void Start (  )
	{
		this.transform.localScale = new UnityEngine.Vector3(0.002f, 1f, 0.002f);
		this.StartSize = this.transform.localScale;
	}

	public virtual void Update (  )
	{
		this.time = UnityEngine.Mathf.Clamp01(this.time + (UnityEngine.Time.deltaTime * 3.5f));
		// The blend goes from 1 to 0, so the scale moves from StartSize to Size while distortion
		// falls from 128 to 0.
		float blend = UnityEngine.Mathf.Cos(this.time * 3.1415927f) * 0.5f + 0.5f;
		this.transform.localScale = UnityEngine.Vector3.Lerp(this.Size, this.StartSize, blend);
		this.transform.renderer.material.SetFloat("_BumpAmt", UnityEngine.Mathf.Lerp(0f, this.Distortion, blend));
		// Clamp01 returns exactly 1, so this test is reached.
		if (this.time == 1) {
			UnityEngine.Object.Destroy(this.transform.gameObject);
		}
	}
}

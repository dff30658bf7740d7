/*
 * Tweens the object's scale from its start value to Size over about 0.29 seconds once
 * InitAnimation has run, then removes this component.
 */
using System;

[System.Serializable]
public class FrameAppear : UnityEngine.MonoBehaviour
{
	public UnityEngine.Vector3 Size;
	private float time;
	public bool EnableAnimation;
	private bool Initialized;
	private UnityEngine.Vector3 StartSize;
	
	public FrameAppear ()
	{
		this.Size = new UnityEngine.Vector3(515.3145f, 30.73787f, 298.2676f);
		this.EnableAnimation = true;
	}

	public virtual void InitAnimation ( bool enabled )
	{
		// StartSize is captured in Start, so this scale becomes the tween origin only when
		// InitAnimation runs before Start.
		this.transform.localScale = new UnityEngine.Vector3(1f, 30.73787f, 0.5f);
		this.Initialized = true;
		this.EnableAnimation = enabled;
		if (!this.EnableAnimation) {
			this.transform.localScale = this.Size;
			UnityEngine.Object.Destroy(this.transform.GetComponent("PortalAppear"));
		}
	}

	public virtual void Start (  )
	{
		this.StartSize = this.transform.localScale;
	}

	public virtual void Update (  )
	{
		if (!this.Initialized) {
			return;
		}
		this.time = UnityEngine.Mathf.Clamp01(this.time + (UnityEngine.Time.deltaTime * 3.5f));
		// Cosine ease: blend is 1 at time 0, giving StartSize, and 0 at time 1, giving Size.
		float blend = UnityEngine.Mathf.Cos(this.time * 3.1415927f) * 0.5f + 0.5f;
		this.transform.localScale = UnityEngine.Vector3.Lerp(this.Size, this.StartSize, blend);
		// Clamp01 yields exactly 1 at the end, so the equality check fires.
		if (this.time == 1) {
			UnityEngine.Object.Destroy(this.transform.GetComponent("FrameAppear"));
		}
	}
}

/*
 * While the beam is switched on, casts a ray along the object's up axis every frame through the
 * Layers mask and keeps the last hit for callers.
 */
using System;
using UnityEngine;

[Serializable]
public class IndustrialPerFrameRaycast : MonoBehaviour
{
	private RaycastHit hitInfo;

	public LayerMask Layers;

	private Transform tr;

	private bool BeamActive;

	public IndustrialPerFrameRaycast()
	{
		// -1 sets every bit, so every layer counts unless it is changed in the Inspector.
		Layers = -1;
	}

	public virtual void Awake()
	{
		tr = transform;
	}

	public virtual void Update()
	{
		if (BeamActive)
		{
			Physics.Raycast(tr.position, tr.up, out hitInfo, float.PositiveInfinity, Layers);
		}
	}

	public virtual RaycastHit GetHitInfo()
	{
		if (!BeamActive)
		{
			hitInfo.distance = 0f;
		}
		return hitInfo;
	}

	public virtual void ForceRaycast()
	{
		if (BeamActive)
		{
			Physics.Raycast(tr.position, tr.up, out hitInfo, float.PositiveInfinity, Layers);
		}
	}

	public virtual void UpdateObject(bool Active)
	{
		BeamActive = Active;
		if (!Active)
		{
			hitInfo.distance = 0f;
		}
	}
}

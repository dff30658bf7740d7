/*
 * Pauses the PlatformMover on the parent while a collider on one of the selected Layers is inside
 * this trigger, and resumes it when such a collider leaves.
 */
using UnityEngine;

[System.Serializable]
public class PlatformStopTrigger : MonoBehaviour
{
	public LayerMask Layers = -1;
	
	private PlatformMover PlatformScript;
	
	public virtual void Start ()
	{
		PlatformScript = transform.parent.GetComponent(typeof(PlatformMover)) as PlatformMover;
	}
	
	public virtual void OnTriggerStay (Collider other)
	{
		int ObjectLayerMask;
		// Layers of -1 sets every bit, so any layer passes. A layer whose bit is clear is ignored.
		ObjectLayerMask = 1 << other.gameObject.layer;
		if ((ObjectLayerMask & Layers.value) == 0)
				return;
		
		PlatformScript.stopIt = true;
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		int ObjectLayerMask;
		ObjectLayerMask = 1 << other.gameObject.layer;
		if ((ObjectLayerMask & Layers.value) == 0)
				return;
		
		PlatformScript.stopIt = true;
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		int ObjectLayerMask;
		ObjectLayerMask = 1 << other.gameObject.layer;
		if ((ObjectLayerMask & Layers.value) == 0)
				return;
		
		PlatformScript.stopIt = false;
	}
}

/*
 * When a collider on layer 10 enters the trigger, its FpsWalker gains whichever portal colors this
 * pickup allows, its gun-showing coroutine starts, and the gun model is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class GunPickup : MonoBehaviour
{
	public GameObject GunModel;
	private FpsWalker FPSScript;
	public bool AllowGreen;
	public bool AllowRed;
	
	public virtual void OnTriggerEnter(  Collider collider)
	{
		// Once GunModel is destroyed this check stops later entries from granting anything.
		if (!GunModel)
			return;
		if ((collider.gameObject.layer == 10))
		{						
			FPSScript = (collider.GetComponent(typeof(FpsWalker)) as FpsWalker);
			FPSScript.AllowGreenPortal = (FPSScript.AllowGreenPortal || AllowGreen);
			FPSScript.AllowRedPortal = (FPSScript.AllowRedPortal || AllowRed);						
			FPSScript.StartCoroutine(FPSScript.ShowGun(true));
			Destroy(GunModel);
		}
	}
}

/*
 * Opens predefined portals by sending MakePortal to the assigned objects. With OpenAfterDelay at
 * zero, this happens once, when a collider on layer 10 enters the trigger. With a positive delay,
 * Update does it once that many seconds have built up.
 */
using System;
using UnityEngine;

[Serializable]
public class PredefinedPortalCreate : MonoBehaviour
{
	public GameObject PredefinedPortal;
	public GameObject SecondPredefinedPortal;
	public float OpenAfterDelay;
	/// <summary>
	/// Set by the first qualifying trigger entry, so later entries do nothing.
	/// </summary>
	private bool MakeItOnce;
	private float Delay;
	public void OnTriggerEnter(Collider collider)
	{
		if (this.OpenAfterDelay != 0f)
		{
			return;
		}
		if (this.MakeItOnce)
		{
			return;
		}
		if ((collider.gameObject.layer == 10) && this.PredefinedPortal)
		{
			this.MakeItOnce = true;
			this.PredefinedPortal.SendMessage("MakePortal", 1);
		}
	}
	public void Update()
	{
		if ((this.OpenAfterDelay > 0f) && (this.Delay < this.OpenAfterDelay))
		{
			this.Delay += Time.deltaTime;
			if (this.Delay >= this.OpenAfterDelay)
			{
				if (this.PredefinedPortal)
				{
					this.PredefinedPortal.SendMessage("MakePortal", 1);
				}
				if (this.SecondPredefinedPortal)
				{
					this.SecondPredefinedPortal.SendMessage("MakePortal", 2);
				}
			}
		}
	}
}

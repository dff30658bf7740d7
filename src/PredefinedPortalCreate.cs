using System;
using UnityEngine;

[Serializable]
public class PredefinedPortalCreate : MonoBehaviour
{
	public GameObject PredefinedPortal;
	public GameObject SecondPredefinedPortal;
	public float OpenAfterDelay;
	private bool MakeItOnce;
	private float Delay;
	/// <summary>
	/// Only used when OpenAfterDelay is 0. It opens the first portal once, when a layer-10 collider
	/// enters.
	/// </summary>
	public void OnTriggerEnter(Collider collider)
	{
		if ((double) this.OpenAfterDelay != 0.0)
		{
			return;
		}
		if (this.MakeItOnce)
		{
			return;
		}
		if (((int) collider.gameObject.layer == 10) && ((bool) this.PredefinedPortal))
		{
			this.MakeItOnce = true;
			this.PredefinedPortal.SendMessage("MakePortal", (object) 1);
		}
	}
	/// <summary>
	/// The delayed path opens both portals once, when the elapsed time first reaches
	/// OpenAfterDelay. Negative delays never fire.
	/// </summary>
	public void Update()
	{
		if (((double) this.OpenAfterDelay > 0.0) && ((double) this.Delay < (double) this.OpenAfterDelay))
		{
			this.Delay += Time.deltaTime;
			if ((double) this.Delay >= (double) this.OpenAfterDelay)
			{
				if ((bool) this.PredefinedPortal)
				{
					this.PredefinedPortal.SendMessage("MakePortal", (object) 1);
				}
				if ((bool) this.SecondPredefinedPortal)
				{
					this.SecondPredefinedPortal.SendMessage("MakePortal", (object) 2);
				}
			}
		}
	}
}

/*
 * Animates a laser cube's glow according to whether Child still exists. While Child exists, three
 * ramps grow toward full: line half-length 0.4, width 1 and light 2. Once Child is gone they
 * shrink to zero, and at zero the LineRenderers on Flares and the Light on InnerLight are switched
 * off. LockLaserCube clears AcceptLaser and destroys Child.
 */
using UnityEngine;

[System.Serializable]
public class TLaserCube : MonoBehaviour
{	
	public GameObject Child;
	public bool AcceptLaser = true;
	public Transform[] Flares;
	public Transform InnerLight;
	
	private bool Enabled;
	private float PositionValue;
	private float WidthValue;
	private float LightValue;
	private float speed = 10f;
	
	public virtual void  LockLaserCube ()
	{
		AcceptLaser = false;
		
		if (Child)
			Destroy (Child);
	}
	
	public virtual void  UnlockLaserCube ()
	{
		AcceptLaser = true;
	}
	
	public virtual void  Update ()
	{
		if (!Child)
		{
			// A destroyed Child tests false, and assigning null drops the stale reference.
			Child = null;
			Enabled = false;
		}
		else
			Enabled = true;
		
		var flareIndex = 0;
		var oldWidthValue = WidthValue;
		if (Enabled)
		{
			flareIndex = 0;
			// Renderers and light are switched on only when starting from a fully faded state.
			if (WidthValue == 0)
			{
				foreach (Transform Flare in Flares)
				{
					LineRenderer Fl = (LineRenderer)Flare.GetComponent(typeof(LineRenderer));
					Fl.enabled = true;
				}
				
				Light ILight = (Light)InnerLight.GetComponent(typeof(Light));
				ILight.enabled = true;
			}
			
			// With speed 10 all three ramps take 0.1 s: 0.4 at 4 per second, 1 at 10 per second
			// and 2 at 20 per second, so they reach their limits together.
			PositionValue = Mathf.Clamp (PositionValue + speed *Time.deltaTime *0.4f, 0, 0.4f);
			WidthValue = Mathf.Clamp (WidthValue + speed *Time.deltaTime *1, 0, 1);
			LightValue = Mathf.Clamp (LightValue + speed *Time.deltaTime *2, 0, 2);
		}
		else
		{
			flareIndex = 0;
			PositionValue = Mathf.Clamp (PositionValue - speed *Time.deltaTime *0.4f, 0, 0.4f);
			WidthValue = Mathf.Clamp (WidthValue - speed *Time.deltaTime *1, 0, 1);
			LightValue = Mathf.Clamp (LightValue - speed *Time.deltaTime *2, 0, 2);
			
			if (WidthValue == 0)
			{
				foreach (Transform Flare in Flares)
				{
					LineRenderer Fl = (LineRenderer)Flare.GetComponent(typeof(LineRenderer));
					Fl.enabled = false;
				}
				
				Light ILight = (Light)InnerLight.GetComponent(typeof(Light));
				ILight.enabled = false;
			}
		}
		
		// Geometry is rewritten only while a fade is in progress, the frame that reaches full or
		// zero included; once the fade finishes, the last values are kept.
		if (Enabled && oldWidthValue < 1 || !Enabled && oldWidthValue > 0)
		{
			flareIndex = 0;
			foreach (Transform Flare in Flares)
			{
				LineRenderer Fl = (LineRenderer)Flare.GetComponent(typeof(LineRenderer));
				flareIndex++;
				
				// The first three flares lie along x, y and z. Any further flare only has its
				// width updated.
				switch (flareIndex)
				{
					case 1: //x
						Fl.SetPosition(0, new Vector3(PositionValue, 0, 0));
						Fl.SetPosition(1, new Vector3(-PositionValue, 0, 0));
						break;
					case 2: //y
						Fl.SetPosition(0, new Vector3(0, PositionValue, 0));
						Fl.SetPosition(1, new Vector3(0, -PositionValue, 0));
						break;
					case 3: //z
						Fl.SetPosition(0, new Vector3(0, 0, PositionValue));
						Fl.SetPosition(1, new Vector3(0, 0, -PositionValue));
						break;
				}
				
				Fl.SetWidth (WidthValue, WidthValue);
			}
			
			Light ILight = (Light)InnerLight.GetComponent(typeof(Light));
			ILight.intensity = LightValue;
		}
	}
}

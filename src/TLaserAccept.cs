/*
 * Turns laser hits into activation of the TObject on the same object. Each Lightened call arms a
 * short timer. While the timer runs, Update keeps the acceptor active, raises the inner light and
 * spins the rotating part. Each change of state is reported to TObject through MechanicsIsActive
 * and StateUpdate. UpdateObject colours a shared material from TObject's Enable and Active flags.
 */
using UnityEngine;

[System.Serializable]
public class TLaserAccept : MonoBehaviour
{
	private float ActivationTime;
	private bool Active;
	private bool oldActive;
	private TObject ObjectScript;
	public GameObject Lightening;
	public GameObject InnerLight;
	public GameObject RotatePart;
	private float RotationAngle;
	private float RotateSpeed;
	
	private Material SharedMaterial;
	
	private Color GrayColor = new Color (0.15f, 0.15f, 0.15f);
	private Color GreenColor = new Color (0, 0.85f, 0);
	private Color RedColor = Color.red;

	private int cActive = 0;
	private int cEnabled = 1;
	private int cDisabled = 2;
	
	public virtual void Start ()
	{
		ObjectScript = GetComponent(typeof(TObject)) as TObject;
		
		// find shared material
		var Materials = Lightening.renderer.materials;
		for (var i=0; i<Materials.Length; i++)
		{
			if (Materials[i].name == "Lightening-Material (Instance)")
			{
				SharedMaterial = Lightening.renderer.materials[i];
			}
		}
		
		UpdateObject ();
	}
	
	public virtual void Lightened()
    {
		// The laser must call this again within 0.1 s to stay active, which is about six frames at
		// 60 frames per second.
		ActivationTime = 0.1f;
	}
 
	public virtual void  Update ()
	{
		if (ActivationTime > 0)
		{
			Active = true;
			RotationAngle = Time.deltaTime *400;
			// timer
			ActivationTime = Mathf.Clamp01 (ActivationTime -Time.deltaTime);
			
			if (InnerLight)
			{
				InnerLight.light.intensity = Mathf.Clamp (InnerLight.light.intensity + Time.deltaTime *20, 0, 5); //somre ugly hardcode
			}
			
			if (oldActive != Active)
			{
				oldActive = Active;
				
				ObjectScript.MechanicsIsActive = Active;
				ObjectScript.StateUpdate ();
			}
		}
		
		if (ActivationTime == 0)
		{
			Active = false;
			RotationAngle = 0;
			
			if (InnerLight)
			{
				InnerLight.light.intensity = Mathf.Clamp (InnerLight.light.intensity - Time.deltaTime *20, 0, 5); //somre ugly hardcode
			}
			
			if (oldActive != Active)
			{
				oldActive = Active;
				
				ObjectScript.MechanicsIsActive = Active;
				ObjectScript.StateUpdate ();
			}
		}
		
		if (RotatePart)
		{
			// RotationAngle is a target in degrees per frame (delta time times 400). RotateSpeed
			// eases toward it, so the part spins up and coasts down.
			RotateSpeed = Mathf.Lerp (RotateSpeed, RotationAngle, Time.deltaTime *2);
			RotatePart.transform.Rotate (0, 0, RotateSpeed);
		}
	}
	
	public virtual void UpdateObject ()
	{
		if (ObjectScript.Enable)
		{
			if (ObjectScript.Active)
				SwitchColor (cActive);
			else
				SwitchColor (cEnabled);
		}
		else
		{
			SwitchColor (cDisabled);
		}
	}
	
	public virtual void SwitchColor (int num)
	{
		if (num == cActive)
			SharedMaterial.color = GreenColor; // active color
		else
		if (num == cEnabled)
			SharedMaterial.color = RedColor; // disabled but enabled
		else
		if (num == cDisabled)
			SharedMaterial.color = GrayColor; // close color
	}
}

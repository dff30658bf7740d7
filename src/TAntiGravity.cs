/*
 * Drives an antigravity device from its TObject state. It colours a light material, tells the Ray
 * child to switch its beam on or off, and spins the tube, a rotating part and any teleported tube.
 * Start must run before UpdateObject, because Start finds the TObject, the Ray child and the
 * material. StateUpdate recomputes Invert and calls UpdateObject only when the value changes.
 */
using System;
using UnityEngine;

[Serializable]
public class TAntiGravity : MonoBehaviour
{
	public Transform MeshBase;

	public Transform Center;

	public GameObject Tube;

	public GameObject TelepotedTube;

	public GameObject RotatePart;

	private TObject ObjectScript;

	private Material SharedMat;

	public GameObject[] InvertingObjects;

	public bool Invert;

	private bool OldInvert;

	private int cActive;

	private int cEnabled;

	private int cDisabled;

	private int cInvert;

	private GameObject StartingBeam;

	private Color GreenColor;

	private Color GrayColor;

	private Color YellowColor;

	private Material SharedMaterial;

	private float RotationAngle;

	private float RotateSpeed;

	public TAntiGravity()
	{
		cEnabled = 1;
		cDisabled = 2;
		cInvert = 4;
		GreenColor = new Color(0f, 0.85f, 0f, 1f);
		GrayColor = new Color(0.15f, 0.15f, 0.15f, 1f);
		YellowColor = Color.yellow;
	}

	public virtual void Start()
	{
		ObjectScript = (TObject)GetComponent(typeof(TObject));
		StartingBeam = transform.Find("Ray").gameObject;
		for (int i = 0; i < MeshBase.renderer.materials.Length; i++)
		{
			// materials returns per-renderer instances whose names end in " (Instance)". If
			// several match, the last one wins.
			if (MeshBase.renderer.materials[i].name == "antigrav-light (Instance)")
			{
				SharedMaterial = MeshBase.renderer.materials[i];
			}
		}
		UpdateObject();
	}

	public virtual void Update()
	{
		if (ObjectScript.Enable)
		{
			if (ObjectScript.Active)
			{
				// Target spin of 40 degrees per second, reversed when not active: about 0.67
				// degrees per frame at 60 fps.
				RotationAngle = -Time.deltaTime * 40f;
			}
			else
			{
				RotationAngle = Time.deltaTime * 40f;
			}
		}
		else
		{
			RotationAngle = 0f;
		}
		// Eases toward the target by closing deltaTime*2 of the gap each frame (about 3% at 60
		// fps), so starts and stops ramp smoothly.
		RotateSpeed = Mathf.Lerp(RotateSpeed, RotationAngle, Time.deltaTime * 2f);
		Tube.transform.Rotate(0f, -RotateSpeed, 0f);
		RotatePart.transform.Rotate(0f, 0f, -RotateSpeed);
		if (TelepotedTube)
		{
			TelepotedTube.transform.Rotate(0f, -RotateSpeed, 0f);
		}
	}

	public virtual void UpdateObject()
	{
		if (ObjectScript.Enable)
		{
			SwitchColor(cEnabled);
			StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			SwitchColor(cDisabled);
			StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void SwitchColor(int num)
	{
		if (num == cActive)
		{
			SharedMaterial.color = YellowColor;
		}
		else if (num == cEnabled)
		{
			SharedMaterial.color = GreenColor;
		}
		else if (num == cDisabled)
		{
			SharedMaterial.color = GrayColor;
		}
	}

	public virtual bool GetInvertingState()
	{
		// With no linked objects the Inspector value stands. Otherwise the result is true only
		// when every linked TObject is Active.
		if (InvertingObjects.Length == 0)
		{
			return Invert;
		}
		for (int i = 0; i < InvertingObjects.Length; i++)
		{
			if (!((TObject)InvertingObjects[i].GetComponent(typeof(TObject))).Active)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void StateUpdate()
	{
		Invert = GetInvertingState();
		if (Invert != OldInvert)
		{
			OldInvert = Invert;
			UpdateObject();
		}
	}
}

/*
 * Keeps a reflected copy of an object at a second portal. Init on the original (Clone false)
 * builds the portal-to-portal transform and instantiates a copy marked as the clone, with the
 * portals swapped. Update on the original moves the copy only when the original's pose changes.
 * Meanwhile the copy nudges itself 0.001 along its up on alternate frames. Init on the copy
 * reports it to Device through CreateTeleportedStuff.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ModifiedSystemScript : MonoBehaviour
{
	public Transform Portal;

	public Transform otherPortal;

	public GameObject Device;

	public bool Clone;

	public Transform ClonedObject;

	public bool Inited;

	/// <summary>
	/// Matrix4x4.zero marks the transform as not yet built.
	/// </summary>
	private Matrix4x4 reflection;

	private Quaternion rotate;

	private Quaternion AxeRotation;

	private Quaternion ObjectRotation;

	private ModifiedSystemScript MOS;

	private bool UpDown;

	/// <summary>
	/// Forces one copy update after each rebuild, even if the original has not moved.
	/// </summary>
	private bool FirstTime;

	private Vector3 OldPosition;

	private Quaternion OldRotation;

	public ModifiedSystemScript()
	{
		reflection = Matrix4x4.zero;
		OldPosition = Vector3.zero;
		OldRotation = Quaternion.identity;
	}

	public virtual void Init()
	{
		if (!Clone)
		{
			// The original always rebuilds the transform here, then spawns the copy at the
			// reflected position.
			InitReflectionMatrixAndOtherStuff();
			Vector3 position = reflection.MultiplyPoint(transform.position);
			Transform clonedTransform = (Transform)Instantiate(transform, position, ObjectRotation * transform.rotation);
			MOS = (ModifiedSystemScript)clonedTransform.GetComponent("ModifiedSystemScript");
			MOS.Clone = true;
			MOS.Portal = otherPortal;
			MOS.otherPortal = Portal;
			ClonedObject = clonedTransform;
			Inited = true;
		}
		else
		{
			Inited = true;
			Device.SendMessage("CreateTeleportedStuff", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Update()
	{
		if (!Clone)
		{
			if (ClonedObject && otherPortal)
			{
				if (reflection == Matrix4x4.zero)
				{
					InitReflectionMatrixAndOtherStuff();
				}
				// The pose is recomputed only on the first frame after a rebuild or when the
				// position or rotation has changed.
				if (FirstTime || OldPosition != transform.position || OldRotation != transform.rotation)
				{
					ClonedObject.position = reflection.MultiplyPoint3x4(transform.position);
					ClonedObject.transform.rotation = ObjectRotation * transform.rotation;
					FirstTime = false;
					OldPosition = transform.position;
					OldRotation = transform.rotation;
				}
			}
		}
		else
		{
			// Up one frame, down the next, so the copy returns to its start every two frames: y,
			// y+0.001, y.
			if (UpDown)
			{
				transform.position = transform.position + transform.up * 0.001f;
			}
			else
			{
				transform.position = transform.position - transform.up * 0.001f;
			}
			UpDown = !UpDown;
		}
	}

	/// <summary>
	/// Same steps as ModifiedObjectScript's version, but with no 0.005 lift at either portal and no
	/// crossing plane.
	/// </summary>
	public virtual void InitReflectionMatrixAndOtherStuff()
	{
		FirstTime = true;
		Matrix4x4 reflectionVertical = CalculateReflectionMatrix(new Vector4(Portal.up.x, Portal.up.y, Portal.up.z, 0f));
		Matrix4x4 reflectionHorizontal = CalculateReflectionMatrix(new Vector4(Portal.right.x, Portal.right.y, Portal.right.z, 0f));
		rotate = otherPortal.rotation * Quaternion.Inverse(Portal.rotation);
		AxeRotation = Quaternion.AngleAxis(180f, Portal.forward);
		ObjectRotation = rotate * AxeRotation;
		reflection = Matrix4x4.TRS(otherPortal.position, Quaternion.identity, new Vector3(1f, 1f, 1f));
		reflection *= Matrix4x4.TRS(new Vector3(0f, 0f, 0f), rotate, new Vector3(1f, 1f, 1f));
		reflection *= reflectionVertical * reflectionHorizontal;
		reflection *= Matrix4x4.TRS(-Portal.position, Quaternion.identity, new Vector3(1f, 1f, 1f));
	}

	/// <summary>
	/// Same plane reflection as in ModifiedObjectScript. With offset 0, only the 3x3 part differs
	/// from identity.
	/// </summary>
	public virtual UnityEngine.Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
	{
		Matrix4x4 result = default(Matrix4x4);
		result.m00 = 1f - 2f * plane[0] * plane[0];
		result.m01 = -2f * plane[0] * plane[1];
		result.m02 = -2f * plane[0] * plane[2];
		result.m03 = -2f * plane[3] * plane[0];
		result.m10 = -2f * plane[1] * plane[0];
		result.m11 = 1f - 2f * plane[1] * plane[1];
		result.m12 = -2f * plane[1] * plane[2];
		result.m13 = -2f * plane[3] * plane[1];
		result.m20 = -2f * plane[2] * plane[0];
		result.m21 = -2f * plane[2] * plane[1];
		result.m22 = 1f - 2f * plane[2] * plane[2];
		result.m23 = -2f * plane[3] * plane[2];
		result.m30 = 0f;
		result.m31 = 0f;
		result.m32 = 0f;
		result.m33 = 1f;
		return result;
	}

	public virtual void OnDestroy()
	{
		// Any instance holding a live ClonedObject destroys it immediately.
		if (ClonedObject && ClonedObject.gameObject)
		{
			DestroyImmediate(ClonedObject.gameObject);
		}
	}
}

/*
 * Keeps a mirrored copy of a physics object at a second portal while the object passes through the
 * first, and swaps the two once the object crosses the portal plane. Init, run on the original
 * (Clone false), builds the portal-to-portal transform and instantiates the copy. It also stops
 * collisions between the original and the copy, and switches both to masked shaders while
 * recording the old shader names. Update then places the copy at the reflected pose each frame.
 * When the original passes behind the plane, Update hands the original role, velocity and layers
 * to the copy.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ModifiedObjectScript : MonoBehaviour
{
	public Transform Portal;

	public bool Clone;

	public Transform otherPortal;

	public Transform ClonedObject;

	/// <summary>
	/// Portal-to-portal point transform. Matrix4x4.zero means it has not been built yet, and Init
	/// and Update test for that before building it.
	/// </summary>
	private Matrix4x4 reflection;

	private Quaternion rotate;

	private Quaternion AxeRotation;

	/// <summary>
	/// Turns the object's rotation into the copy's rotation: a half turn about Portal.forward
	/// followed by the portal-to-portal rotation.
	/// </summary>
	private Quaternion ObjectRotation;

	/// <summary>
	/// Plane through Portal with normal Portal.up, pushed 0.008 along that normal. An object whose
	/// position falls on its negative side has crossed.
	/// </summary>
	private Plane PortalPlane;

	/// <summary>
	/// Pure rotation with no translation, so MultiplyPoint on it only rotates a velocity vector.
	/// </summary>
	private Matrix4x4 tmpVelocityRotationMatrix;

	private ModifiedObjectScript MOS;

	private Vector3 newVelocity;

	/// <summary>
	/// Speed floor given to objects leaving between two tilted portals, and the angle in degrees
	/// that sets when it applies; see Update.
	/// </summary>
	private int MinPortalOutgoingSpeed;

	private int PortalAngle;

	private Collider colliderObj;

	private Collider clnColliderObj;

	private Array ChildrenRenderer;

	public Array ChildrenColliders;

	/// <summary>
	/// Original shader name per material, keyed by renderer instance id, "|", and material instance
	/// id. OnDestroy reads it to undo the masking.
	/// </summary>
	public Hashtable Shaders;

	public ModifiedObjectScript()
	{
		reflection = Matrix4x4.zero;
		MinPortalOutgoingSpeed = 8;
		PortalAngle = 70;
	}

	/// <summary>
	/// For example, "Diffuse" with tag "Portal1" gives "Portal/Masked/Diffuse Portal 1"; any other
	/// tag gives the "Portal 2" variant.
	/// </summary>
	public virtual string GetMaskedShader(string ShaderName, string PortalTag)
	{
		string maskedShader = "Portal/Masked/" + ShaderName;
		if (PortalTag == "Portal1")
		{
			maskedShader += " Portal 1";
		}
		else
		{
			maskedShader += " Portal 2";
		}
		return maskedShader;
	}

	/// <summary>
	/// Layers 9 and 11 are the two layers Update moves a crossing pair between.
	/// </summary>
	private static bool IsPortalLayer(GameObject layerObject)
	{
		return layerObject.layer == 9 || layerObject.layer == 11;
	}

	/// <summary>
	/// An instance with Clone set only sends LockLaserCube. If a copy already exists, only the
	/// original's own shaders are masked again.
	/// </summary>
	public virtual void Init()
	{
		transform.SendMessage("LockLaserCube", null, SendMessageOptions.DontRequireReceiver);
		if (!Clone)
		{
			if (reflection == Matrix4x4.zero)
			{
				InitReflectionMatrixAndOtherStuff();
			}
			Vector3 position = reflection.MultiplyPoint(transform.position);
			ChildrenColliders = (Array)GetComponentsInChildren(typeof(Collider));
			// Portal-layer colliders become triggers while the clone is spawned, so the copy
			// appearing at the mirrored position does not push against the original; they are set
			// back to solid below. An object that already has its clone keeps them solid.
			foreach (Collider childCollider in ChildrenColliders)
			{
				if (!ClonedObject && IsPortalLayer(childCollider.gameObject))
				{
					childCollider.isTrigger = true;
				}
			}
			if (!ClonedObject)
			{
				ClonedObject = (Transform)Instantiate(transform, position, ObjectRotation * transform.rotation);
				ClonedObject.gameObject.layer = 9;
				MOS = (ModifiedObjectScript)ClonedObject.GetComponent("ModifiedObjectScript");
				MOS.ChildrenColliders = (Array)MOS.GetComponentsInChildren(typeof(Collider));
				// Each pair of portal-layer colliders, one from each object, ignores the other,
				// and the copy's side goes to layer 9. With n and m such colliders this makes n
				// times m calls.
				foreach (Collider childCollider in ChildrenColliders)
				{
					foreach (Collider clonedCollider in MOS.ChildrenColliders)
					{
						GameObject colliderObject = childCollider.gameObject;
						GameObject clonedColliderObject = clonedCollider.gameObject;
						if (IsPortalLayer(colliderObject) && IsPortalLayer(clonedColliderObject))
						{
							clonedColliderObject.layer = 9;
							Physics.IgnoreCollision(childCollider, clonedCollider);
						}
					}
				}
				// Both sides are reset because the copy was instantiated while the original's
				// colliders were still triggers.
				foreach (Collider childCollider in ChildrenColliders)
				{
					if (IsPortalLayer(childCollider.gameObject))
					{
						childCollider.isTrigger = false;
					}
				}
				foreach (Collider clonedCollider in MOS.ChildrenColliders)
				{
					if (IsPortalLayer(clonedCollider.gameObject))
					{
						clonedCollider.isTrigger = false;
					}
				}
				// The copy gets the portals swapped, points back at this object, and is kinematic
				// because Update sets its pose directly.
				MOS.Clone = true;
				MOS.Portal = otherPortal;
				MOS.otherPortal = Portal;
				MOS.ClonedObject = transform;
				ClonedObject.rigidbody.isKinematic = true;
				MOS.ChildrenRenderer = (Array)ClonedObject.GetComponentsInChildren(typeof(Renderer));
				MOS.Shaders = new Hashtable();
				// The copy sits at otherPortal, so its materials take that portal's mask.
				foreach (Renderer clonedRenderer in MOS.ChildrenRenderer)
				{
					Material[] materials = clonedRenderer.materials;
					for (int i = 0; i < materials.Length; i++)
					{
						string name = materials[i].shader.name;
						materials[i].name = materials[i].name.Substring(0, materials[i].name.IndexOf("(Instance)") + 10);
						string key = clonedRenderer.GetInstanceID() + "|" + materials[i].GetInstanceID();
						// Only the first shader name seen for a key is kept.
						if (!MOS.Shaders.ContainsKey(key))
						{
							MOS.Shaders.Add(key, name);
						}
						materials[i].shader = Shader.Find(GetMaskedShader(name, otherPortal.tag));
					}
				}
				ClonedObject.SendMessage("Magnetize", null, SendMessageOptions.DontRequireReceiver);
				ClonedObject.SendMessage("LockLaserCube", null, SendMessageOptions.DontRequireReceiver);
				ClonedObject.SendMessage("LeaveObject", Vector3.zero, SendMessageOptions.DontRequireReceiver);
			}
			// The original's own materials take the mask of Portal, the portal it is entering.
			ChildrenRenderer = (Array)GetComponentsInChildren(typeof(Renderer));
			Shaders = new Hashtable();
			foreach (Renderer childRenderer in ChildrenRenderer)
			{
				Material[] materials2 = childRenderer.materials;
				for (int i = 0; i < materials2.Length; i++)
				{
					string name2 = materials2[i].shader.name;
					string key = childRenderer.GetInstanceID() + "|" + materials2[i].GetInstanceID();
					if (!Shaders.ContainsKey(key))
					{
						Shaders.Add(key, name2);
					}
					materials2[i].shader = Shader.Find(GetMaskedShader(name2, Portal.tag));
				}
			}
		}
	}

	public virtual void LeaveClonedObject()
	{
		if (!Clone && ClonedObject)
		{
			ClonedObject.SendMessage("LeaveObject", Vector3.zero, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Runs just before the roles swap. If the copy's DragObject has a Holder, the copy is told to
	/// recalculate its handler against portal 1 for a Portal1 tag, otherwise 2.
	/// </summary>
	public virtual void DoDragScriptWork()
	{
		SendMessage("SetParamsToClone", ClonedObject.gameObject, SendMessageOptions.DontRequireReceiver);
		DragObject dragObject = (DragObject)ClonedObject.GetComponent("DragObject");
		if (dragObject && dragObject.Holder)
		{
			if (Portal.CompareTag("Portal1"))
			{
				ClonedObject.SendMessage("RecalculateHandlerToPortal", 1, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				ClonedObject.SendMessage("RecalculateHandlerToPortal", 2, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual void Update()
	{
		if (!Clone && ClonedObject)
		{
			if (otherPortal)
			{
				if (reflection == Matrix4x4.zero)
				{
					InitReflectionMatrixAndOtherStuff();
				}
				ClonedObject.position = reflection.MultiplyPoint3x4(transform.position);
				ClonedObject.rotation = ObjectRotation * transform.rotation;
				ClonedObject.localScale = transform.localScale;
			}
			// GetSide is false once the position is behind PortalPlane; from here the copy becomes
			// the original and this object becomes the copy.
			if (!PortalPlane.GetSide(transform.position))
			{
				if (!Portal || !otherPortal)
				{
					return;
				}
				DoDragScriptWork();
				Clone = true;
				// Names are swapped so the object now acting as original keeps the original's
				// name.
				string ownName = name;
				name = ClonedObject.name;
				rigidbody.isKinematic = true;
				ClonedObject.name = ownName;
				MOS = null;
				MOS = (ModifiedObjectScript)ClonedObject.GetComponent("ModifiedObjectScript");
				if (MOS)
				{
					MOS.ClonedObject = transform;
					MOS.Clone = false;
				}
				ClonedObject.rigidbody.isKinematic = false;
				newVelocity = rigidbody.velocity;
				// If both portals face more than PortalAngle (70) degrees from world up and their
				// up is within 90 degrees of it, a slower object is raised to 8 in the same
				// direction. For example, speed 3 becomes 8, while a zero velocity stays zero.
				if (Vector3.Angle(Vector3.up, Portal.forward) > PortalAngle && Vector3.Angle(Vector3.up, Portal.up) <= 90f && Vector3.Angle(Vector3.up, otherPortal.forward) > PortalAngle && Vector3.Angle(Vector3.up, otherPortal.up) <= 90f && newVelocity.magnitude < MinPortalOutgoingSpeed)
				{
					newVelocity = newVelocity.normalized * MinPortalOutgoingSpeed;
				}
				// The velocity is rotated into the other portal's frame and scaled by 0.95, so the
				// boosted 8 leaves as 7.6. Angular velocity is rotated without scaling.
				ClonedObject.rigidbody.velocity = tmpVelocityRotationMatrix.MultiplyPoint(newVelocity * 0.95f);
				ClonedObject.rigidbody.angularVelocity = tmpVelocityRotationMatrix.MultiplyPoint(rigidbody.angularVelocity);
				// The old original moves to layer 9 and the new original to layer 11, both on the
				// roots and on their portal-layer collider objects.
				gameObject.layer = 9;
				foreach (Collider childCollider in ChildrenColliders)
				{
					GameObject colliderObject = childCollider.gameObject;
					if (IsPortalLayer(colliderObject))
					{
						colliderObject.layer = 9;
					}
				}
				ClonedObject.gameObject.layer = 11;
				foreach (Collider clonedCollider in MOS.ChildrenColliders)
				{
					GameObject clonedColliderObject = clonedCollider.gameObject;
					if (IsPortalLayer(clonedColliderObject))
					{
						clonedColliderObject.layer = 11;
					}
				}
				DestroyImmediate((AntiGravityIT)ClonedObject.GetComponent(typeof(AntiGravityIT)));
				DestroyImmediate((AntiGravityIT)GetComponent(typeof(AntiGravityIT)));
			}
		}
	}

	/// <summary>
	/// Only the owning original destroys the copy and restores the shaders of renderers still
	/// alive. Every instance undoes the LockLaserCube sent in Init.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (!Clone && ClonedObject)
		{
			DestroyImmediate(ClonedObject.gameObject);
			foreach (Renderer childRenderer in ChildrenRenderer)
			{
				if (childRenderer)
				{
					Material[] materials = childRenderer.materials;
					for (int i = 0; i < materials.Length; i++)
					{
						string key = childRenderer.GetInstanceID() + "|" + materials[i].GetInstanceID();
						materials[i].shader = Shader.Find((string)Shaders[key]);
					}
				}
			}
			foreach (Collider childCollider in ChildrenColliders)
			{
				InsideIT insideIT = (InsideIT)childCollider.gameObject.GetComponent("InsideIT");
				if (insideIT)
				{
					Destroy(insideIT);
				}
			}
		}
		transform.SendMessage("UnlockLaserCube", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Applied right to left: move Portal, lifted 0.005 along its up, to the origin, then reflect
	/// across the planes normal to Portal.up and Portal.right. Next apply the portal-to-portal
	/// rotation and move to otherPortal, lifted 0.005 along its own up. The two reflections across
	/// perpendicular planes equal the half turn about Portal.forward that AxeRotation applies to
	/// orientations.
	/// </summary>
	public virtual void InitReflectionMatrixAndOtherStuff()
	{
		Matrix4x4 reflectionVertical = CalculateReflectionMatrix(new Vector4(Portal.up.x, Portal.up.y, Portal.up.z, 0f));
		Matrix4x4 reflectionHorizontal = CalculateReflectionMatrix(new Vector4(Portal.right.x, Portal.right.y, Portal.right.z, 0f));
		rotate = otherPortal.rotation * Quaternion.Inverse(Portal.rotation);
		AxeRotation = Quaternion.AngleAxis(180f, Portal.forward);
		ObjectRotation = rotate * AxeRotation;
		reflection = Matrix4x4.TRS(otherPortal.position + otherPortal.up * 0.005f, Quaternion.identity, new Vector3(1f, 1f, 1f));
		reflection *= Matrix4x4.TRS(new Vector3(0f, 0f, 0f), rotate, new Vector3(1f, 1f, 1f));
		reflection *= reflectionVertical * reflectionHorizontal;
		reflection *= Matrix4x4.TRS(-(Portal.position + Portal.up * 0.005f), Quaternion.identity, new Vector3(1f, 1f, 1f));
		PortalPlane = new Plane(Portal.up, Portal.position + Portal.up * 0.008f);
		tmpVelocityRotationMatrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), ObjectRotation, new Vector3(1f, 1f, 1f));
	}

	/// <summary>
	/// Builds the reflection I - 2nn^T for unit normal n=(x,y,z) and offset w, with translation
	/// column -2wn. For n=(0,1,0) and w=0 the result is diag(1,-1,1,1), which flips y. Callers pass
	/// w=0.
	/// </summary>
	public virtual Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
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

	/// <summary>
	/// Replaces the current velocity with twice vec.
	/// </summary>
	public virtual void PushOut(Vector3 vec)
	{
		rigidbody.velocity = vec * 2f;
	}
}

/*
 * Runs one antigravity beam segment. Each frame it sizes Tube and Zone to the raycast distance and
 * tracks what the beam ends on. A hit on layer 4 puts it in teleport mode, where a small end box
 * sits on Portal_Shadow_Main and follows the hit point. Any other hit stores the target itself.
 * CreateTeleportedStuff clones the whole beam at a box, so beams chain: each clone knows its start
 * box and each parent holds its clone as Child. Switching off or destroying a beam removes its end
 * box and its clone.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(IndustrialPerFrameRaycast))]
public class TAntiGravityBeam : MonoBehaviour
{
	private int cUnknown;

	private int cTeleport;

	private int cNone;

	private IndustrialPerFrameRaycast raycast;

	private float LastDistance;

	public GameObject Child;

	public GameObject StartObject;

	public GameObject EndObject;

	public int StartType;

	public int EndType;

	private int cTeleportLy;

	public int EndObjectID;

	private bool BeamActive;

	private GameObject Box;

	private Transform Tube;

	private Transform Zone;

	private Material SharedMaterial;

	private Vector3 LastPos;

	public TAntiGravityBeam()
	{
		// Kinds of end and start: unknown is -1, none is 1, and cTeleport keeps its default of 0.
		cUnknown = -1;
		cNone = 1;
		LastDistance = -1f;
		StartType = cNone;
		EndType = cUnknown;
		cTeleportLy = 4;
	}

	public virtual void Start()
	{
		raycast = GetComponent<IndustrialPerFrameRaycast>();
		Tube = transform.Find("Tube");
		Zone = transform.Find("Zone");
		SharedMaterial = Tube.renderer.material;
	}

	public virtual void UpdateObject(bool Active)
	{
		BeamActive = Active;
	}

	public virtual void DestroyChild()
	{
		if (Child)
		{
			UnityEngine.Object.DestroyImmediate(Child);
		}
	}

	public virtual void DestroyOldTeleportingBox()
	{
		if (EndObject && EndType == cTeleport)
		{
			UnityEngine.Object.DestroyImmediate(EndObject);
		}
	}

	public virtual void OnDestroy()
	{
		if (StartType == cTeleport && StartObject)
		{
			UnityEngine.Object.Destroy(StartObject);
		}
		DestroyOldTeleportingBox();
		DestroyChild();
	}

	public virtual void AssignTeleportBox()
	{
		if (!EndObject)
		{
			// The box is created only once, and later calls just move it to the current hit.
			EndObject = new GameObject(transform.name + "_box_" + Mathf.Round(UnityEngine.Random.value * 100f));
			EndObject.layer = 2;
			EndObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			EndObject.AddComponent(typeof(BoxCollider));
			Rigidbody rigidbody = (Rigidbody)EndObject.AddComponent(typeof(Rigidbody));
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
			ModifiedSystemScript modifiedSystemScript = null;
			modifiedSystemScript = EndObject.AddComponent("ModifiedSystemScript") as ModifiedSystemScript;
			modifiedSystemScript.Device = gameObject;
		}
		RaycastHit hitInfo = raycast.GetHitInfo();
		EndObject.transform.position = hitInfo.point + transform.up * 0.05f;
		EndObject.transform.rotation = transform.rotation;
	}

	public virtual void MoveTeleportBox(Vector3 pnt)
	{
		if (EndObject && LastPos != pnt)
		{
			EndObject.transform.position = pnt + transform.up * 0.05f;
			EndObject.transform.rotation = transform.rotation;
			LastPos = pnt;
		}
	}

	public virtual void SetRayProperties(float size)
	{
		if (!(LastDistance != size))
		{
			return;
		}
		Vector3 tubePosition = Tube.localPosition;
		tubePosition.y = size / 2f;
		Tube.localPosition = tubePosition;
		Vector3 tubeScale = Tube.localScale;
		tubeScale.y = size / 2f;
		Tube.localScale = tubeScale;
		Vector3 zonePosition = Zone.localPosition;
		zonePosition.y = size / 2f;
		Zone.localPosition = zonePosition;
		Vector3 zoneScale = Zone.localScale;
		zoneScale.y = size / 2f;
		Zone.localScale = zoneScale;
		SharedMaterial.mainTextureScale = new Vector2(1f, size / 2f);
		LastDistance = size;
	}

	public virtual void Update()
	{
		if (!BeamActive)
		{
			// The box is destroyed while EndType still says teleport, before the reset below. The
			// reverse order would leave it in place.
			DestroyOldTeleportingBox();
			DestroyChild();
			EndType = cUnknown;
			EndObject = null;
			SetRayProperties(0f);
			return;
		}
		RaycastHit hitInfo = raycast.GetHitInfo();
		if (hitInfo.transform)
		{
			SetRayProperties(hitInfo.distance);
			int layer = hitInfo.collider.gameObject.layer;
			if (layer == cTeleportLy)
			{
				if (EndType != cTeleport)
				{
					EndType = cTeleport;
					// EndObject may still hold the last ordinary target. Nulling it stops
					// DestroyOldTeleportingBox, which now sees the teleport kind, from destroying
					// that scene object.
					EndObject = null;
					EndObjectID = 0;
				}
				// A different collider on the teleport layer drops the old box and clone, and only
				// Portal_Shadow_Main gets a new box.
				if (EndObjectID != hitInfo.transform.GetInstanceID())
				{
					DestroyChild();
					DestroyOldTeleportingBox();
					EndObjectID = hitInfo.transform.GetInstanceID();
					if (hitInfo.transform.name == "Portal_Shadow_Main")
					{
						AssignTeleportBox();
					}
				}
				else
				{
					MoveTeleportBox(hitInfo.point);
				}
			}
			else if (EndType != cNone)
			{
				// These calls run before EndType becomes none, so an existing end box is still
				// recognised and removed. The hit object is then stored but never destroyed.
				DestroyChild();
				DestroyOldTeleportingBox();
				EndObject = hitInfo.transform.gameObject;
				EndType = cNone;
				EndObjectID = hitInfo.transform.GetInstanceID();
			}
		}
		else
		{
			raycast.ForceRaycast();
			hitInfo = raycast.GetHitInfo();
			// Casts again at once and applies the new distance plus 0.01; for example, 3 becomes
			// 3.01.
			SetRayProperties(hitInfo.distance + 0.01f);
		}
	}

	public virtual void CreateTeleportedStuff(GameObject clonedObj)
	{
		// Clones this whole beam at the teleport box.
		Transform newStart = (Transform)UnityEngine.Object.Instantiate(transform, clonedObj.transform.position, clonedObj.transform.rotation);
		if (StartType == cTeleport)
		{
			// A beam that hangs under a 0.1-scale box has an enlarged local scale. Resetting it to
			// one gives the clone unit world scale, and the parent assignment below keeps that
			// world scale.
			newStart.localScale = Vector3.one;
		}
		newStart.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
		// SetStartObject also clears the copied EndObject and Child, so the clone never destroys
		// this beam's box or clone.
		newStart.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
		// Reaches both the clone's beam and its IndustrialPerFrameRaycast, which switches on the
		// clone's raycast too.
		newStart.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
		newStart.parent = clonedObj.transform;
		Child = newStart.gameObject;
	}

	public virtual void SetStartType(int type)
	{
		StartType = type;
		EndType = cUnknown;
	}

	public virtual void SetStartObject(GameObject obj)
	{
		StartObject = obj;
		EndObject = null;
		Child = null;
	}
}

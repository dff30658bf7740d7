/*
 * Sizes an antigravity device's beam to the distance reported by its upward raycast, and keeps a
 * small marker box where the beam meets layer 4, the value TAntiGravityBeam keeps in cTeleportLy.
 * Update reads IndustrialPerFrameRaycast each frame. On the first hit it stretches Tube and Zone,
 * and after that it creates, moves or destroys the box. CreateTeleportedStuff clones Tube and Zone
 * under PartCloned at a given object and gives the cloned tube to TAntiGravity, which spins it.
 * The two Destroy methods undo this.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(IndustrialPerFrameRaycast))]
public class AntiGravityInitialization : MonoBehaviour
{
	private IndustrialPerFrameRaycast raycast;

	private GameObject Box;

	private Transform Tube;

	private Transform Zone;

	/// <summary>
	/// Instance copy from renderer.material, so changes to its tiling touch only this tube.
	/// </summary>
	private Material SharedMaterial;

	private Transform PartCloned;

	private Transform PartOriginal;

	private GameObject TeleBox;

	private Transform TeleTube;

	private Transform TeleZone;

	private Material TeleSharedMaterial;

	/// <summary>
	/// Set on the first frame with a hit, so InitStartSize runs only once and later distance
	/// changes do not resize Tube or Zone.
	/// </summary>
	private bool Initialized;

	public virtual void Start()
	{
		raycast = GetComponent<IndustrialPerFrameRaycast>();
		PartOriginal = transform.Find("PartOriginal");
		PartCloned = transform.Find("PartCloned");
		// Tube, Zone and SharedMaterial stay null without a PartOriginal child, and both
		// InitStartSize and CreateTeleportedStuff rely on them.
		if (PartOriginal)
		{
			Tube = PartOriginal.Find("Tube");
			Zone = PartOriginal.Find("Zone");
			SharedMaterial = Tube.renderer.material;
		}
	}

	public virtual void InitStartSize(float size)
	{
		Vector3 tubePosition = Tube.localPosition;
		// Offset and y scale are both half the length: size 6 gives position.y 3, scale.y 3 and
		// the texture tiled 3 times along the tube.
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
	}

	public virtual void DestroyTeleportedStuff()
	{
		if (TeleTube)
		{
			UnityEngine.Object.Destroy(TeleTube.gameObject);
		}
		if (TeleZone)
		{
			UnityEngine.Object.Destroy(TeleZone.gameObject);
		}
		// The cloned tube's own material copy goes with it.
		if (TeleSharedMaterial)
		{
			UnityEngine.Object.Destroy(TeleSharedMaterial);
		}
		TAntiGravity antiGravity = GetComponent<TAntiGravity>();
		if (antiGravity)
		{
			antiGravity.TelepotedTube = null;
		}
	}

	public virtual void DestroyTeleportStuff()
	{
		// DestroyImmediate removes both boxes at once rather than at frame end, and then the
		// cloned tube and zone go too.
		if (Box)
		{
			UnityEngine.Object.DestroyImmediate(Box);
		}
		if (TeleBox)
		{
			UnityEngine.Object.DestroyImmediate(TeleBox);
		}
		DestroyTeleportedStuff();
	}

	public virtual void MoveTeleportBox(Vector3 pnt)
	{
		if (Box)
		{
			// Lifts the box 0.05 along the device's up axis off the hit point and matches the
			// device's rotation.
			Box.transform.position = pnt + transform.up * 0.05f;
			Box.transform.rotation = transform.rotation;
		}
	}

	public virtual void Update()
	{
		RaycastHit hitInfo = raycast.GetHitInfo();
		if (!hitInfo.transform)
		{
			return;
		}
		if (!Initialized)
		{
			Initialized = true;
			InitStartSize(hitInfo.distance);
		}
		if (hitInfo.transform.gameObject.layer == 4)
		{
			if (Box)
			{
				MoveTeleportBox(hitInfo.point);
				return;
			}
			Box = new GameObject(transform.name + "_box");
			Box.layer = 2;
			Box.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			Box.transform.position = hitInfo.point + transform.up * 0.05f;
			Box.transform.rotation = transform.rotation;
			Box.AddComponent(typeof(BoxCollider));
			Rigidbody rigidbody = (Rigidbody)Box.AddComponent(typeof(Rigidbody));
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
			ModifiedSystemScript modifiedSystemScript = (ModifiedSystemScript)Box.AddComponent("ModifiedSystemScript");
			modifiedSystemScript.Device = gameObject;
		}
		else
		{
			// Any hit off layer 4 tears down both boxes and the cloned beam parts.
			DestroyTeleportStuff();
		}
	}

	public virtual void CreateTeleportedStuff(GameObject teleObj)
	{
		// Clears the previous clone set first, which also empties TelepotedTube until it is set
		// again at the end.
		DestroyTeleportedStuff();
		TeleBox = teleObj;
		PartCloned.transform.position = TeleBox.transform.position;
		PartCloned.transform.rotation = TeleBox.transform.rotation;
		TeleTube = (Transform)UnityEngine.Object.Instantiate(Tube, PartCloned.position, PartCloned.rotation);
		TeleTube.parent = PartCloned;
		TeleZone = (Transform)UnityEngine.Object.Instantiate(Zone, PartCloned.position, PartCloned.rotation);
		TeleZone.parent = PartCloned;
		TeleSharedMaterial = TeleTube.renderer.material;
		RaycastHit hit = default(RaycastHit);
		// Casts upward from the clone with the device's layer mask. On a miss the clones keep the
		// size they copied from Tube and Zone.
		if (Physics.Raycast(PartCloned.position, PartCloned.up, out hit, float.PositiveInfinity, raycast.Layers))
		{
			Vector3 tubePosition = TeleTube.localPosition;
			tubePosition.y = hit.distance / 2f;
			TeleTube.localPosition = tubePosition;
			Vector3 tubeScale = TeleTube.localScale;
			tubeScale.y = hit.distance / 2f;
			TeleTube.localScale = tubeScale;
			Vector3 zonePosition = TeleZone.localPosition;
			zonePosition.y = hit.distance / 2f;
			TeleZone.localPosition = zonePosition;
			Vector3 zoneScale = TeleZone.localScale;
			zoneScale.y = hit.distance / 2f;
			TeleZone.localScale = zoneScale;
			TeleSharedMaterial.mainTextureScale = new Vector2(1f, hit.distance / 2f);
		}
		TAntiGravity antiGravity = GetComponent<TAntiGravity>();
		if (antiGravity)
		{
			antiGravity.TelepotedTube = TeleTube.gameObject;
		}
	}
}

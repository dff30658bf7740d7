/*
 * Sizes a flat light platform to the distance reported by the required raycast component and
 * tracks what the ray ends on. When the end is a "Portal_Shadow_Main" on layer 4, it creates a
 * small kinematic helper box carrying a ModifiedSystemScript and keeps it at the hit.
 * CreateTeleportedStuff builds a copy of this beam on a given object and keeps it as Child, and
 * OnDestroy tears these chains down link by link.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(IndustrialPerFrameRaycast))]
public class THardLightBeam : MonoBehaviour
{
    private const int cUnknown = -1;
    private const int cTeleport = 0;
    private const int cNone = 1;
    private IndustrialPerFrameRaycast raycast;
    /// <summary>
    /// Starts at -1 so the first SetRayProperties call, even with size 0, always applies.
    /// </summary>
    private float LastDistance = -1f;
    public GameObject StartObject;
    public GameObject EndObject;
    public int StartType = cNone;
    public int EndType = cUnknown;
    public GameObject Child;
    private int cTeleportLy = 4;
    public int EndObjectID;
    private bool BeamActive;
    private GameObject Box;
    private Transform Platform;
    private Transform PlatformVisible;
    private Material SharedMaterial;
    private Vector3 LastPos;

    public virtual void Start()
    {
        raycast = GetComponent<IndustrialPerFrameRaycast>();
        Platform = transform.Find("Platform");
        PlatformVisible = transform.Find("Visible");
        SharedMaterial = PlatformVisible.renderer.material;
    }

    public virtual void UpdateObject(bool Active)
    {
        BeamActive = Active;
    }

    public virtual void DestroyChild()
    {
        if (Child) DestroyImmediate(Child);
    }

    public virtual void DestroyOldTeleportingBox()
    {
        if (EndObject && EndType == cTeleport) DestroyImmediate(EndObject);
    }

    public virtual void OnDestroy()
    {
        // A copy started through a portal also destroys the object it was placed on, then its box
        // and child, so destroying one beam removes everything further along the chain.
        if (StartType == cTeleport && StartObject) Destroy(StartObject);
        DestroyOldTeleportingBox();
        DestroyChild();
    }

    public virtual void AssignTeleportBox()
    {
        if (!EndObject)
        {
            EndObject = new GameObject(transform.name + "_box_" + Mathf.Round(UnityEngine.Random.value * 100));
            EndObject.layer = 2;
            EndObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            EndObject.AddComponent(typeof(BoxCollider));
            Rigidbody rigidbody = (Rigidbody)EndObject.AddComponent(typeof(Rigidbody));
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            ModifiedSystemScript mSS = null;
            mSS = EndObject.AddComponent("ModifiedSystemScript") as ModifiedSystemScript;
            mSS.Inited = false;
            mSS.Device = gameObject;
        }
        RaycastHit hitInfo = raycast.GetHitInfo();
        // Places the box 0.05 units past the hit along the beam direction.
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
        if (LastDistance != size)
        {
            // Worked example: size 4 gives square 2 and scale 4.01, so the platform's centre sits
            // halfway along the beam; the visible mesh then gets z scale 0.401 and texture scale
            // (1, 8).
            float square = (size - 1) / 2 + 0.5f;
            Vector3 platformPosition = Platform.localPosition;
            platformPosition.y = square;
            Platform.localPosition = platformPosition;
            float sz = size + 0.01f;
            Vector3 platformScale = Platform.localScale;
            platformScale.y = sz;
            Platform.localScale = platformScale;
            float posY = Platform.localPosition.y;
            Vector3 visiblePosition = PlatformVisible.localPosition;
            visiblePosition.y = posY;
            PlatformVisible.localPosition = visiblePosition;
            float retileY = Platform.localScale.y / 10;
            Vector3 visibleScale = PlatformVisible.localScale;
            visibleScale.z = retileY;
            PlatformVisible.localScale = visibleScale;
            SharedMaterial.SetTextureScale("_InterlacePattern", new Vector2(1, size * 2));
            LastDistance = size;
        }
    }

    public virtual void Update()
    {
        if (BeamActive)
        {
            RaycastHit hitInfo = raycast.GetHitInfo();
            if (hitInfo.transform)
            {
                SetRayProperties(hitInfo.distance);
                int hitLayer = hitInfo.collider.gameObject.layer;
                if (hitLayer == cTeleportLy)
                {
                    // EndObject is cleared first because a plain-surface end may still be held
                    // there, and DestroyOldTeleportingBox, now that EndType is cTeleport, would
                    // otherwise destroy that scene object.
                    if (EndType != cTeleport)
                    {
                        EndType = cTeleport;
                        EndObject = null;
                        EndObjectID = 0;
                    }
                    // A different portal (by instance ID) discards the child chain and the old
                    // box; a new box is made only for "Portal_Shadow_Main", so other layer-4 hits
                    // leave EndObject empty.
                    if (EndObjectID != hitInfo.transform.GetInstanceID())
                    {
                        DestroyChild();
                        DestroyOldTeleportingBox();
                        EndObjectID = hitInfo.transform.GetInstanceID();
                        if (hitInfo.transform.name == "Portal_Shadow_Main") AssignTeleportBox();
                    }
                    else MoveTeleportBox(hitInfo.point);
                }
                else
                {
                    // Cleanup runs while EndType still holds the old kind, so a teleport box is
                    // destroyed before EndObject is repointed at the plain object hit.
                    if (EndType != cNone)
                    {
                        DestroyChild();
                        DestroyOldTeleportingBox();
                        EndObject = hitInfo.transform.gameObject;
                        EndType = cNone;
                        EndObjectID = hitInfo.transform.GetInstanceID();
                    }
                }
            }
            else
            {
                // With no stored hit, casts again now and sizes the platform to that result plus
                // 0.01.
                raycast.ForceRaycast();
                RaycastHit newHit = raycast.GetHitInfo();
                SetRayProperties(newHit.distance + 0.01f);
            }
        }
        else
        {
            DestroyOldTeleportingBox();
            DestroyChild();
            // cUnknown guarantees a full re-classification of the hit when the beam is switched
            // back on.
            EndType = cUnknown;
            EndObject = null;
            SetRayProperties(0);
        }
    }

    public virtual void CreateTeleportedStuff(GameObject clonedObj)
    {
        // The copy inherits this beam's serialized fields; SetStartObject then clears its Child
        // and EndObject so it does not act on this beam's links.
        Transform newStart = (Transform)Instantiate(transform, clonedObj.transform.position, clonedObj.transform.rotation);
        if (StartType == cTeleport) newStart.localScale = new Vector3(1, 1, 1);
        newStart.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);

        // Parenting keeps the copy attached to the object as it moves.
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

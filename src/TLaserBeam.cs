/*
 * Draws a laser with a LineRenderer from the origin out along Vector3.up, sized from the sibling
 * PerFrameRaycast's hit, and decides what the beam ends on. A plain surface shows the pointer and
 * sparks at the hit; a layer-21 object whose TLaserCube accepts lasers gets a reflected copy of
 * this beam; a "Portal_Shadow_Main" on layer 4 gets a small helper box carrying a
 * ModifiedSystemScript. Copies are kept as Child and form a chain that OnDestroy tears down link
 * by link.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(PerFrameRaycast))]
public class TLaserBeam : MonoBehaviour
{
    private const int cUnknown = -1;
    private const int cTeleport = 0;
    private const int cReflect = 1;
    private const int cNone = 2;
    private LineRenderer lRenderer;
    private PerFrameRaycast raycast;
    private float LastDistance;
    public int EndObjectID;
    public GameObject StartObject;
    public GameObject EndObject;
    /// <summary>
    /// cUnknown as EndType forces the next Update to re-classify the hit.
    /// </summary>
    public int StartType = cNone;
    public int EndType = cUnknown;
    public GameObject Child;
    public GameObject pointer;
    public GameObject sparks;
    private GameObject Cube;
    private TLaserCube CubeScript;
    private int cTeleportLy = 4;
    private int cLaserGlsLy = 21;
    private bool BeamActive;

    public virtual void Start()
    {
        lRenderer = GetComponent(typeof(LineRenderer)) as LineRenderer;
        raycast = GetComponent<PerFrameRaycast>();
        // Pointer and sparks start hidden until the beam ends on a plain surface.
        if (pointer) pointer.renderer.enabled = false;
        if (sparks) sparks.particleEmitter.emit = false;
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
        // A copy started through a portal also destroys the object it sat on, then its box and
        // child, so destroying one beam removes everything further along the chain.
        if (StartType == cTeleport && StartObject) Destroy(StartObject);
        DestroyOldTeleportingBox();
        DestroyChild();
        if (Cube != null && CubeScript != null && CubeScript.Child == gameObject) CubeScript.Child = null;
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
            mSS.Device = gameObject;
        }
        RaycastHit hitInfo = raycast.GetHitInfo();
        // Places the box 0.05 units past the hit along the beam direction.
        EndObject.transform.position = hitInfo.point + transform.up * 0.05f;
        EndObject.transform.rotation = transform.rotation;
    }

    public virtual void MoveTeleportBox(Vector3 pnt)
    {
        if (EndObject)
        {
            EndObject.transform.position = pnt + transform.up * 0.05f;
            EndObject.transform.rotation = transform.rotation;
        }
    }

    public virtual void Update()
    {
        if (BeamActive)
        {
            RaycastHit hitInfo = raycast.GetHitInfo();
            if (hitInfo.transform)
            {
                // The marker follows the hit only while no child beam continues from it.
                if (!Child)
                {
                    // The 0.0001 offset along the normal lifts pointer and sparks just off the
                    // surface, and FromToRotation turns their up axis onto the normal.
                    pointer.transform.position = hitInfo.point + hitInfo.normal * 0.0001f;
                    pointer.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
                    sparks.transform.position = hitInfo.point + hitInfo.normal * 0.0001f;
                    sparks.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
                }
                // The endpoint overshoots the hit by 0.1: a hit at distance 3 draws to (0, 3.1,
                // 0).
                lRenderer.SetPosition(1, (hitInfo.distance + 0.1f) * Vector3.up);
                // A beam emerging from a portal starts 0.25 behind its origin.
                if (StartType == cTeleport) lRenderer.SetPosition(0, 0.25f * (-Vector3.up));
                else lRenderer.SetPosition(0, Vector3.zero);
                int hitLayer = hitInfo.collider.gameObject.layer;
                if (hitLayer == cTeleportLy)
                {
                    // EndObject is cleared before any cleanup, because a plain-surface end may
                    // still be held there and DestroyOldTeleportingBox, now that EndType is
                    // cTeleport, would destroy it.
                    if (EndType != cTeleport)
                    {
                        EndType = cTeleport;
                        EndObject = null;
                        EndObjectID = 0;
                    }
                    // A different portal (by instance ID) discards the child chain and the old
                    // box; only "Portal_Shadow_Main" gets a new box.
                    if (EndObjectID != hitInfo.transform.GetInstanceID())
                    {
                        DestroyChild();
                        DestroyOldTeleportingBox();
                        EndObjectID = hitInfo.transform.GetInstanceID();
                        if (hitInfo.transform.name == "Portal_Shadow_Main") AssignTeleportBox();
                    }
                    else MoveTeleportBox(hitInfo.point);
                    if (!Child)
                    {
                        if (pointer) pointer.renderer.enabled = false;
                        if (sparks) sparks.particleEmitter.emit = false;
                    }
                }
                else if (hitLayer == cLaserGlsLy)
                {
                    //If already has a child, remove it
                    Cube = hitInfo.transform.gameObject;
                    CubeScript = Cube.GetComponent<TLaserCube>();
                    // Three cases: arriving from another end kind clears both child and box; a
                    // different cube under reflect clears only the child, since no box can exist;
                    // the same cube clears the child once it stops accepting lasers.
                    if (EndType != cReflect)
                    {
                        DestroyChild();
                        DestroyOldTeleportingBox();
                        EndObject = hitInfo.transform.gameObject;
                        EndObjectID = hitInfo.transform.GetInstanceID();
                        EndType = cReflect;
                    }
                    else if (EndObjectID != hitInfo.transform.GetInstanceID())
                    {
                        DestroyChild();
                        EndObject = hitInfo.transform.gameObject;
                        EndObjectID = hitInfo.transform.GetInstanceID();
                    }
                    else if (!CubeScript.AcceptLaser) DestroyChild();
                    // A reflected beam is made only when the cube has no child beam and accepts
                    // lasers; CreateNewBeam records the copy on both this beam and the cube, so a
                    // second beam hitting the same cube does not spawn another.
                    if (CubeScript && !CubeScript.Child && CubeScript.AcceptLaser) CreateNewBeam(EndObject);
                    if (!Child)
                    {
                        if (pointer) pointer.renderer.enabled = false;
                        if (sparks) sparks.particleEmitter.emit = false;
                    }
                }
                else
                {
                    // Cleanup runs before EndType changes, so a teleport box is destroyed while
                    // still recognised as one; pointer and sparks are turned on only on this
                    // transition.
                    if (EndType != cNone)
                    {
                        DestroyChild();
                        DestroyOldTeleportingBox();
                        EndObject = hitInfo.transform.gameObject;
                        EndType = cNone;
                        EndObjectID = hitInfo.transform.GetInstanceID();
                        if (!Child)
                        {
                            if (pointer) pointer.renderer.enabled = true;
                            if (sparks) sparks.particleEmitter.emit = true;
                        }
                    }
                }
            }
            else
            {
                if (!Child)
                {
                    if (pointer) pointer.renderer.enabled = false;
                    if (sparks) sparks.particleEmitter.emit = false;
                }
                // With no stored hit, casts again now; a negative distance is drawn as zero
                // length.
                raycast.ForceRaycast();
                RaycastHit newHit = raycast.GetHitInfo();
                LastDistance = newHit.distance;
                float dist = 0;
                if (!(LastDistance < 0)) dist = LastDistance;
                lRenderer.SetPosition(1, (dist) * Vector3.up);
            }
        }
        else
        {
            // An inactive beam removes its helper box and child chain and draws nothing, its
            // pointer and sparks included.
            DestroyOldTeleportingBox();
            DestroyChild();
            if (pointer) pointer.renderer.enabled = false;
            if (sparks) sparks.particleEmitter.emit = false;
            EndType = cUnknown;
            EndObject = null;
            lRenderer.SetPosition(1, Vector3.zero);
        }
    }

    public virtual void CreateNewBeam(GameObject parentCube)
    {
        // Copy of this beam placed on the cube; it inherits serialized fields, and SetStartObject
        // then clears its Child and EndObject so it does not act on this beam's links.
        Transform newStart = (Transform)Instantiate(transform, parentCube.transform.position, parentCube.transform.rotation);
        if (StartType == cTeleport) newStart.localScale = new Vector3(1, 1, 1);
        // A cReflect start keeps the copy's OnDestroy from destroying the cube, which only
        // cTeleport starts do.
        newStart.SendMessage("SetStartType", cReflect, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("SetStartObject", parentCube, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);

        newStart.parent = parentCube.transform;
        Child = newStart.gameObject;
        CubeScript.Child = newStart.gameObject;
    }

    public virtual void CreateTeleportedStuff(GameObject clonedObj)
    {
        Transform newStart = (Transform)Instantiate(transform, clonedObj.transform.position, clonedObj.transform.rotation);
        if (StartType == cTeleport) newStart.localScale = new Vector3(1, 1, 1);
        // A cTeleport start makes the copy own clonedObj: its OnDestroy destroys that object.
        newStart.SendMessage("SetStartType", cTeleport, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("SetStartObject", clonedObj, SendMessageOptions.DontRequireReceiver);
        newStart.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);

        // Parenting keeps the copy attached as its start object moves.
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

/*
 * Keeps a mirrored clone of the player, with its own camera, posed on the far side of a portal
 * pair, and teleports the player through when they cross the entry portal. Awake caches the child
 * transforms and walker components, Init builds the portal transform and the clone, and
 * FixedUpdate moves the clone each physics step. When the player passes behind the entry plane,
 * FixedUpdate swaps the portals, moves the player into the clone's pose, redirects velocity and
 * rebuilds the matrices. It also switches the culling masks whenever the eyes cross the portal
 * surface. OnDestroy removes the clone and restores the walker and camera settings.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class ModifiedFpsScript : MonoBehaviour
{
    /// <summary>
    /// Entry portal. Its up axis is used as the surface normal. It is swapped with otherPortal on
    /// every crossing, so after a teleport it names the exit.
    /// </summary>
    public Transform Portal;

    public Transform otherPortal;

    /// <summary>
    /// Init creates the clone and its camera only when this is still unset.
    /// </summary>
    public GameObject ClonedObject;

    private FpsWalker FPSScript;

    private FPSDragObject FPSDragScript;

    private Transform OriginalCamera;

    private Transform OriginalBody;

    public bool Teleported;

    /// <summary>
    /// Maps a world point near Portal to the matching point near otherPortal. It is rebuilt by
    /// InitReflectionMatrixAndOtherStuff whenever the portals change.
    /// </summary>
    private Matrix4x4 reflection = Matrix4x4.zero;

    private Quaternion rotate;

    private Quaternion AxeRotation;

    private Quaternion ObjectRotation;

    private GameObject ClonedCamera;

    private GameObject ClonedGun;

    /// <summary>
    /// Speed threshold for the exit boost in FixedUpdate. PushOut also uses it as a base, giving
    /// 300*0.6 = 180.
    /// </summary>
    private int MinPortalOutgoingSpeed = 300;

    private int PortalAngle = 30;

    /// <summary>
    /// Lies 0.07 units behind Portal along its up axis. The player teleports once their position is
    /// on the negative side.
    /// </summary>
    private Plane PortalPlane;

    /// <summary>
    /// Lies on the Portal surface itself. It only decides which culling-mask pair the two cameras
    /// use.
    /// </summary>
    private Plane CameraPortalPlane;

    private Matrix4x4 tmpVelocityRotationMatrix;

    private Vector3 velocity;

    private Vector3 Acceleration;

    private Transform temp;

    /// <summary>
    /// The four masks form two pairs: Basic* while the eyes are in front of the portal surface,
    /// InBasic* once they are behind it.
    /// </summary>
    private int BasicCloneMask = -118801;

    private int InBasicCloneMask = -118787;

    private int BasicMask = -16387;

    private int InBasicMask = -16401;

    /// <summary>
    /// Set only at the end of Init. Until then, FixedUpdate skips the culling-mask switch that
    /// needs ClonedCamera.
    /// </summary>
    private bool Initialized;

    private Vector3 tempPosition;

    private Quaternion tempRotation;

    private Vector3 CamTempPosition;

    private Quaternion CamTempRotation;

    private Vector3 CamForward;

    public Transform Glasses;

    public Transform Eyes;

    public Transform Body;

    /// <summary>
    /// Expects children named PlayerBody and PlayerEyes, with Glasses under the eyes. MaxTouchTime
    /// is raised to 0.2 while this component exists, and OnDestroy sets it to 0.1.
    /// </summary>
    public virtual void Awake()
    {
        Body = transform.Find("PlayerBody");
        Eyes = transform.Find("PlayerEyes");
        Glasses = Eyes.Find("Glasses");
        FPSScript = (FpsWalker) GetComponent("FpsWalker");
        FPSDragScript = (FPSDragObject) GetComponent("FPSDragObject");
        FPSScript.MaxTouchTime = 0.2f;
    }

    /// <summary>
    /// Portal and otherPortal must be assigned before this call, because the matrix setup reads
    /// both.
    /// </summary>
    public virtual void Init()
    {
        InitReflectionMatrixAndOtherStuff();
        if (!ClonedObject)
        {
            OriginalCamera = transform.Find("PlayerEyes");
            ClonedObject = new GameObject(name + " (FPS clone)");
            ClonedObject.transform.position = reflection.MultiplyPoint(transform.position);
            ClonedObject.transform.rotation = ObjectRotation * transform.rotation;
            // The clone camera copies the eye camera's local pose and projection settings, so its
            // view lines up with the player's view.
            ClonedCamera = new GameObject("ClonedCamera", typeof (Camera));
            ClonedCamera.transform.parent = ClonedObject.transform;
            ClonedCamera.transform.localRotation = OriginalCamera.localRotation;
            ClonedCamera.transform.localPosition = OriginalCamera.localPosition;
            ClonedCamera.transform.localScale = OriginalCamera.localScale;
            var ClonedCameraTemp = ClonedCamera.camera;
            ClonedCameraTemp.cullingMask = BasicCloneMask;
            ClonedCameraTemp.clearFlags = OriginalCamera.camera.clearFlags;
            ClonedCameraTemp.backgroundColor = OriginalCamera.camera.backgroundColor;
            ClonedCameraTemp.farClipPlane = OriginalCamera.camera.farClipPlane;
            ClonedCameraTemp.nearClipPlane = OriginalCamera.camera.nearClipPlane;
            ClonedCameraTemp.orthographic = OriginalCamera.camera.orthographic;
            ClonedCameraTemp.fieldOfView = OriginalCamera.camera.fieldOfView;
            ClonedCameraTemp.aspect = OriginalCamera.camera.aspect;
            ClonedCameraTemp.orthographicSize = OriginalCamera.camera.orthographicSize;
            // One lower depth makes this camera render before the eye camera.
            ClonedCameraTemp.depth = OriginalCamera.camera.depth - 1;
        }
        // Glasses take layer 15 when the entry portal is tagged Portal1, otherwise 16.
        if (Portal.tag == "Portal1")
            Glasses.gameObject.layer = 15;
        else
            Glasses.gameObject.layer = 16;
        Initialized = true;
    }

    public virtual void FixedUpdate()
    {
        // While tagged Player, the component removes itself unless a teleport just happened. After
        // a teleport it retags the player as PlayerTemp and clears the flag, so the next steps
        // continue normally.
        if (this.gameObject.tag == "Player")
        {
            if (!(Teleported))
            {
                UnityEngine.Object.DestroyImmediate(transform.gameObject.GetComponent("ModifiedFpsScript"));
                return;
            }
            this.gameObject.tag = "PlayerTemp";
            Teleported = false;
        }
        if (ClonedObject)
        {
            // Keeps the clone as the mapped image of the player each step. The clone camera
            // mirrors the eyes' local pose.
            ClonedObject.transform.position = reflection.MultiplyPoint3x4(transform.position);
            ClonedObject.transform.rotation = ObjectRotation * transform.rotation;
            ClonedCamera.transform.localPosition = OriginalCamera.transform.localPosition;
            ClonedCamera.transform.localRotation = OriginalCamera.transform.localRotation;
            // GetSide is false when the player is more than 0.07 behind the entry surface along
            // its normal.
            if (!(PortalPlane.GetSide(transform.position)))
            {
                if (!Portal || !otherPortal)
                    return;
                // A held object is sent the number of the portal the player is about to come out
                // of: 2 when entering Portal1, otherwise 1.
                if (FPSDragScript.HoldObject)
                {
                    if (Portal.CompareTag("Portal1"))
                        FPSDragScript.HoldObject.SendMessage("RecalculateHandlerToPortal", 2,
                                                             SendMessageOptions.DontRequireReceiver);
                    else
                        FPSDragScript.HoldObject.SendMessage("RecalculateHandlerToPortal", 1,
                                                             SendMessageOptions.DontRequireReceiver);
                }
                // From here on, Portal is the exit and otherPortal is the portal just entered.
                temp = Portal;
                Portal = otherPortal;
                otherPortal = temp;
                Teleported = true;
                // The matrix has no translation, so MultiplyPoint only rotates by ObjectRotation.
                // Horizontal acceleration is kept; its y part is dropped.
                velocity = tmpVelocityRotationMatrix.MultiplyPoint(
                    ((FpsWalker) GetComponent(typeof (FpsWalker))).Velocity);
                Acceleration = tmpVelocityRotationMatrix.MultiplyPoint(
                    ((FpsWalker) GetComponent(typeof (FpsWalker))).AccDirection);
                Acceleration.y = 0;
                // A velocity within 15 degrees of the entered portal's normal is snapped to the
                // exit normal, keeping its magnitude.
                if ((Vector3.Angle(velocity, otherPortal.transform.up) <= 15))
                    velocity = Portal.transform.up * velocity.magnitude;
                // Each flag is true when that portal's forward axis is tilted more than 30 degrees
                // from world up.
                var PortalAngleToBeLowerThanIsPortalOne = Vector3.Angle(Vector3.up, Portal.transform.forward) > PortalAngle;
                var PortalAngleToBeLowerThanIsPortalTwo =
                    Vector3.Angle(Vector3.up, otherPortal.transform.forward) > PortalAngle;
                // The boost applies only if the exit does not face downward (its normal is at most
                // 90.5 degrees from up) and the speed is below 300. The direction is halfway
                // between the exit normal and up. For a horizontal normal (1,0,0), the Lerp gives
                // (0.5,0.5,0), about 0.707 long, so the speed is about 240*0.707 ≈ 170 (or
                // 150*0.707 when only the entered portal is tilted).
                if (PortalAngleToBeLowerThanIsPortalOne || PortalAngleToBeLowerThanIsPortalTwo)
                    if (!(Vector3.Angle(Vector3.up, Portal.transform.up) > 90.5f) &&
                        !(velocity.magnitude >= MinPortalOutgoingSpeed))
                    {
                        if (PortalAngleToBeLowerThanIsPortalOne && PortalAngleToBeLowerThanIsPortalTwo == true)
                            velocity = Vector3.Lerp(Portal.transform.up, Vector3.up, 0.5f)*
                                       (MinPortalOutgoingSpeed*0.8f);
                        else
                        {
                            if (PortalAngleToBeLowerThanIsPortalOne == true)
                                velocity = Vector3.Lerp(Portal.transform.up, Vector3.up, 0.5f)*
                                           (MinPortalOutgoingSpeed*0.8f);
                            if (PortalAngleToBeLowerThanIsPortalTwo == true)
                                velocity = Vector3.Lerp(Portal.transform.up, Vector3.up, 0.5f)*
                                           (MinPortalOutgoingSpeed*0.5f);
                        }
                    }
                // The clone's pose is saved before the clone is moved, because the player takes it
                // over below.
                tempPosition = ClonedObject.transform.position;
                tempRotation = ClonedObject.transform.rotation;
                CamTempPosition = ClonedCamera.transform.position;
                CamTempRotation = ClonedCamera.transform.rotation;
                var CamAngle = Vector3.Angle(otherPortal.forward, ClonedCamera.transform.forward);
                var CamUpAngle = Vector3.Angle(otherPortal.up, ClonedCamera.transform.forward);
                // When the clone camera looks almost exactly along the entered portal's normal, a
                // tilted local direction is flattened instead. This gives a usable horizontal
                // heading for LookRotation.
                if ((CamAngle > 88) && (CamAngle < 92) && (CamUpAngle > 178 || (CamUpAngle < 2)))
                {
                    if ((CamUpAngle < 2))
                    {
                        CamForward = ClonedCamera.transform.TransformDirection(new Vector3(0, -1, 1));
                        CamForward = new Vector3(CamForward.x, 0, CamForward.z);
                    }
                    else
                    {
                        CamForward = ClonedCamera.transform.TransformDirection(new Vector3(0, 1, 1));
                        CamForward = new Vector3(CamForward.x, 0, CamForward.z);
                    }
                }
                else
                {
                    CamForward = new Vector3(ClonedCamera.transform.forward.x, 0, ClonedCamera.transform.forward.z);
                }
                // The clone takes the player's old pose, so after the swap it sits on the other
                // side again.
                ClonedObject.transform.position = transform.position;
                ClonedObject.transform.rotation = transform.rotation;
                // If the portals' forwards differ by more than 45 degrees, the player lands
                // halfway toward the exit centre. With the clone at (0,0,0) and the exit at
                // (2,0,0), the player lands at (1,0,0).
                if ((Vector3.Angle(otherPortal.transform.forward, Portal.transform.forward) > 45))
                    transform.position = tempPosition + (Portal.position - tempPosition)/2;
                else
                    transform.position = tempPosition;
                // The root only turns to the flattened heading. Body and Eyes take the clone's
                // full rotation and camera pose, so the view does not jump.
                transform.rotation = Quaternion.LookRotation(CamForward);
                Body.rotation = tempRotation;
                Eyes.transform.position = CamTempPosition;
                Eyes.transform.rotation = CamTempRotation;
                // Glasses get the layer that Init would give for the new Portal, assuming one of
                // the pair is tagged Portal1.
                if (otherPortal.tag == "Portal1")
                    Glasses.gameObject.layer = 16;
                else
                    Glasses.gameObject.layer = 15;
                ((FpsWalker) GetComponent(typeof (FpsWalker))).hitController.Clear();
                ((FpsWalker) GetComponent(typeof (FpsWalker))).Velocity = velocity*0.99f;
                ((FpsWalker) GetComponent(typeof (FpsWalker))).AccDirection = Acceleration;
				// The matrices and planes are expressed in terms of Portal and otherPortal, so
				// they must be rebuilt after the swap.
				InitReflectionMatrixAndOtherStuff();
            }
        }
        if (Initialized)
            if (!(CameraPortalPlane.GetSide(Eyes.transform.position)))
            {
                Eyes.camera.cullingMask = InBasicMask;
                ClonedCamera.camera.cullingMask = InBasicCloneMask;
            }
            else
            {
                Eyes.camera.cullingMask = BasicMask;
                ClonedCamera.camera.cullingMask = BasicCloneMask;
            }
    }

    /// <summary>
    /// Clears the clone and restores the walker touch time, the glasses layer and the eye mask that
    /// this component changed.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (ClonedObject)
            UnityEngine.Object.DestroyImmediate(ClonedObject);
        FPSScript.MaxTouchTime = 0.1f;
        Glasses.gameObject.layer = 0;
        Eyes.camera.cullingMask = BasicMask;
    }

    /// <summary>
    /// CamOffset raises both pivot points 0.011 along each portal's normal. A point at
    /// Portal.position + up*0.011 therefore maps to otherPortal.position + up*0.011.
    /// </summary>
    public virtual void InitReflectionMatrixAndOtherStuff()
    {
        var CamOffset = 0.011f;
        var planeDistance = 0.07f;
        var reflectionVertical = CalculateReflectionMatrix(new Vector4(Portal.up.x, Portal.up.y, Portal.up.z, 0));
        var reflectionHorizontal =
            CalculateReflectionMatrix(new Vector4(Portal.right.x, Portal.right.y, Portal.right.z, 0));
        rotate = otherPortal.rotation*Quaternion.Inverse(Portal.rotation);
        AxeRotation = Quaternion.AngleAxis(180, Portal.forward);
        ObjectRotation = rotate*AxeRotation;
        reflection = Matrix4x4.TRS(otherPortal.position + otherPortal.up*CamOffset, Quaternion.identity,
                                   new Vector3(1, 1, 1));
        reflection *= Matrix4x4.TRS(new Vector3(0, 0, 0), rotate, new Vector3(1, 1, 1));
        // Reading right to left, a point is moved to the entry pivot, reflected across the planes
        // normal to Portal.up and Portal.right, then rotated and moved to the exit. The two
        // perpendicular reflections together form a 180-degree turn about Portal.forward, matching
        // AxeRotation.
        reflection *= reflectionVertical*reflectionHorizontal;
        reflection *= Matrix4x4.TRS(-(Portal.position + Portal.up*CamOffset), Quaternion.identity,
                                    new Vector3(1, 1, 1));
        CameraPortalPlane = new Plane(Portal.up, Portal.position);
        PortalPlane = new Plane(Portal.up, Portal.position - Portal.up*planeDistance);
        tmpVelocityRotationMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), ObjectRotation, new Vector3(1, 1, 1));
    }

    /// <summary>
    /// Builds I - 2nnᵀ, with plane[3] as the plane offset; it needs a unit normal. With w = 0, the
    /// plane passes through the origin. For example, n = (0,1,0) gives m11 = -1, which maps (x,y,z)
    /// to (x,-y,z).
    /// </summary>
    public virtual Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
    {
        return new Matrix4x4
                   {
                       m00 = 1 - 2*plane[0]*plane[0],
                       m01 = -2*plane[0]*plane[1],
                       m02 = -2*plane[0]*plane[2],
                       m03 = -2*plane[3]*plane[0],
                       m10 = -2*plane[1]*plane[0],
                       m11 = 1 - 2*plane[1]*plane[1],
                       m12 = -2*plane[1]*plane[2],
                       m13 = -2*plane[3]*plane[1],
                       m20 = -2*plane[2]*plane[0],
                       m21 = -2*plane[2]*plane[1],
                       m22 = 1 - 2*plane[2]*plane[2],
                       m23 = -2*plane[3]*plane[2],
                       m30 = 0,
                       m31 = 0,
                       m32 = 0,
                       m33 = 1
                   };
    }

    /// <summary>
    /// Sets the walker velocity halfway between vec and up, scaled by 180. A vec of (0,1,0) gives
    /// straight-up 180. It also sets the walker's
    /// StopMovingWhileShootingWithPortalInWhichYouArePlaced field to 0.3.
    /// </summary>
    public virtual void PushOut(Vector3 vec)
    {
        ((FpsWalker) GetComponent(typeof (FpsWalker))).Velocity = Vector3.Lerp(vec, Vector3.up, 0.5f)*
                                                                  (MinPortalOutgoingSpeed*0.6f);
        ((FpsWalker) GetComponent(typeof (FpsWalker))).StopMovingWhileShootingWithPortalInWhichYouArePlaced = 0.3f;
    }

    public virtual void Main()
    {
    }
}

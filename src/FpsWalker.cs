/*
 * A first-person player controller that turns keyboard and mouse input into a velocity in its own
 * units. It applies gravity, contact response, friction, acceleration and an optional anti-gravity
 * pull, then moves a CharacterController by Velocity * frameTime / scale. FixedUpdate does the
 * movement and mouse look. Update animates the hands, the shoot-power arrows and the zoom field of
 * view. Collision callbacks fill hitController and xWalls, which FixedUpdate and FPM_Jump then
 * read. Start registers the player with the object tagged "PortalController", loads settings from
 * PlayerPrefs and raises the gun after one second; shots go through PortalShoot.MakePortal with 1
 * for red and 2 for green.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// RequireComponent ensures the CharacterController that Start fetches and FixedUpdate moves is
/// present.
/// </summary>
[Serializable]
[RequireComponent(typeof(CharacterController))]
public class FpsWalker : MonoBehaviour
{
    /// <summary>
    /// Speeds are in internal units and are divided by scale when moving, so 600 here is 600 / 30 =
    /// 20 world units per second squared.
    /// </summary>
    private float gravity = 600f;
    /// <summary>
    /// Evaluates to 40; the upward push along GravityNormal, with 1.3 times this (52) applied
    /// sideways while AntiGravity is on.
    /// </summary>
    private float AntiGravityForce = 600f / 15;
    /// <summary>
    /// accRun and accMove are wish-speed magnitudes passed to FPM_Accelerate; accType holds
    /// whichever applies this step.
    /// </summary>
    private int accRun = 80;
    private int accMove = 80;
    private int accType;
    /// <summary>
    /// Jump sets vertical velocity to this value, 160 / 30 ≈ 5.3 world units per second.
    /// </summary>
    private int accJump = 160;
    /// <summary>
    /// Divisor from internal velocity units to world units in controller.Move.
    /// </summary>
    private int scale = 30;
    /// <summary>
    /// Assigned from Time.deltaTime partway through FixedUpdate and read by the collision callback,
    /// gravity, acceleration, friction and the move.
    /// </summary>
    private float frameTime;
    /// <summary>
    /// Total speed cap, 820 / 30 ≈ 27 world units per second.
    /// </summary>
    private int MaximumSpeed = 820;
    public float horizontalSpeed = 1.5f;
    public float verticalSpeed = 1.5f;
    public AudioClip Gun_power_up;
    public AudioClip Gun_shoot_green;
    public AudioClip Gun_shoot_red;
    public AudioClip Gun_fizzle;
    /// <summary>
    /// Seconds since the last footstep sound; a new step plays once this passes 0.4.
    /// </summary>
    public float stepTime;
    public AudioClip step_1;
    public AudioClip step_2;
    public AudioClip step_3;
    public AudioClip step_4;
    public AudioClip land;
    public AudioClip jump;
    public AudioClip btn_click;
    /// <summary>
    /// lastHit is a random pick from 1 to 4 and lastStep is the clip actually played, so the same
    /// footstep clip never plays twice in a row.
    /// </summary>
    private int lastHit;
    private int lastStep;
    private bool Sound = true;
    public CharacterController controller;
    private CollisionFlags flags;
    public Vector3 PlaneVelocity = Vector3.zero;
    public Vector3 FpsDirection = Vector3.zero;
    public Vector3 AccDirection = Vector3.zero;
    private Vector3 moveDirection = Vector3.zero;
    private float moveAngle;
    public Vector3 Velocity = Vector3.zero;
    /// <summary>
    /// Contact duration after which any hit normal is applied to velocity, scaled by Time.timeScale
    /// so slow motion shortens it.
    /// </summary>
    public float MaxTouchTime = 0.1f;
    private bool grounded;
    private float groundTime;
    /// <summary>
    /// Total speed below 300 counts as LowSpeed, which lets floor contacts on any layer apply at
    /// once.
    /// </summary>
    private int MinPortalOutgoingSpeed = 300;
    /// <summary>
    /// Reflects only the most recent hit reported during the last move.
    /// </summary>
    private bool iced;
    /// <summary>
    /// Holds !grounded from the end of the previous FixedUpdate; a step where grounded and flying
    /// are both true is the landing step.
    /// </summary>
    private bool flying;
    private bool slicked;
    private bool AntiGravity;
    private GameObject AntiGravityGO;
    private Vector3 GravityNormal;
    private Vector3 GravityCenter;
    /// <summary>
    /// Friction and acceleration constants; below pm_stopspeed friction acts as if the speed were
    /// 60, so slow movement still stops quickly.
    /// </summary>
    private float pm_stopspeed = 60f;
    private float pm_accelerate = 10f;
    private float pm_airaccelerate = 1.5f;
    private float pm_friction = 6f;
    /// <summary>
    /// Collects every ControllerColliderHit since the last FPM_Jump call, which is the only place
    /// it is cleared.
    /// </summary>
    public UnityScript.Lang.Array xWalls = new UnityScript.Lang.Array();
    /// <summary>
    /// Receives each contact normal, layer and frame time; FixedUpdate reads its hitters and calls
    /// check() after each move.
    /// </summary>
    public iHitController hitController = new iHitController();
    private int jumped;
    /// <summary>
    /// -1000 marks look input not yet read, so the first FixedUpdate seeds gunh/gunv directly
    /// instead of easing them.
    /// </summary>
    private float h = -1000f;
    private float v = -1000f;
    private float gunh;
    private float gunv;
    private float gunb;
    private float gunPosH;
    private float gunPosV;
    private float gunPosB;
    /// <summary>
    /// Gun-holder bob and recoil targets, converted to a local offset by dividing by 25, 50 and 5,
    /// with gunHolderR used as degrees.
    /// </summary>
    private float gunHolderH;
    private float gunHolderV;
    private float gunHolderB;
    private float gunHolderR;
    private float movingTime;
    /// <summary>
    /// Bob phase grows 0.82 per second and is used as movingTime * 540 degrees, giving 0.82 * 1.5 ≈
    /// 1.23 sine cycles per second.
    /// </summary>
    private float movingSpeed = 0.82f;
    /// <summary>
    /// Time since the last shot; while gunShooting is set no new portal can be fired, which limits
    /// shots to one per 0.5 s.
    /// </summary>
    private float gunShootTime;
    private float gunHideTime;
    private bool gunShooting;
    private bool gunHiding;
    private bool gunShowing;
    private bool btnUse;
    private bool btnJump;
    private bool btnRedPortal;
    private bool btnGreenPortal;
    private bool btnSlowMotion;
    public bool btnForvard;
    public bool btnRight;
    public bool btnLeft;
    public bool btnBack;
    private bool btnFix;
    private bool btnZoom;
    private bool btnZoomIn;
    private bool btnZoomOut;
    private bool btnPause;
    /// <summary>
    /// Edge latches: an action fires only on the step its key goes from up to down and re-arms when
    /// the key is released.
    /// </summary>
    private bool btnUsePressed;
    private bool btnZoomPressed;
    private bool btnRedPortalPressed;
    private bool btnGreenPortalPressed;
    private bool btnSlowMotionPressed;
    private bool btnJumpPressed;
    private bool btnEscape;
    private bool btnEscapePressed;
    private bool cursorDisabled = true;
    private string temp = string.Empty;
    /// <summary>
    /// CmndHideWeapon is the requested state and WeaponHidden the settled one; Update eases
    /// HiddingState between them.
    /// </summary>
    private bool CmndHideWeapon = true;
    private bool CmndZoomWeapon;
    private bool WeaponZoomed;
    private bool WeaponHidden = true;
    /// <summary>
    /// 0 means the hands are at HandHide and 1 at HandShow; it changes by 3 per second, so a full
    /// slide takes about 0.33 s.
    /// </summary>
    private float HiddingState;
    /// <summary>
    /// 0 means no zoom and 1 full zoom; it changes by 7 per second, about 0.14 s end to end.
    /// </summary>
    private float ZoomState;
    private float MouseSensitivityFactor = 1f;
    private bool GunOpened;
    private Vector3 HandShow = Vector3.zero;
    private Quaternion HandShowRotation = Quaternion.identity;
    /// <summary>
    /// Local hand offset when hidden; the matching rotation is assigned in Main.
    /// </summary>
    private Vector3 HandHide = new Vector3(-0.25f, -0.06f, -0.4f);
    private Quaternion HandHideRotation;
    public GameObject Body;
    public GameObject Eyes;
    public GameObject GunCamera;
    public GameObject Hands;
    public GameObject GunModel;
    public GameObject GunCursor;
    public GameObject Gun;
    public GameObject GunHolder;
    public GameObject GunSound;
    private PortalShoot PortalShootScript;
    public Transform GreenArrow;
    public Transform RedArrow;
    public bool AllowGreenPortal = true;
    public bool AllowRedPortal = true;
    public float touchPortalZone;
    /// <summary>
    /// Seconds left during which movement input is ignored; set to 0.1 by
    /// SetStopMovingWhileShootingWithPortalInWhichYouArePlaced and decayed in FixedUpdate.
    /// </summary>
    public float StopMovingWhileShootingWithPortalInWhichYouArePlaced;
    /// <summary>
    /// Range 0 to 1, drives the arrow dials at 180 degrees per unit and drains at 0.5 per second.
    /// </summary>
    private float RedShootPower;
    private float GreenShootPower;
    public float MusicVolume;
    public float MasterVolume;
    public bool Mute;
    public bool InvertAxis;
    public float MouseSensitivity = 0.5f;
    /// <summary>
    /// Field of view runs from this value at full zoom up to the E value for Eyes or the G value
    /// for GunCamera.
    /// </summary>
    private float minFOWValue = 15f;
    private float maxFOWValueE = 70f;
    private float maxFOWValueG = 60f;
    private bool LowSpeed = false;
    /// <summary>
    /// Layers the upward ceiling raycast can hit; ~0 selects every layer.
    /// </summary>
    public LayerMask HeadLayerMaskHit = ~0;

    /// <summary>
    /// Runs for each contact during controller.Move, after frameTime has been set for that step.
    /// iced is reset on every hit, so when one move touches several surfaces the last one reported
    /// decides it.
    /// </summary>
    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        hitController.addVector(hit.normal, hit.gameObject.layer, frameTime);
        xWalls.Push(hit);
        iced = false;
        if (hit.gameObject.tag == "ice") iced = true;
    }

    /// <summary>
    /// Runs as a coroutine. The object tagged "PortalController" and its PortalColisionController
    /// are used without a null check, so they must exist when the player starts.
    /// </summary>
    public virtual IEnumerator Start()
    {
        GameObject pct = GameObject.FindWithTag("PortalController");
        PortalColisionController PCScript = (PortalColisionController) pct.GetComponent("PortalColisionController");
        PCScript.Player = gameObject;
        PCScript.PlayerScript = (FpsWalker) gameObject.GetComponent(typeof (FpsWalker));
        PortalShootScript = (PortalShoot) gameObject.GetComponent(typeof (PortalShoot));
        controller = (CharacterController) GetComponent(typeof (CharacterController));
        // Replaces the prefab reference with the spawned clone, so GunCursor afterwards always
        // refers to the instance.
        GunCursor = (GameObject) Instantiate(GunCursor, 
            new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
        GunCursor.active = false;
        if (GunModel) GunModel.animation.Play("closed");

        // Settings and volumes below are applied only after this one-second wait.
        yield return new WaitForSeconds(1);
        
        StartCoroutine(ShowGun(true));

        // Set after ShowGun is started. Because ShowGun first waits 0.15 s and the hands stay
        // hidden while they slide in, gunHideTime is still above 0.2 at its check, so both power
        // dials refill.
        gunHideTime = 1f;
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume",.5f);
        MasterVolume = PlayerPrefs.GetFloat("MasterVolume",.5f);
        Mute = (PlayerPrefs.GetInt("Mute")==1);
        InvertAxis = (PlayerPrefs.GetInt("InvertAxis")==1);
        MouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity",.5f);
        // With the default MasterVolume of 0.5, the player source gets 0.8 and the gun source 0.2.
        audio.volume = 1.6f * MasterVolume;
        audio.mute = Mute;
        GunSound.audio.volume = .4f * MasterVolume;
        GunSound.audio.mute = Mute;
    }

    /// <summary>
    /// Coroutine that requests the hands to show or hide; if neither portal colour is allowed they
    /// are always hidden. Showing enables the cursor after 0.15 s, plays "opening", refills the
    /// dials if the gun was hidden over 0.2 s, and after 0.6 s sets GunOpened only if "opening" is
    /// still playing. Hiding clears GunOpened at once, which blocks firing straight away.
    /// </summary>
    public virtual IEnumerator ShowGun(bool state)
    {
        CmndHideWeapon = !state;
        if (!AllowGreenPortal && !AllowRedPortal) CmndHideWeapon = true;
        
        if (state)
        {
            yield return new WaitForSeconds(.15f);
            GunCursor.active = true;
            if (AllowGreenPortal || AllowRedPortal)
            {
                GunModel.animation.Stop();
                GunModel.animation.Play("opening");
                if (gunHideTime > 0.2f)
                {
                    GreenShootPower = 1.0f;
                    RedShootPower = 1.0f;
                }
                yield return new WaitForSeconds(0.6f);
                GunOpened = GunModel.animation.IsPlaying("opening");   
            }
        }
        else
        {
            GunOpened = false;
            GunCursor.active = false;
            if (AllowGreenPortal || AllowRedPortal)
            {
                GunModel.animation.Stop();
                GunModel.animation.Play("closing");
            }
        }
    }

    /// <summary>
    /// These only set the request; Update moves ZoomState toward it while the weapon is shown and
    /// clears it while hidden.
    /// </summary>
    public virtual void ZoomIn() { CmndZoomWeapon = true; }
    public virtual void ZoomOut() { CmndZoomWeapon = false; }
    public virtual void Zoom() { CmndZoomWeapon = !CmndZoomWeapon; }

    public virtual void Update()
    {
        // Applied every frame, so cursor lock is held even after focus changes reset it.
        if (cursorDisabled)
        {
            Screen.showCursor = false;
            Screen.lockCursor = true;
        }
        else
        {
            Screen.showCursor = true;
            Screen.lockCursor = false;
        }
        
        // When hidden but the hands are not exactly at HandHide, WeaponHidden flips back so the
        // easing runs again; the show branch mirrors this with HandShow.
        if (CmndHideWeapon)
        {
            if (!WeaponHidden)
            {
                HiddingState = Mathf.Clamp01(HiddingState - Time.deltaTime * 3);
                if (HiddingState == 0) WeaponHidden = true;
            }
            else if (Hands.transform.localPosition != HandHide)
                WeaponHidden = false;
        }
        else if (WeaponHidden)
        {
            HiddingState = Mathf.Clamp01(HiddingState + Time.deltaTime * 3);
            if (HiddingState == 1) WeaponHidden = false;
        }
        else if (Hands.transform.localPosition != HandShow)
            WeaponHidden = true;

        // Counts continuous hidden time; ShowGun compares it with 0.2 s.
        if (WeaponHidden) gunHideTime += Time.deltaTime;
        else gunHideTime = 0;
        
        // Sine easing, e.g. HiddingState 0.5 gives sin 45° ≈ 0.71 of the way, so the slide slows
        // near its ends.
        Hands.transform.localPosition = Vector3.Slerp(HandHide, HandShow, Mathf.Sin(HiddingState * 90 * Mathf.Deg2Rad));
        Hands.transform.localRotation = Quaternion.Slerp(HandHideRotation, HandShowRotation, Mathf.Sin(HiddingState * 90 * Mathf.Deg2Rad));
        // Once the gun is open, idle loops whenever no other clip is playing.
        if (GunOpened && !GunModel.animation.isPlaying) GunModel.animation.Play("idle");

        GreenShootPower = Mathf.Clamp01(GreenShootPower - Time.deltaTime / 2);
        RedShootPower = Mathf.Clamp01(RedShootPower - Time.deltaTime / 2);
        // On reaching zero the power is reset to a random value up to 0.02, so each dial sits just
        // above its rest angle.
        if (GreenShootPower == 0) GreenShootPower = UnityEngine.Random.value / 50;
        if (RedShootPower == 0) RedShootPower = UnityEngine.Random.value / 50;
        
        if (GreenArrow)
        {
            float EA = GreenShootPower * 180f;
            var GA = GreenArrow.localRotation;
            var GE = GA.eulerAngles;
            // Rotation is round-tripped through Euler angles so that only z is changed.
            GE.z = EA;
            GA.eulerAngles = GE;
            GreenArrow.localRotation = GA;
        }
        if (RedArrow)
        {
            float EA = RedShootPower * 180f;
            var RA = RedArrow.localRotation;
            var RE = RA.eulerAngles;
            RE.z = EA;
            RA.eulerAngles = RE;
            RedArrow.localRotation = RA;
        }

        // Zoom can only increase while the weapon is shown; hiding drops the request and eases
        // back out.
        if (!WeaponHidden)
            if (CmndZoomWeapon) ZoomState = Mathf.Clamp01(ZoomState + Time.deltaTime * 7);
            else ZoomState = Mathf.Clamp01(ZoomState - Time.deltaTime * 7);
        else
        {
            CmndZoomWeapon = false;
            ZoomState = Mathf.Clamp01(ZoomState - Time.deltaTime * 7);
        }
        // Linear in ZoomState, e.g. 0.5 gives 15 + 55 * 0.5 = 42.5 degrees for Eyes.
        Eyes.camera.fieldOfView = minFOWValue + (maxFOWValueE - minFOWValue) * (1 - ZoomState);
        GunCamera.camera.fieldOfView = minFOWValue + (maxFOWValueG - minFOWValue) * (1 - ZoomState);
    }

    /// <summary>
    /// Physics step: contacts and gravity, input, gun and look animation, heading, then jump,
    /// friction, acceleration, anti-gravity, cap and move. The order matters because contact
    /// response and friction both act on the velocity the move uses.
    /// </summary>
    public virtual void FixedUpdate()
    {
        // Body tilt and eye height ease back toward rest by 10 * deltaTime per step.
        Body.transform.localRotation = Quaternion
            .Lerp(Body.transform.localRotation, Quaternion.identity, Time.deltaTime * 10);
        Eyes.transform.localPosition = Vector3
            .Lerp(Eyes.transform.localPosition, new Vector3(0,.5f,0), Time.deltaTime * 10);
        // Compared with the 300 threshold; this result widens the contact filter below.
        LowSpeed = Velocity.magnitude < MinPortalOutgoingSpeed;

        if (!AntiGravity && !controller.isGrounded)
        {
            // frameTime is refreshed later in this step, so gravity uses the previous step's
            // value, which is 0 on the first step.
            Velocity.y -= gravity * frameTime;
        }

        foreach (iHitter hitter in hitController.getVectors())
        {
            // && binds tighter than ||, so a contact applies once it lasts past MaxTouchTime on
            // any layer, or on layers 15 or 16 if it has lasted 0.05 s, touchPortalZone is active,
            // or the player is slow on a floor-like surface.
            if (hitter.time > MaxTouchTime * Time.timeScale || (hitter.time > 0.05f * Time.timeScale || touchPortalZone > 0 || (LowSpeed && Vector3.Angle(hitter.normal, new Vector3(0, 1, 0)) < 80)) && (hitter.layer == 15 || hitter.layer == 16))
            {
                if (Vector3.Angle(hitter.normal, new Vector3(0, 1, 0)) < 80)
                {
                    // Floor-like normals, under 80 degrees from up, are treated as straight up, so
                    // slopes cancel only vertical velocity; a landing sound plays when falling
                    // faster than 350.
                    hitter.normal = new Vector3(0, 1, 0);
                    if (Velocity.y < -350 && Sound)
                    {
                        audio.Stop();
                        audio.clip = land;
                        audio.Play();
                    }
                }

                // Removes the velocity component into the surface and then adds a small downward
                // velocity. For example, (100, -200, 0) on a floor becomes (100, 0, 0) and then
                // (100, -10, 0).
                Velocity -= hitter.normal * Vector3.Dot(Velocity, hitter.normal);
                Velocity.y -= 10;
            }
        }

        // Upward motion stops when a short ray from 0.75 above the origin hits something within
        // 0.15 units.
        if (Velocity.y > 0 && Physics.Raycast(transform.position + Vector3.up * 0.75f, Vector3.up, .15f, HeadLayerMaskHit))
        {
            Velocity.y = 0;
        }

        // Decays by one per second of game time, clamped to 0..1.
        if (touchPortalZone > 0)
            touchPortalZone = Mathf.Clamp01(touchPortalZone - Time.deltaTime);

        moveDirection = Vector3.zero;
        // Held-state reads, each with alternate keys; only pause uses GetKeyDown.
        btnUse = (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.World13));
        btnJump = Input.GetButton("Jump");
        btnRedPortal = (Input.GetMouseButton(1) || Input.GetKey(KeyCode.T) || Input.GetKey(KeyCode.World16));
        btnGreenPortal = (Input.GetMouseButton(0) || Input.GetKey(KeyCode.Y) || Input.GetKey(KeyCode.World15));
        btnSlowMotion = (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.World11));
        btnForvard = (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.World12) || Input.GetKey(KeyCode.UpArrow));
        btnRight = (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.World2) || Input.GetKey(KeyCode.RightArrow));
        btnLeft = (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.World0) || Input.GetKey(KeyCode.LeftArrow));
        btnBack = (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.World1) || Input.GetKey(KeyCode.DownArrow));
        btnFix = (Input.GetKey(KeyCode.F) || Input.GetKey(KeyCode.World3));
        btnZoom = (Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.World14));
        btnZoomIn = Input.GetAxis("Mouse ScrollWheel") > 0;
        btnZoomOut = Input.GetAxis("Mouse ScrollWheel") < 0;
        // Pause reloads the current scene instead of pausing.
        btnPause = (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.World22));
        btnEscape = Input.GetKey(KeyCode.Escape);

        if (btnPause)
        {
            Application.LoadLevel(Application.loadedLevelName);
        }

        // accRun replaces accMove only for forward input with no strafe.
        accType = accMove;

        if (btnLeft)
        {
            moveDirection.x = -1;
            // Strafe bob plays only for pure strafing while grounded and moving above 25
            // horizontally.
            if (!btnBack && !btnForvard && grounded && PlaneVelocity.magnitude > 25)
            {
                movingTime += Time.deltaTime * movingSpeed;
                gunHolderH = Mathf.Lerp(gunHolderH, (3 - Mathf.Sin(-movingTime*360*1.5f*Mathf.Deg2Rad))/2, Time.deltaTime*5);
                gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime*360*1.5f*Mathf.Deg2Rad+90)), Time.deltaTime*5);
            }
        }
        else if (btnRight)
        {
            moveDirection.x = 1;
            if (!btnBack && !btnForvard && grounded && PlaneVelocity.magnitude > 25)
            {
                movingTime += Time.deltaTime * movingSpeed;
                gunHolderH = Mathf.Lerp(gunHolderH, (-3 + Mathf.Sin(-movingTime*360*1.5f*Mathf.Deg2Rad))/2, Time.deltaTime*5);
                gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime*360*1.5f*Mathf.Deg2Rad+90)), Time.deltaTime*5);
            }
        }

        if (btnBack)
        {
            moveDirection.z = -1;
            if (grounded && PlaneVelocity.magnitude > 25)
            {
                movingTime += Time.deltaTime * movingSpeed;
                gunHolderH = Mathf.Lerp(gunHolderH, Mathf.Sin(-movingTime*360*1.5f*Mathf.Deg2Rad), Time.deltaTime*8);
                gunHolderV = Mathf.Lerp(gunHolderV, -Mathf.Abs(Mathf.Cos(-movingTime*360*1.5f*Mathf.Deg2Rad+90)), Time.deltaTime*8);
                gunHolderB = Mathf.Lerp(gunHolderB, .4f, Time.deltaTime*5);
            }
        }
        else if (btnForvard)
        {
            moveDirection.z = 1;
            // moveDirection.x is already set by the strafe branch above, so this can test it.
            if (moveDirection.x == 0) accType = accRun;   
            if (grounded && PlaneVelocity.magnitude > 25)
            {
                movingTime += Time.deltaTime * movingSpeed;
                gunHolderH = Mathf.Lerp(gunHolderH, Mathf.Sin(movingTime*360*1.5f*Mathf.Deg2Rad), Time.deltaTime*8);
                gunHolderV = Mathf.Lerp(gunHolderV, Mathf.Abs(Mathf.Cos(-movingTime*360*1.5f*Mathf.Deg2Rad+90)), Time.deltaTime*8);
                gunHolderB = Mathf.Lerp(gunHolderB, -.4f, Time.deltaTime*5);
            }
        }
        
        // With no input the bob phase restarts and the holder eases back to centre.
        if (moveDirection.magnitude == 0)
        {
            movingTime = 0;
            gunHolderH = Mathf.Lerp(gunHolderH, 0, Time.deltaTime*5);
            gunHolderV = Mathf.Lerp(gunHolderV, 0, Time.deltaTime*5);
        }

        // The R key toggles zoom once per press; the scroll wheel below sets the zoom state
        // directly each step.
        if (btnZoom)
        {
            if (!btnZoomPressed)
            {
                btnZoomPressed = true;
                Zoom();
            }
        }
        else
        {
            btnZoomPressed = false;
        }

        if (btnZoomIn)
        {
            ZoomIn();
        }
        
        if (btnZoomOut)
        {
            ZoomOut();
        }

        // Holding use suppresses firing. A shot needs a fresh press, no shot still in recoil, an
        // open gun and the colour allowed. If both buttons are pressed on the same step, red sets
        // gunShooting first and blocks green.
        if (btnRedPortal && !btnUse)
        {
            if (!btnRedPortalPressed && !gunShooting && GunOpened && AllowRedPortal)
            {
                GunSound.audio.clip = Gun_shoot_red;
                GunSound.audio.Play();
                GunModel.animation.CrossFade("fire");
                PortalShootScript.MakePortal(1);
                gunShooting = true;
                gunShootTime = 0;
                RedShootPower = 1.0f;
                btnRedPortalPressed = true;
            }
        }
        else
        {
            btnRedPortalPressed = false;
        }


        if (btnGreenPortal && !btnUse)
        {
            if (!btnGreenPortalPressed && !gunShooting && GunOpened && AllowGreenPortal)
            {
                GunSound.audio.clip = Gun_shoot_green;
                GunSound.audio.Play();
                GunModel.animation.CrossFade("fire");
                PortalShootScript.MakePortal(2);
                gunShooting = true;
                gunShootTime = 0;
                GreenShootPower = 1.0f;
                btnGreenPortalPressed = true;
            }
        }
        else
        {
            btnGreenPortalPressed = false;
        }

        if (btnSlowMotion)
        {
            if (!btnSlowMotionPressed)
            {
                btnSlowMotionPressed = true;
                // The fixed step is scaled with timeScale, so 0.002 at 0.1× still gives one
                // physics step per 0.02 real seconds.
                if (Time.timeScale != 1)
                {
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = .02f;
                }
                else
                {
                    Time.timeScale = .1f;
                    Time.fixedDeltaTime = .002f;
                }
            }
        }
        else
        {
            btnSlowMotionPressed = false;
        }

        // Escape and Tab both load scene index 2.
        if (btnEscape)
        {
            if (!btnEscapePressed)
            {
                Application.LoadLevel(2);
            }
        }
        else
        {
            btnEscapePressed = false;
        }
    
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            Application.LoadLevel(2);
        }
        
        // Recoil target is -sin(t * 1800°) for t clamped to 0.1 s: it peaks at -1 at 0.05 s, is
        // back at 0 by 0.1 s, and gunShooting clears at 0.5 s.
        if (gunShooting)
        {
            if (gunShootTime < 0.5f)
            {
                gunShootTime += Time.deltaTime;
                gunHolderB = Mathf.Lerp(gunHolderB,
                    -Mathf.Sin(Mathf.Clamp(gunShootTime, 0, .1f) * 10 * 180 * Mathf.Deg2Rad), Time.deltaTime * 5);
                gunHolderR = Mathf.Lerp(gunHolderR, 20 * -Mathf.Sin(
                                            Mathf.Clamp(gunShootTime, 0, .1f) * 10 * 180 * Mathf.Deg2Rad),
                    Time.deltaTime * 5);
            }
            else
            {
                gunShooting = false;
                gunShootTime = 0;
            }
        }
        else
        {
            gunHolderB = Mathf.Lerp(gunHolderB, 0, Time.deltaTime * 5);
            gunHolderR = Mathf.Lerp(gunHolderR, 0, Time.deltaTime * 5);
        }

        //Gun Holder transform
        Vector3 holderPosition = GunHolder.transform.localPosition;
        // Bob and recoil units to local offsets, e.g. gunHolderH 1 gives x 0.04 and gunHolderB
        // -0.4 gives z -0.08.
        holderPosition.x = gunHolderH / 25;
        holderPosition.y = gunHolderV / 50;
        holderPosition.z = gunHolderB / 5;
        GunHolder.transform.localPosition = holderPosition;
        Vector3 holderAngles = GunHolder.transform.localEulerAngles;
        holderAngles.x = gunHolderR;
        GunHolder.transform.localEulerAngles = holderAngles;

        // While the portal-exit timer runs, input is dropped; otherwise the direction is
        // normalized so diagonals are not faster, e.g. (1,0,1) becomes (0.707,0,0.707).
        if (StopMovingWhileShootingWithPortalInWhichYouArePlaced > 0)
        {
            StopMovingWhileShootingWithPortalInWhichYouArePlaced = Mathf.Clamp01(StopMovingWhileShootingWithPortalInWhichYouArePlaced-Time.deltaTime);
            moveDirection = Vector3.zero;
        }
        
        else moveDirection.Normalize();

        // Seeds gun sway from the first look reading so it does not ease in from zero.
        if (h == -1000 || v == -1000)
        {
            gunh = MouseSensitivity * 2 * horizontalSpeed * Input.GetAxis("Mouse X") * (.1f + .4f * (1 - ZoomState));
            gunv = MouseSensitivity * 2 * verticalSpeed * Input.GetAxis("Mouse Y") * (.1f + .4f * (1 - ZoomState));
            if (InvertAxis)
            {
                gunv = gunv * -1;
            }
        }

        // Zoom scales look speed from 0.5 down to 0.1, a fifth. With the defaults, 0.5 * 2 * 1.5 *
        // 0.5 = 0.75 degrees per unit of Mouse X.
        h = MouseSensitivity * 2 * horizontalSpeed * Input.GetAxis("Mouse X") * (.1f + .4f * (1 - ZoomState));
        v = MouseSensitivity * 2 * verticalSpeed * Input.GetAxis("Mouse Y") * (.1f + .4f * (1 - ZoomState));
        if (InvertAxis)
        {
            v = v * -1;
        }

        // Within two degrees of the pitch limits, the pitch change is multiplied by 5 and then
        // clamped below.
        if (Eyes.transform.localEulerAngles.x > 180 && Eyes.transform.localEulerAngles.x < 272)
            v *= 5;

        if (Eyes.transform.localEulerAngles.x <= 180 && Eyes.transform.localEulerAngles.x > 88)
            v *= 5;

        // The gun lags the look input at 5 * deltaTime; gunb follows whichever sway axis is
        // larger.
        gunh = Mathf.Lerp(gunh, h, Time.deltaTime * 5);
        gunv = Mathf.Lerp(gunv, v, Time.deltaTime * 5);
        gunb = Mathf.Lerp(gunb, Mathf.Max(Mathf.Abs(gunh), Mathf.Abs(gunv)), Time.deltaTime * 5);

        // Keeps pitch within 0..90 or 270..360 in Unity's Euler range.
        float rote = Eyes.transform.localEulerAngles.x - v;
        if (rote > 180) rote = Mathf.Clamp(rote, 270, 360);
        else if (rote >= 0) rote = Mathf.Clamp(rote, 0, 90);

        Vector3 EyesFlat = new Vector3(Eyes.transform.forward.x, 0, Eyes.transform.forward.z);
        Vector3 BodyFlat = new Vector3(transform.forward.x, 0, transform.forward.z);
        Vector3 flat;

        flat = EyesFlat;
        // When the eyes' horizontal heading differs from the body's, the body heading is used, so
        // the eyes are slerped back to the body's yaw before pitch is written.
        if (Vector3.Angle(EyesFlat, BodyFlat) != 0) flat = BodyFlat;

        Eyes.transform.rotation = Quaternion.Slerp(Eyes.transform.rotation, Quaternion.LookRotation(flat), Time.deltaTime * 10);
        Vector3 eyesAngles = Eyes.transform.localEulerAngles;
        eyesAngles.x = rote;
        Eyes.transform.localEulerAngles = eyesAngles;

        gunPosH = gunh;
        gunPosV = gunv;
        gunPosB = gunb;

        // Limits sway inputs to ±13, ±5 and at most 10.
        if (Mathf.Abs(gunPosH) > 13) gunPosH = 13 * Mathf.Sign(gunPosH);
        if (Mathf.Abs(gunPosV) > 5) gunPosV = 5 * Mathf.Sign(gunPosV);
        if (gunPosB > 10) gunPosB = 10 * Mathf.Sign(gunPosB);

        // Only gunb above 5 moves the gun, e.g. 8 becomes 3 and then 0.3 after the division below.
        if (gunPosB > 5) gunPosB -= 5;
        else gunPosB = 0;

        gunPosH /= 20;
        gunPosV /= 10;
        gunPosB /= 10;

        // Magnitudes under 0.001 are snapped to zero.
        if (!(Mathf.Abs(gunPosH) >= .001f)) gunPosH = 0;
        if (!(Mathf.Abs(gunPosV) >= .001f)) gunPosV = 0;
        if (!(gunPosB >= .001f)) gunPosB = 0;

        Vector3 gunPosition = Gun.transform.localPosition;
        // Maximum offsets are x ±0.1625 and y ±0.055 from sway, plus up to -0.2 in y and -0.5 in z
        // from gunb, with z always shifted by -0.075.
        gunPosition.x = -.25f * gunPosH;
        gunPosition.y = -.11f * gunPosV - .4f * gunPosB;
        gunPosition.z = -1 * gunPosB - .075f;
        Gun.transform.localPosition = gunPosition;

        // Mouse X yaws the whole body; pitch stays on Eyes.
        transform.Rotate(0, h, 0);
        FpsDirection.x = Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad);
        FpsDirection.z = Mathf.Cos(transform.eulerAngles.y * Mathf.Deg2Rad);
        // Horizontal velocity within ±1 is zeroed; PlaneVelocity copies only x and z.
        if (Mathf.Abs(Velocity.x) <= 1) Velocity.x = 0;
        PlaneVelocity.x = Velocity.x;
        if (Mathf.Abs(Velocity.z) <= 1) Velocity.z = 0;
        PlaneVelocity.z = Velocity.z;

        if (moveDirection.magnitude != 0)
        {
            // Converts input to a clockwise heading from forward, e.g. left (-1,0,0) is 180° from
            // right, so it becomes 360 - 90 = 270.
            if (Vector3.Angle(Vector3.right, moveDirection) <= 90)
                moveAngle = Vector3.Angle(Vector3.forward, moveDirection);
            else
                moveAngle = 360 - Vector3.Angle(Vector3.forward, moveDirection);
        }
        else
            moveAngle = 0;

        // Keeps moveAngle + yaw under 360, e.g. yaw 100 with 270 gives -90, a world heading of
        // 10°.
        if (moveAngle + transform.eulerAngles.y >= 360)
            moveAngle -= 360;

        AccDirection.x = Mathf.Sin((moveAngle + transform.eulerAngles.y) * Mathf.Deg2Rad);
        AccDirection.z = Mathf.Cos((moveAngle + transform.eulerAngles.y) * Mathf.Deg2Rad);

        // Without input there is no acceleration direction.
        if (moveDirection.magnitude == 0) AccDirection = Vector3.zero;

        // frameTime is set here, after gravity has already used the previous value.
        frameTime = Time.deltaTime;
        if (btnJump)
        {
            if (!btnJumpPressed)
            {
                // Jump needs a fresh press and a grounded result from the previous move.
                if (grounded) FPM_Jump();
                btnJumpPressed = true;
            }
        }
        else
        {
            btnJumpPressed = false;
        }

        // Friction runs before acceleration, so acceleration sees the slowed velocity.
        FPM_Friction();

        // Grounded on a non-ice surface uses rate 10 and plays footsteps; on ice it uses
        // pm_accelerate. Airborne and slicked use pm_airaccelerate.
        stepTime += Time.deltaTime;
        if (!slicked)
        {
            if (grounded && !iced)
            {
                FPM_Accelerate(AccDirection * accType, 10);
                
                if (AccDirection.magnitude > 0 && Sound && stepTime > .4f) //Walk
                {
                    stepTime = 0;
                    // Picks from 1 to 4; a repeat advances to the next clip, and 4 wraps around to
                    // 1.
                    lastHit = (int)Mathf.Round(UnityEngine.Random.value*3 + 1);
                    if (lastHit != lastStep) lastStep = lastHit;
                    else if (lastHit == 4) lastStep = 1;
                    else lastStep++;
                    audio.Stop();
                    if (lastStep == 1) audio.clip = step_1;
                    else if (lastStep == 2) audio.clip = step_2;
                    else if (lastStep == 3) audio.clip = step_3;
                    else audio.clip = step_4;
                    audio.Play();
                }
            }
            
            else if (grounded && iced)
            {
                FPM_Accelerate(AccDirection * accType, pm_accelerate);
            }
            else if (flying) FPM_Accelerate(AccDirection * accType, pm_airaccelerate);
        }
        else FPM_Accelerate(AccDirection * accType, pm_airaccelerate);
        
        // Projects the pull toward GravityCenter onto the plane perpendicular to GravityNormal. It
        // steers along the input when the input points with the pull, otherwise partly against the
        // pull. Velocity is then lerped toward the resulting force.
        if (AntiGravity)
        {
            Vector3 GravityPull = GravityCenter - transform.position;
            // (n × p) × n equals p - n(n·p) for a unit n, which is the part of p lying in the
            // plane.
            Vector3 GravityCross = Vector3.Cross(GravityNormal, GravityPull);
            Vector3 AntiGravityDirection = Vector3.Cross(GravityCross, GravityNormal);
            Vector3 DirectionRelativeToAccDirection = Vector3.zero;
            Vector3 accAntiGravityDirection = Vector3.zero;
            if (AccDirection != Vector3.zero)
            {
                Vector3 AccDirection3D = AccDirection;
                Vector3 tempAccCross = Vector3.Cross(GravityNormal, AccDirection3D);
                accAntiGravityDirection = Vector3.Cross(tempAccCross, GravityNormal);
                if (Vector3.Dot(accAntiGravityDirection, AntiGravityDirection) > 0)
                    DirectionRelativeToAccDirection = accAntiGravityDirection;
                else DirectionRelativeToAccDirection = accAntiGravityDirection - AntiGravityDirection;
            }
            else DirectionRelativeToAccDirection = AntiGravityDirection;

            Vector3 AGForceVector = GravityNormal * AntiGravityForce;
            // The dot equals the squared in-plane length, so once the player is over the centre
            // the push follows the input alone, and is zero with no input.
            if (Vector3.Dot(AntiGravityDirection, GravityPull) > .01f)
                AGForceVector += DirectionRelativeToAccDirection.normalized * AntiGravityForce * 1.3f;
            else 
                AGForceVector += accAntiGravityDirection.normalized * AntiGravityForce * 1.3f;
            // At a 0.02 s step this moves 30% of the way toward the force each step.
            Velocity = Vector3.Lerp(Velocity, AGForceVector, Time.deltaTime * 15);
        }

        // Caps total speed, vertical included.
        if (Velocity.magnitude > MaximumSpeed)
            Velocity = Velocity.normalized * MaximumSpeed;
        
        // For example, 300 units/s at 0.02 s moves 6 / 30 = 0.2 world units.
        flags = controller.Move(Velocity * frameTime / scale);
        // The grounded state used by the next step comes from this move's collision flags.
        grounded = ((flags & CollisionFlags.Below) != 0);

        // groundTime restarts on the landing step and then accumulates. Friction needs it above
        // 0.1 s, which is about 6 steps at 0.02 s, and a new jump needs it above 0.3 s.
        if (grounded && flying) groundTime = 0;
        if (grounded) groundTime += frameTime;
        if (groundTime > .3f) jumped = 0;
        
        // Stored for the next step's landing test and air acceleration.
        flying = !grounded;

        // Called after the move, whose collision callbacks have just added this step's contacts.
        hitController.check();
    }

    /// <summary>
    /// Adds wish * frameTime * accel only while speed along the wish direction is below its
    /// magnitude. With 80 at rate 10 and a 0.02 s step, 16 is added per step, so 80 is reached in 5
    /// steps; it can overshoot by up to one step's increment.
    /// </summary>
    public virtual void FPM_Accelerate(Vector3 wishSpeed, float accel)
    {
        if (wishSpeed.magnitude == 0) return;
        float currentSpeed = Vector3.Dot(Velocity, wishSpeed.normalized);
        if (currentSpeed < wishSpeed.magnitude)
            Velocity += wishSpeed * frameTime * accel;
    }

    /// <summary>
    /// Scales only horizontal velocity. Grounded speed ignores y, while airborne speed includes it
    /// but gets no drop.
    /// </summary>
    public virtual void FPM_Friction()
    {
        Vector3 vec = Velocity;
        if (grounded) vec[1] = 0;

        float speed = vec.magnitude;

        // Horizontal speed under 1 is zeroed.
        if (speed < 1)
        {
            Velocity[0] = 0;
            Velocity[2] = 0;
            return;
        }

        float drop = 0, friction, control;

        friction = pm_friction;
        // drop = max(speed, 60) * 6 * frameTime. For example, 200 at 0.02 s drops 24, giving a
        // factor of 176 / 200 = 0.88, and 30 drops 7.2.
        if (grounded && !iced && !slicked && !(groundTime <= 0.1f))
        {
            control = (speed < pm_stopspeed) ? pm_stopspeed : speed;
            drop += control * friction * frameTime;
        }

        float newspeed = speed - drop;
        if (newspeed < 0) newspeed = 0;
        // speed is at least 1 here, so the division is defined.
        newspeed /= speed;

        Velocity[0] = Velocity[0] * newspeed;
        Velocity[2] = Velocity[2] * newspeed;
    }

    /// <summary>
    /// Jumps only if jumped is 0 and some collected hit is within 70 degrees of up and not tagged
    /// "slick". Vertical velocity is replaced with accJump and horizontal velocity is kept. xWalls
    /// is cleared on every call, whether or not a jump happens.
    /// </summary>
    public virtual void FPM_Jump()
    {
        var jumpvel = new Vector3();

        float floorAngle = 1000;

        // jumped is reset only after 0.3 s on the ground, which blocks another jump until then.
        if (jumped == 0)
        {
            foreach (ControllerColliderHit hit in xWalls)
            {
                if (hit == null || !hit.collider) continue;
                float angle = Vector3.Angle(Vector3.up, hit.normal);
                if (floorAngle > angle && angle <= 70 && hit.gameObject.tag != "slick") floorAngle = angle;
            }
            if (floorAngle >= 0 && floorAngle < 1000)
            {
                // jumpvel starts as zero, so the applied force is (0, 160, 0).
                jumpvel *= 0.75f;
                jumpvel.y = 1;
                Vector3 force = jumpvel * accJump;
                Velocity[0] += force[0];
                Velocity[2] += force[2];
                // Replaces vertical velocity, so a fall in progress does not reduce the jump
                // height.
                Velocity[1] = force[1];
                jumped = 1;
                if (floorAngle <= 89 && Sound && Velocity.magnitude < 500)//Jump
                {
                    audio.Stop();
                    audio.clip = jump;
                    audio.Play();
                }
            }
        }
        xWalls.Clear();
    }

    /// <summary>
    /// Acts only when nearly still, replacing velocity with vec * 15.
    /// </summary>
    public virtual void Shake(Vector3 vec)
    {
        if (Velocity.magnitude < 15) Velocity = vec * 15;
    }
    
    /// <summary>
    /// Acts only for horizontal speeds between 5 and 100. It pushes velocity along vec * 50, moves
    /// the player 0.2 units along vec, and blocks input for 0.1 s.
    /// </summary>
    public virtual void SetStopMovingWhileShootingWithPortalInWhichYouArePlaced(Vector3 vec)
    {
        if (PlaneVelocity.magnitude > 5 && PlaneVelocity.magnitude < 100)
        {
            Velocity = vec * 50;
            transform.position = transform.position + vec * .2f;
            StopMovingWhileShootingWithPortalInWhichYouArePlaced = 0.1f;
        }
    }
    
    public virtual void SetAntiGravity(bool Active) { AntiGravity = Active; }

    /// <summary>
    /// Captures the surface normal and centre only while anti-gravity is off, so set the parameters
    /// before SetAntiGravity(true); they stay fixed while it is active.
    /// </summary>
    public virtual void SetAntiGravityParams(GameObject AGGO)
    {
        if (!AntiGravity)
        {
            AntiGravityGO = AGGO;
            GravityNormal = AGGO.transform.up;
            GravityCenter = AGGO.transform.position;
        }
    }

    /// <summary>
    /// HandHideRotation is assigned only here; Update slerps the hands between it and
    /// HandShowRotation.
    /// </summary>
    public virtual void Main()
    {
        HandHideRotation.eulerAngles = new Vector3(350,300,15);
    }
}

/*
 * Manages a pair of portals in a Unity scene and uses Physics.IgnoreCollision to decide which
 * colliders near each portal can touch: each other, the portal's scanner colliders, its shields
 * and the walls it sits on. AddPortal, AddCollision, AddOutCollision and DeletePortal only set
 * fields and flags and then call PropertiesUpdate. PropertiesUpdate is the one place that switches
 * the portal*isON and Collision*isON states, and it rebuilds the portal-to-portal mappings
 * whenever both portals are on. CreatePortals spawns portal prefabs from the two
 * PortalRegistration records and then clears them. Objects near each portal live in
 * portal1_objects or portal2_objects; RemoveObject takes one out and RecalculatePortalCollisions
 * reapplies the pairwise rules to those that remain.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PortalColisionController : MonoBehaviour {

    /// <summary>
    /// Prefab that MakeSound instantiates; it must carry a PortalShootSound component, because
    /// MakeSound reads that component without a null check.
    /// </summary>
    public GameObject          SoundObject;

    /// <summary>
    /// Maps an id to an iObject for each object near portal 1; RemoveObject and
    /// RecalculatePortalCollisions prune entries whose iObject or collider is gone.
    /// </summary>
    public Hashtable           portal1_objects;
    public Hashtable           portal2_objects;
    /// <summary>
    /// Points at portal1_objects or portal2_objects while RecalculatePortalCollisions walks one of
    /// them; between calls it only shows which map was walked last.
    /// </summary>
    private Hashtable          objects; //bufer for portal_*_objects
    /// <summary>
    /// Transforms that receive AddPortal and DestroyPortal by SendMessage, with the portal number
    /// as the argument; null or destroyed entries are skipped but stay in the table.
    /// </summary>
    public Hashtable           MagnetObjects;

    // walls list, that would be ignored for main player object
    public Hashtable           IgnoredWalls_P1;
    /// <summary>
    /// Walls that objects in portal 2's zones may be made to ignore, matching what IgnoredWalls_P1
    /// does for portal 1.
    /// </summary>
    public Hashtable           IgnoredWalls_P2;
    /// <summary>
    /// CreatePortals copies this into P1 or P2, depending on the prefab's tag, only when it has
    /// entries, and empties it at the end of every call.
    /// </summary>
    public Hashtable           IgnoredWalls_Tmp; //collections for temporary keeping of walls for ignore list. Used for complex objects !!!

    // parameters from portal prefab object
    public Collider            Shield1;
    /// <summary>
    /// Shield1 and Shield2: an object collides with a shield only when its parent object's IgnoreIT
    /// names that portal, and ignores it otherwise; PropertiesUpdate destroys both shields when the
    /// portals face almost opposite ways less than 0.5 units apart.
    /// </summary>
    public Collider            Shield2;
    /// <summary>
    /// Sparks1/Sparks2 are spawned at the shot point for 0.8 s when portals are not placed anew;
    /// SparksFw1/SparksFw2 are spawned at a new portal for 0.49 s; the prefab's Portal1 tag picks
    /// which of the two is used.
    /// </summary>
    public GameObject          Sparks1;
    public GameObject          Sparks2;
    public GameObject          SparksFw1;
    public GameObject          SparksFw2;

    // origninal position of каждый портал. Used for portal registrator !!! 
    public PortalRegistration  PortalRegister1;
    /// <summary>
    /// Portal number and transform for which CreatePortals builds a shadow when it does not place
    /// portals anew; a number of 0 or less means none, and CreatePortals resets both fields on
    /// every call.
    /// </summary>
    public int                 PortalRegstrOld_Num;
    public Transform           PortalRegstrOld_Obj;
    public PortalRegistration  PortalRegister2;


    /// <summary>
    /// Scratch fields: MainObject holds the GameObject that Parent.GetParent returns for a
    /// collider, and the two component fields hold what was read from it; every use overwrites
    /// them.
    /// </summary>
    private ModifiedObjectScript ModifiedObjectScript_Script; //component
    private GameObject         MainObject; // main object from ParentControler
    private IgnoreIT           IgnoreIT_Script;//component

    /// <summary>
    /// Changed only in PropertiesUpdate: portal*isON turns on once a registered portal transform
    /// exists, and Collision*isON turns on once its In and Out scanners and its mesh are all
    /// present; deleting a portal clears both.
    /// </summary>
    public bool portal1isON;
    public bool portal2isON;
    public bool Collision1isON;
    public bool Collision2isON;

    /// <summary>
    /// Set by AddPortal; PropertiesUpdate destroys their GameObjects on deletion, and
    /// RecalculatePortalCollisions compares ModifiedObjectScript.Portal and IgnoreIT.Portal against
    /// them.
    /// </summary>
    public Transform portal1; //portal 1 object
    public Transform portal2; //portal 2 object
    public GameObject portal1Shadow;
    public GameObject portal1Shadow_A;
    public GameObject portal2Shadow;
    public GameObject portal2Shadow_A;

    /// <summary>
    /// The collision rules use the scanners like this: while Collision1isON, objects in Inside,
    /// Outside or Block zones collide with them, and objects in Block2 or Ignore zones do not.
    /// </summary>
    public Collider scaner1In; //portal 1 IN collision scaner
    public Collider scaner1Out; //portal 1 OUT collision scaner
    public Mesh    scaner1Mesh;

    public Collider scaner2In; //portal 2 IN collision scaner
    public Collider scaner2Out; //portal 2 OUT collision scaner
    public Mesh    scaner2Mesh;

    // optemize for faster load of level !!!
    public bool portal1WasAdded;
    /// <summary>
    /// Pending-change flags read by PropertiesUpdate: WasAdded asks for activation and WasDeleted
    /// asks for teardown; PropertiesUpdate clears each flag once it acts on it.
    /// </summary>
    public bool portal2WasAdded;
    public bool portal1WasDeleted;
    public bool portal2WasDeleted;
    public bool scaner1WasAdded;
    public bool scaner2WasAdded;

    public GameObject Player; //Player object
    public FpsWalker PlayerScript;

    public GameObject cBodyKeeper; //link to body keeper

    /// <summary>
    /// Map points and orientations from one portal to the other; PropertiesUpdate fills them while
    /// both portals are on, and DestroyPortal resets all four to identity.
    /// </summary>
    public Matrix4x4 Reflection1To2 = Matrix4x4.identity;
    public Matrix4x4 Reflection2To1 = Matrix4x4.identity;
    public Quaternion Rotation1To2 = Quaternion.identity;
    public Quaternion Rotation2To1 = Quaternion.identity;

    // for sounds
    private int cPortalDestroy = 0;
    /// <summary>
    /// Values for MakeSound's num argument; each one selects one clip field on PortalShootSound.
    /// </summary>
    private int cPortalOpen1 = 1;
    private int cPortalOpen2 = 2;
    private int cPortalWasOpened = 3;
    private int cPortalClose = 4;

//Initialize
    public virtual void Awake () {
        // need Initialize anyway!!! Dont remove the toptalkiller !!!
        portal1_objects = new Hashtable();
        // Creates the collections and registration records that every other method reads without
        // null checks; portal transforms, scanners and shadows start unset.
        portal2_objects = new Hashtable();
        MagnetObjects = new Hashtable();
        PortalRegister1 = new PortalRegistration();
        PortalRegister2 = new PortalRegistration();

        IgnoredWalls_P1 = new Hashtable();
        IgnoredWalls_P2 = new Hashtable();
        IgnoredWalls_Tmp = new Hashtable();
    }

    public virtual void OnDestroy() {
    }

//Collection operations
    // sound lol
    public virtual void MakeSound (int num, Vector3 pos)
    {
        // Spawns a SoundObject copy at pos and starts the clip chosen by num: 0 destroy, 1 and 2
        // open for each portal, 3 already opened, 4 close; any other value leaves the copy without
        // Init.
        GameObject sound;

        sound = (GameObject)Instantiate(SoundObject, pos, Quaternion.identity);

        switch(num) {
            case 0: { sound.GetComponent<PortalShootSound>().Init(sound.GetComponent<PortalShootSound>().Portal_Destroy); break; }
            case 1: { sound.GetComponent<PortalShootSound>().Init(sound.GetComponent<PortalShootSound>().Portal1_Open); break; }
            case 2: { sound.GetComponent<PortalShootSound>().Init(sound.GetComponent<PortalShootSound>().Portal2_Open); break; }
            case 3: { sound.GetComponent<PortalShootSound>().Init(sound.GetComponent<PortalShootSound>().Portal_WasOpened); break; }
            case 4: { sound.GetComponent<PortalShootSound>().Init(sound.GetComponent<PortalShootSound>().Portal_Close); break; }
        } //<<<
    }

    /// <summary>
    /// Removes portal num's two shadow colliders immediately with DestroyImmediate; only the main
    /// shadow is tested, because AddShadow always creates and replaces the two as a pair. Any num
    /// other than 1 or 2 does nothing.
    /// </summary>
    public virtual void DestroyShadow(int num)
    {
        switch(num) {
            case 1: { if (portal1Shadow) { DestroyImmediate(portal1Shadow); DestroyImmediate(portal1Shadow_A); } break; }
            case 2: { if (portal2Shadow) { DestroyImmediate(portal2Shadow); DestroyImmediate(portal2Shadow_A); } break; }
        } //<<<
    } //<<<

    /// <summary>
    /// Same as DestroyShadow, but uses Destroy, which removes the objects at the end of the frame
    /// instead of immediately.
    /// </summary>
    public virtual void DestroyShadowSoft(int num)
    {
        switch (num) {
            case 1: { if (portal1Shadow) { Destroy(portal1Shadow); Destroy(portal1Shadow_A); } break; }
            case 2: { if (portal2Shadow) { Destroy(portal2Shadow); Destroy(portal2Shadow_A); } break; }
        } //<<<
    } //<<<


    /// <summary>
    /// Tears down portal num. DeletePortal flags it so that PropertiesUpdate destroys the portal
    /// and its scanners; the shadows go immediately or at frame end, depending on soft; then every
    /// magnet object receives DestroyPortal with num.
    /// </summary>
    public virtual void DestroyPortal(int num, bool soft)
    {
        PlayerScript.touchPortalZone = 0.2f;
        DeletePortal(num);

        if (soft) DestroyShadowSoft(num); else DestroyShadow(num); // WHEN SOFT, WE WANT TO DESTROY FADE OUT

        foreach (DictionaryEntry tmpDictionary in MagnetObjects) {

            Transform tmpObject = tmpDictionary.Value as Transform;
            if (!tmpObject) 
            { 
                continue; 
            }
            
            // message send to portal magnet objects
            tmpObject.SendMessage("DestroyPortal", num, SendMessageOptions.DontRequireReceiver);
        }

        // All four mappings return to identity even when only one portal is removed, because they
        // describe a pair.
        Reflection1To2 = Matrix4x4.identity;
        Reflection2To1 = Matrix4x4.identity;
        Rotation1To2 = Quaternion.identity;
        Rotation2To1 = Quaternion.identity;
    } //<<<



    /// <summary>
    /// Spawns portals from the two PortalRegistration records. With InNewPlace, both current
    /// portals are destroyed first; register 1's prefab is placed at NewPosition and register 2's
    /// at its own stored position, each with a hit wave and short sparks. Without InNewPlace, only
    /// a shadow for the old portal and sparks at ShootPosition are made. Either way the registers,
    /// the old-portal fields and IgnoredWalls_Tmp are cleared at the end.
    /// </summary>
    public virtual void CreatePortals (bool InNewPlace, Vector3 NewPosition, Vector3 ShootPosition)
    {
        Transform portal;
        Transform sparks;

        PlayerScript.touchPortalZone = 0.2f;

        // Create Portal Object
        if (InNewPlace)
        {
            // Both portals are destroyed, so afterwards only portals prepared in a register exist
            // again.
            DestroyPortal(1, false);
            DestroyPortal(2, false);

            if (PortalRegister1.Prepared)
            {
                 MakeSound(cPortalOpen2, NewPosition);

                 // A prefab tagged Portal1 hands the pending walls to portal 1, and any other
                 // prefab hands them to portal 2. The target is cleared first and the source is
                 // itself a Hashtable, so Add cannot meet a duplicate key. An empty
                 // IgnoredWalls_Tmp keeps the old list.
                 if (IgnoredWalls_Tmp.Count > 0) {
                     if (PortalRegister1.PortalPrefab.CompareTag("Portal1")) { 
                         IgnoredWalls_P1.Clear();
                         foreach (DictionaryEntry tmpObject in IgnoredWalls_Tmp) {
                             IgnoredWalls_P1.Add(tmpObject.Key, tmpObject.Value);
                         }
                     } else {
                         IgnoredWalls_P2.Clear();
                         foreach (DictionaryEntry tmpObject in IgnoredWalls_Tmp) {
                             IgnoredWalls_P2.Add(tmpObject.Key, tmpObject.Value);
                         }
                     }
                 }

                 // The new portal's InitAnimation receivers get true here and false for register
                 // 2's portal.
                 portal = (Transform) Instantiate(PortalRegister1.PortalPrefab, NewPosition, PortalRegister1.Rotation);
                 portal.BroadcastMessage("InitAnimation", true);

                 // Effects are offset along the portal's local y axis, 0.005 for the hit wave and
                 // 0.075 for the sparks, measured in the portal's local space.
                 Instantiate(PortalRegister1.HitWave, portal.TransformPoint(0,0.005f,0), PortalRegister1.Rotation);

                 if (PortalRegister1.PortalPrefab.CompareTag("Portal1")){
                     sparks = (Transform)(Instantiate(SparksFw1.transform, portal.TransformPoint(0,0.075f,0), PortalRegister1.Rotation));
                     Destroy(sparks.gameObject, 0.49f);
                 } else {
                     sparks = (Transform)(Instantiate(SparksFw2.transform, portal.TransformPoint(0,0.075f,0), PortalRegister1.Rotation));
                     Destroy(sparks.gameObject, 0.49f);
                 }
            }

            if (PortalRegister2.Prepared) {
                portal = (Transform) Instantiate(PortalRegister2.PortalPrefab, PortalRegister2.Position, PortalRegister2.Rotation);
                portal.BroadcastMessage("InitAnimation", false);

                Instantiate(PortalRegister2.HitWave, portal.TransformPoint(0, 0.005f, 0), PortalRegister2.Rotation);

                if (PortalRegister2.PortalPrefab.CompareTag("Portal1")) {
                    sparks = (Transform)(Instantiate(SparksFw1.transform, portal.TransformPoint(0, 0.075f, 0), PortalRegister2.Rotation));
                    Destroy(sparks.gameObject, 0.49f);
                } else {
                    sparks = (Transform)(Instantiate(SparksFw2.transform, portal.TransformPoint(0, 0.075f, 0), PortalRegister2.Rotation));
                    Destroy(sparks.gameObject, 0.49f);
                }
            }


        } else {

            // Rebuilds shadow colliders for the portal recorded before this shot; AddShadow
            // replaces any existing pair for that number.
            if (PortalRegstrOld_Num>0) AddShadow(PortalRegstrOld_Obj, PortalRegstrOld_Num);

            if (PortalRegister1.Prepared) {
                if (PortalRegister1.PortalPrefab.CompareTag("Portal1")) {
                    sparks = (Transform)(Instantiate(Sparks1.transform, ShootPosition, PortalRegister1.Rotation));
                    Destroy(sparks.gameObject, 0.8f);
                } else {
                    sparks = (Transform)(Instantiate(Sparks2.transform, ShootPosition, PortalRegister1.Rotation));
                    Destroy(sparks.gameObject, 0.8f);
                }
            }
        }

        // Reset after both branches, so the next call starts with no old portal, no pending walls
        // and unprepared registers.
        PortalRegstrOld_Num = 0;
        PortalRegstrOld_Obj = null;
        IgnoredWalls_Tmp.Clear();

        PortalRegister1.Clear();
        PortalRegister2.Clear();

    } //<<<

    /// <summary>
    /// Stores the Out scanner for portal num without setting a flag. Collision*isON therefore turns
    /// on only when a PropertiesUpdate finds AddCollision's flag, the In scanner, this Out scanner
    /// and the mesh all present.
    /// </summary>
    public virtual void AddOutCollision (Collider scanerOut, int num)
    {
        switch(num) {
            case 1: { scaner1Out = scanerOut; break; }
            case 2: { scaner2Out = scanerOut; break; }
        } //<<<
        PropertiesUpdate();

    } //<<<

    /// <summary>
    /// Only flags the portal; the teardown itself happens in the PropertiesUpdate call that
    /// follows.
    /// </summary>
    public virtual void DeletePortal (int num)
    {
        switch(num) {
            case 1: { portal1WasDeleted = true; break; }
            case 2: { portal2WasDeleted = true; break; }
        } //<<<
        PropertiesUpdate();

    } //<<<

    /// <summary>
    /// Builds two box colliders at the portal's position and rotation and parents them to the
    /// portal's parent, so they survive when the portal object is destroyed. They go away only
    /// through DestroyShadow, DestroyShadowSoft or the next AddShadow for the same number. The main
    /// box is 1.35 by 2.4 and 0.01 thick; the second is wider, 1.65 by 2.65, and 0.005 thick.
    /// </summary>
    public virtual void AddShadow (Transform portal, int num)
    {
        switch(num) {
            case 1: {

                    // Replacing the old pair instead of adding to it keeps at most one shadow pair
                    // per portal.
                    if (portal1Shadow) {
                        DestroyImmediate(portal1Shadow);
                        DestroyImmediate(portal1Shadow_A);
                    }

                // main shadow     
                    portal1Shadow = new GameObject("Portal_Shadow_Main");
                    portal1Shadow.tag = "Portal1";
                    portal1Shadow.layer = 4;
                    portal1Shadow.transform.position = portal.position;
                    portal1Shadow.transform.rotation = portal.rotation;
                    portal1Shadow.transform.parent = portal.parent;
       
                    // AddComponent(typeof(BoxCollider)) returns a Component, hence the cast; the
                    // box's thin side lies along the portal's local y.
                    BoxCollider box1Shadow = (BoxCollider)portal1Shadow.AddComponent(typeof(BoxCollider));
                    box1Shadow.size = new Vector3(1.35f, 0.01f, 2.4f);

                // trigger shadow      
                    portal1Shadow_A = new GameObject("Portal_1_Shadow_A");
                    portal1Shadow_A.tag = "Portal1";
                    portal1Shadow_A.layer = 4;
                    portal1Shadow_A.transform.position = portal.position;
                    portal1Shadow_A.transform.rotation = portal.rotation;
                    portal1Shadow_A.transform.parent = portal.parent;
       
                    BoxCollider _box1Shadow = (BoxCollider)portal1Shadow_A.AddComponent(typeof(BoxCollider));
                    _box1Shadow.size = new Vector3(1.65f, 0.005f, 2.65f);

                    break;
            }
            case 2: {

                    // Same as case 1, using portal 2's fields and the Portal2 tag.
                    if (portal2Shadow) {
                        DestroyImmediate(portal2Shadow);
                        DestroyImmediate(portal2Shadow_A);
                    }


                // main shadow     
                    portal2Shadow = new GameObject("Portal_Shadow_Main");
                    portal2Shadow.tag = "Portal2";
                    portal2Shadow.layer = 4;
                    portal2Shadow.transform.position = portal.position;
                    portal2Shadow.transform.rotation = portal.rotation;
                    portal2Shadow.transform.parent = portal.parent;
       
                    BoxCollider box2Shadow = (BoxCollider)portal2Shadow.AddComponent(typeof(BoxCollider));
                    box2Shadow.size = new Vector3(1.35f, 0.01f, 2.4f);

                // trigger shadow      
                    portal2Shadow_A = new GameObject("Portal_2_Shadow_A");
                    portal2Shadow_A.tag = "Portal2";
                    portal2Shadow_A.layer = 4;
                    portal2Shadow_A.transform.position = portal.position;
                    portal2Shadow_A.transform.rotation = portal.rotation;
                    portal2Shadow_A.transform.parent = portal.parent;
       
                    BoxCollider _box2Shadow = (BoxCollider)portal2Shadow_A.AddComponent(typeof(BoxCollider));
                    _box2Shadow.size = new Vector3(1.65f, 0.005f, 2.65f);

   

                    break;
            }
        } //<<<
    } //<<<

    /// <summary>
    /// Stores the portal transform and its flag, builds its shadows, lets PropertiesUpdate switch
    /// it on, and then sends AddPortal with num to every magnet object. A num other than 1 or 2
    /// stores nothing and builds no shadow, but the magnets are still notified.
    /// </summary>
    public virtual void AddPortal (Transform portal, int num)
    {
        switch(num) {
            case 1: { portal1 = portal; portal1WasAdded = true; break; }
            case 2: { portal2 = portal; portal2WasAdded = true; break; }
        } //<<<

        AddShadow(portal, num);
        PropertiesUpdate();

        foreach (DictionaryEntry tmpDictionary in MagnetObjects)
        {
            Transform tmpObject = tmpDictionary.Value as Transform;
            if (!tmpObject) 
            { 
                continue; 
            }
            
            // message send to portal magnet objects
            tmpObject.SendMessage("AddPortal", num, SendMessageOptions.DontRequireReceiver);
        }
    } //<<<

    
    /// <summary>
    /// Stores the In scanner and its mesh and sets the flag. Call it after AddPortal for the same
    /// number: a portal switching on in PropertiesUpdate clears scaner*In, scaner*Mesh and this
    /// flag, which discards any scanner registered earlier.
    /// </summary>
    public virtual void AddCollision (Collider scanerIn, Mesh scanerMesh, int num)
    {
        switch(num) {
            case 1: { scaner1In = scanerIn; scaner1Mesh = scanerMesh; scaner1WasAdded = true; break; }
            case 2: { scaner2In = scanerIn; scaner2Mesh = scanerMesh; scaner2WasAdded = true; break; }
        } //<<<
        PropertiesUpdate();
    } //<<<

    /// <summary>
    /// Applies pending flags in a fixed order: deletions, then portal activation, then scanner
    /// activation, then the cross-portal data. Example for portal 1: AddPortal sets
    /// portal1WasAdded, and this call turns portal1isON on. AddCollision and AddOutCollision then
    /// supply In, mesh and Out, and the first call that sees all three with scaner1WasAdded still
    /// set turns Collision1isON on.
    /// </summary>
    public virtual void PropertiesUpdate ()
    {
        if (portal1WasDeleted == true) {
            portal1WasAdded = false;
            scaner1WasAdded = false;
            // The portal object receives DestroyZone before it is destroyed, and its scanners and
            // mesh are destroyed with it.
            if (portal1) { portal1.SendMessage("DestroyZone", SendMessageOptions.DontRequireReceiver); Destroy(portal1.gameObject); };
            Destroy(scaner1In);
            Destroy(scaner1Out);
            Destroy(scaner1Mesh);
            portal1isON = false;
            Collision1isON = false;
            portal1WasDeleted = false;
        }

        if (portal2WasDeleted == true) {
            portal2WasAdded = false;
            scaner2WasAdded = false;
            if (portal2) { portal2.SendMessage("DestroyZone", SendMessageOptions.DontRequireReceiver); Destroy(portal2.gameObject); };
            Destroy(scaner2In);
            Destroy(scaner2Out);
            Destroy(scaner2Mesh);
            portal2isON = false;
            Collision2isON = false;
            portal2WasDeleted = false;
        }

        // Activation clears the In scanner and mesh but leaves scaner1Out, so collision stays off
        // until AddCollision supplies a new scanner.
        if (!portal1isON) { 
            if ((portal1WasAdded)&&(portal1))    { portal1isON = true; Collision1isON = false; scaner1WasAdded = false; scaner1In = null;  scaner1Mesh = null; portal1WasDeleted = false; portal1WasAdded = false; }
        }

        if (!portal2isON) {
            if ((portal2WasAdded)&&(portal2))    { portal2isON = true; Collision2isON = false; scaner2WasAdded = false; scaner2In = null;  scaner2Mesh = null; portal2WasDeleted = false; portal2WasAdded = false; }
        }

        if (!Collision1isON) {
            if ((scaner1WasAdded)&&(scaner1In)&&(scaner1Out)&&(scaner1Mesh))    { Collision1isON = true; scaner1WasAdded = false; }
        }

        if (!Collision2isON) {
            if ((scaner2WasAdded)&&(scaner2In)&&(scaner2Out)&&(scaner2Mesh))    { Collision2isON = true; scaner2WasAdded = false; }
        }

        // An angle over 160 degrees between the two up vectors, with centres closer than 0.5,
        // makes both shields get destroyed.
        if ((portal1isON) && (portal2isON))
        {
            if ((Vector3.Angle(portal1.up, portal2.up) > 160.0f)&&(Vector3.Distance(portal1.position, portal2.position) < 0.5f))
            {
                Destroy(Shield1);
                Destroy(Shield2);
            }

            // Each matrix carries a point near the first portal to the matching point at the
            // second; the rotation is the orientation part of the same mapping.
            Reflection1To2 = GetReflection(portal1, portal2);
            Reflection2To1 = GetReflection(portal2, portal1);

            Rotation1To2 = GetRotation(portal1, portal2);
            Rotation2To1 = GetRotation(portal2, portal1);
        }
    }  // <<<


    /// <summary>
    /// Builds translate(otherPortal.position) * rotate(sec) * reflect(up plane) * reflect(right
    /// plane) * translate(-Portal.position), applied to a point from right to left. Trace for
    /// Portal.position + Portal.up: the first shift gives Portal.up; the right-plane reflection
    /// leaves it unchanged; the up-plane reflection gives -Portal.up; sec turns that into
    /// -otherPortal.up; the last shift yields otherPortal.position - otherPortal.up. A point one
    /// unit in front of this portal lands one unit behind the other.
    /// </summary>
    public virtual Matrix4x4 GetReflection(Transform Portal, Transform otherPortal)
    {
        // Both planes have w = 0 and so pass through the origin, which is why Portal.position is
        // first moved there. Reflecting in two perpendicular planes gives a half turn about the
        // line they share, here Portal.forward.
        Matrix4x4 first = CalculateReflectionMatrix(new Vector4(Portal.up.x, Portal.up.y, Portal.up.z,0.0f));
        Matrix4x4 second =  CalculateReflectionMatrix(new Vector4(Portal.right.x, Portal.right.y, Portal.right.z,0.0f));

        // sec multiplied by Portal.rotation equals otherPortal.rotation, so sec carries this
        // portal's axes onto the other portal's axes.
        Quaternion sec = otherPortal.rotation * Quaternion.Inverse(Portal.rotation);

        Matrix4x4 result = new Matrix4x4();
              result = Matrix4x4.TRS(otherPortal.position, Quaternion.identity, new Vector3(1,1,1));
              result *= Matrix4x4.TRS(new Vector3(0.0f,0.0f,0.0f), sec, new Vector3(1,1,1));
              result *= first * second;
              result *= Matrix4x4.TRS(-Portal.position, Quaternion.identity, new Vector3(1,1,1));

        return result;
    }

    /// <summary>
    /// Orientation part of GetReflection: the half turn about Portal.forward is applied first, then
    /// the same portal-to-portal rotation.
    /// </summary>
    public virtual Quaternion GetRotation(Transform Portal, Transform otherPortal)
    {
        // compensation rotation
        Quaternion first = otherPortal.rotation * Quaternion.Inverse(Portal.rotation);
        Quaternion second = Quaternion.AngleAxis(180.0f, Portal.forward);

        return (first * second);
    }

    /// <summary>
    /// Builds the reflection I - 2nnᵀ for the plane (n, d), with the d terms in the last column; n
    /// must be unit length. Example: the plane (0,1,0,0) gives the diagonal 1, -1, 1, 1, which
    /// flips y only. Transform.up and Transform.right are unit vectors, so GetReflection's planes
    /// meet this.
    /// </summary>
    public virtual Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
    {
        Matrix4x4 result = new Matrix4x4();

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
        result.m30 = 0;
        result.m31 = 0;
        result.m32 = 0;
        result.m33 = 1f;

        return result;
    }

//Objects operations
    public virtual void ClearObjects(string tag) {
        // Empties the map chosen by tag ("Portal1" for portal 1, any other string for portal 2)
        // and leaves any collision settings made earlier unchanged.
        Hashtable map = null;

        if (tag == "Portal1") map = portal1_objects; else map = portal2_objects;

        if (map != null) map.Clear();
    } // <<<

    /// <summary>
    /// Takes object id_ out of the map chosen by tag. A missing entry or a destroyed collider is
    /// simply removed. Otherwise the object's collisions with the rest of the map and with that
    /// portal's walls are restored; if the portal is on, the object is made to ignore its scanners;
    /// after removal, RecalculatePortalCollisions reapplies the rules to the objects that remain.
    /// </summary>
    public virtual void RemoveObject (int id_, string tag)
    {
        iObject Iobject1 = null;
        iObject Iobject2 = null;
        Hashtable Local_objects = null;
        Collider _collider = null;

        if (tag == "Portal1") Local_objects = portal1_objects; else Local_objects = portal2_objects;

        // Looks up a boxed int key; a missing key yields null, and the next check handles that
        // like a dead entry.
        Iobject2 = Local_objects[id_] as iObject;
        
        if (Iobject2 == null || Iobject2.@object == null)
        {
            Local_objects.Remove(id_);
        }
        else
        {

            foreach (DictionaryEntry tmpDictionary in Local_objects)
            {
                Iobject1 = tmpDictionary.Value as iObject;
                if (Iobject1 == null || Iobject1.@object == null)
                {
                    continue;
                }
                
                // This only restores pairs; ignores needed among the remaining members are set
                // again by RecalculatePortalCollisions at the end.
                if (Iobject2.id != Iobject1.id) Physics.IgnoreCollision(Iobject2.@object, Iobject1.@object, false);
            }


            if (tag == "Portal1") {
                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P1) {
                    _collider = tmpDictionary.Value as Collider;
                    // Skips null or destroyed walls and the object's own collider.
                    if ((Iobject2.@object != _collider) && (_collider)) Physics.IgnoreCollision(Iobject2.@object, _collider, false);
                }
            } else {
                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P2) {
                    _collider = tmpDictionary.Value as Collider;
                    if ((Iobject2.@object != _collider) && (_collider)) Physics.IgnoreCollision(Iobject2.@object, _collider, false);
                }
            }

            if (tag == "Portal1") {

                // The removed object ignores both scanners, and its hierarchy receives
                // BodyDontCollideWithPortals with the portal number.
                if ((scaner1In)&&(scaner1Out)&&(Iobject2.@object)&&(portal1isON)) {
                    Physics.IgnoreCollision(Iobject2.@object, scaner1In);
                    Physics.IgnoreCollision(Iobject2.@object, scaner1Out);

                    Iobject2.@object.BroadcastMessage("BodyDontCollideWithPortals", 1, SendMessageOptions.DontRequireReceiver);
                }

            } else {

                if ((scaner2In) && (scaner2Out) && (Iobject2.@object) && (portal2isON)) {
                    Physics.IgnoreCollision(Iobject2.@object, scaner2In);
                    Physics.IgnoreCollision(Iobject2.@object, scaner2Out);

                    Iobject2.@object.BroadcastMessage("BodyDontCollideWithPortals", 2, SendMessageOptions.DontRequireReceiver);
                }
            }

            Iobject1 = null;
            Iobject2 = null;
            // The object is removed before the rebuild, so it takes no part in it.
            Local_objects.Remove(id_);
            RecalculatePortalCollisions();
        }

    } // <<<

// complex algoritm. Uses only for rebuild objects. Performs in short time range !!!
    public virtual void RecalculatePortalCollisions()
    {

        // TIME RESERVED. ONLY USED THIS ALGIRITM FOR REBUILD objects
        // COLLISIONS, IF OBJECT DOESNT EXIST ANY MORE IN LEVEL (FOR EXAMPLE)
        
        iObject Iobject1 = null;
        // The method has three steps: it prunes dead entries, runs an enabling pass per portal
        // that only calls IgnoreCollision(..., false), then runs an ignoring pass per portal that
        // only calls IgnoreCollision(...). Each pass sets one direction only, so the order of
        // pairs within a pass does not matter. A pair ends up ignored if any ignoring rule matches
        // it, colliding if only an enabling rule matches, and unchanged otherwise. Pairs are
        // formed only within the same map.
        iObject Iobject2 = null;
        iObject Iobject3 = null;
        Collider _collider = null;

        // objects_1 and objects_2 collect the keys of live entries per portal, and objects_3
        // collects dead keys. Dead keys are removed only after each foreach, because changing a
        // Hashtable while it is being enumerated throws.
        UnityScript.Lang.Array objects_1 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array objects_2 = new UnityScript.Lang.Array();
        UnityScript.Lang.Array objects_3 = new UnityScript.Lang.Array();

        int num = 0;

        bool _passedMe;
        
        // physics calculation (Initialize all collisions as game start not fastest)
        // PORTAL 1
        objects = portal1_objects;
        foreach (DictionaryEntry tmpDictionary in objects) 
        {
            Iobject3 = tmpDictionary.Value as iObject;

            if (Iobject3 != null && Iobject3.@object)
            {
                objects_1.Push(tmpDictionary.Key);
            }
            else
            {
                objects_3.Push(tmpDictionary.Key);
            }
        }
        
        num = 0;
        for (; num < objects_3.length; num++)
        {
            objects.Remove(objects_3[num]);
        }
        objects_3.Clear();


        // оptimisation !!!!
        // PORTAL 2
        objects = portal2_objects;
        // Same pruning for portal 2; objects_3 was emptied above, so it starts empty again.
        foreach (DictionaryEntry tmpDictionary in objects) 
        {
            Iobject3 = tmpDictionary.Value as iObject;

            if (Iobject3 != null && Iobject3.@object)
            {
                objects_2.Push(tmpDictionary.Key);
            }
            else
            {
                objects_3.Push(tmpDictionary.Key);
            }
        }
        
        num = 0;
        for (; num < objects_3.length; num++)
        {
            objects.Remove(objects_3[num]);
        }
        objects_3.Clear();

        //########################################################
        // CALCULATE ALL OBJECTS IN PORTAL_1                     !!!

        objects = portal1_objects;
        // Enabling pass for portal 1. The outer loop walks the collected keys while the inner
        // foreach reads the same map; neither loop modifies the map.
        _collider = null;
        _passedMe = false;
        
        for (num = 0; num < objects_1.length; num++)
        {
            Iobject1 = objects[objects_1[num]] as iObject;
            
            if (Iobject1 == null || Iobject1.@object == null)
            {
                continue;
            }

            // first of all портал объекты. умникам конец !!!
            foreach (DictionaryEntry tmpDictionary in objects)
            {
                Iobject2 = tmpDictionary.Value as iObject;
                
                // Entries are matched by id, not by reference, so two entries that share an id are
                // never paired.
                if (Iobject2 == null || Iobject1.id == Iobject2.id || Iobject2.@object == null)
                {
                    continue;
                }

                // first logic hard - overlap in mixed zones for every object !!!
                if (Iobject1.zone == Zone.Outside || Iobject1.zone == Zone.Inside)
                {
                    // Enabling rules, with A the outer object and B the inner one: A in Inside or
                    // Outside collides with B in Inside, Outside or Block; A in Block collides
                    // with every B; A in Block2 collides with B in Ignore, Block or Block2; A in
                    // Ignore collides with B in Block2 or Ignore, subject to the check below.
                    if (Iobject2.zone == Zone.Inside || Iobject2.zone == Zone.Outside || Iobject2.zone == Zone.Block)
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                }
                
                if (Iobject1.zone == Zone.Block)
                {
                    Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                } 

                if (Iobject1.zone == Zone.Block2)
                {
                    if ((Iobject2.zone == Zone.Ignore)||(Iobject2.zone == Zone.Block)||(Iobject2.zone == Zone.Block2))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                }
                
                if (Iobject1.zone == Zone.Ignore)
                {
                    if ((Iobject2.zone == Zone.Block2)||(Iobject2.zone == Zone.Ignore))
                    {
                        // _passedMe flips once for each of the two objects that is on layer 9 and
                        // has a ModifiedObjectScript naming a portal other than portal1. The pair
                        // is restored when neither or both objects qualify, and left as it was
                        // when exactly one does. Example: A qualifies and B does not, so the value
                        // ends true and nothing is restored.
                        _passedMe = false;
                        MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                        ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                        if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script)&& (ModifiedObjectScript_Script.Portal != portal1)) _passedMe = !_passedMe;

                        MainObject = Parent.GetParent(Iobject2.@object.gameObject, Iobject2.@object.gameObject.tag)  as GameObject;
                        ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                        if ((Iobject2.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal != portal1)) _passedMe = !_passedMe;

                        if (!_passedMe) Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                    }
                        
                }
             }
             
            // status and from are reset for every live object on every rebuild.
            Iobject1.status = Status.None;
            Iobject1.from = Zone.None;

            MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
            IgnoreIT_Script = (IgnoreIT) MainObject.GetComponent(typeof(IgnoreIT));
            // The else belongs to the inner if, so nothing happens when Shield1 is missing;
            // otherwise the object hits Shield1 only when its IgnoreIT names portal1.
            if(Shield1) if ((IgnoreIT_Script)&&(IgnoreIT_Script.Portal == portal1)) Physics.IgnoreCollision(Iobject1.@object, Shield1, false); else Physics.IgnoreCollision(Iobject1.@object, Shield1);
            
            // For zones other than Inside and Outside, portal 1's walls are restored, except for a
            // layer 9 object whose ModifiedObjectScript names another portal.
            if ((Iobject1.zone != Zone.Inside)&&(Iobject1.zone != Zone.Outside))
            {
                _passedMe = false;
                ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal != portal1)) _passedMe = true;

                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P1) {
                    _collider =  tmpDictionary.Value as Collider;
                    if ((!_passedMe)&&(_collider)&&(Iobject1.@object != _collider)) Physics.IgnoreCollision(Iobject1.@object, _collider, false);
                }
            }


            // While Collision1isON, objects in Inside, Outside or Block collide with the scanners;
            // BodyCollideWithPortals is sent only when scaner1In exists.
            if ((Iobject1.zone == Zone.Inside)||(Iobject1.zone == Zone.Outside)||(Iobject1.zone == Zone.Block))
                if (Collision1isON) {
                    if (scaner1In)  {   
                                        Iobject1.@object.BroadcastMessage("BodyCollideWithPortals", 1, SendMessageOptions.DontRequireReceiver); 
                                        Physics.IgnoreCollision(Iobject1.@object, scaner1In, false);
                                    }
                    if (scaner1Out) Physics.IgnoreCollision(Iobject1.@object, scaner1Out, false);
                }// <<<


         }  // <<<

        //#####################################################
        // CALCULATE ALL OBJECTS IN PORTAL_2                     !!!

        objects = portal2_objects;
        
        // Same enabling pass for portal 2, using portal2, Shield2, IgnoredWalls_P2 and portal 2's
        // scanners.
        for (num = 0; num < objects_2.length; num++)
        {
            
            Iobject1 = objects[objects_2[num]] as iObject;
            
            if (Iobject1 == null || Iobject1.@object == null)
            {
                continue;
            }
            

            // first of all портал объекты. умникам конец !!!
            foreach (DictionaryEntry tmpDictionary in objects)
            {
                Iobject2 = tmpDictionary.Value as iObject;
                
                if (Iobject2 == null || Iobject1.id == Iobject2.id || Iobject2.@object == null)
                {
                    continue;
                }
                
                // first logic hard - overlap in mixed zones for every object !!!
                if (Iobject1.zone == Zone.Outside || Iobject1.zone == Zone.Inside)
                {
                    if (Iobject2.zone == Zone.Inside || Iobject2.zone == Zone.Outside || Iobject2.zone == Zone.Block)
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                }
                
                if (Iobject1.zone == Zone.Block)
                {
                    Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                } 

                if (Iobject1.zone == Zone.Block2)
                {
                    if ((Iobject2.zone == Zone.Ignore)||(Iobject2.zone == Zone.Block)||(Iobject2.zone == Zone.Block2))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                }
                
                if (Iobject1.zone == Zone.Ignore)
                {
                    if ((Iobject2.zone == Zone.Block2)||(Iobject2.zone == Zone.Ignore))
                    {
                        _passedMe = false;
                        MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                        ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                        if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal != portal2)) _passedMe = !_passedMe;
                        
                        MainObject = Parent.GetParent(Iobject2.@object.gameObject, Iobject2.@object.gameObject.tag)  as GameObject; 
                        ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                        if ((Iobject2.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal != portal2)) _passedMe = !_passedMe;
                        
                        if (!_passedMe) Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object, false);
                    }
                        
                }
            }
            
            Iobject1.status = Status.None;
            Iobject1.from = Zone.None;

            MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
            IgnoreIT_Script = (IgnoreIT) MainObject.GetComponent(typeof(IgnoreIT));
            if(Shield2) if ((IgnoreIT_Script)&&(IgnoreIT_Script.Portal == portal2)) Physics.IgnoreCollision(Iobject1.@object, Shield2, false); else Physics.IgnoreCollision(Iobject1.@object, Shield2);
            
            if ((Iobject1.zone != Zone.Inside)&&(Iobject1.zone != Zone.Outside))
            {
                _passedMe = false;
                ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal != portal2)) _passedMe = true;

                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P2) {
                    _collider =  tmpDictionary.Value as Collider;
                    if ((!_passedMe)&&(_collider)&&(Iobject1.@object != _collider)) Physics.IgnoreCollision(Iobject1.@object, _collider, false);
                }
            }

            if ((Iobject1.zone == Zone.Inside)||(Iobject1.zone == Zone.Outside)||(Iobject1.zone == Zone.Block))
                if (Collision2isON) {
                    if (scaner2In)  {   
                                        Iobject1.@object.BroadcastMessage("BodyCollideWithPortals", 2, SendMessageOptions.DontRequireReceiver); 
                                        Physics.IgnoreCollision(Iobject1.@object, scaner2In, false);
                                    }
                    if (scaner2Out) Physics.IgnoreCollision(Iobject1.@object, scaner2Out, false);
                }   
        } //<<<
        //#####################################################

        //                  EDIT FROM OUTSIDE ZONES !!!
        objects = portal1_objects;

        // Ignoring pass for portal 1. It runs after both enabling passes, so its ignores override
        // them. Example: two Ignore-zone objects on layer 9 whose ModifiedObjectScript names
        // portal1 are restored above, since neither names another portal, and are ignored here by
        // the layer 9 checks.
        for (num = 0; num < objects_1.length; num++)
        {
            
            Iobject1 = objects[objects_1[num]] as iObject;
            
            if (Iobject1 == null || Iobject1.@object == null)
            {
                continue;
            }
            

            // first of all портал объекты. умникам конец !!!
            foreach (DictionaryEntry tmpDictionary in objects)
            {
                Iobject2 = tmpDictionary.Value as iObject;
                
                if (Iobject2 == null || Iobject1.id == Iobject2.id || Iobject2.@object == null)
                {
                    continue;
                }
                
                // first logic hard - overlap in mixed zones for every object !!!
                if (Iobject1.zone == Zone.Outside || Iobject1.zone == Zone.Inside)
                {
                    // Ignoring rules: A in Inside or Outside ignores B in Block2 or Ignore; A in
                    // Block2 ignores B in Inside or Outside; A in Ignore ignores B in Inside,
                    // Outside or Block, and ignores any B when A or B is on layer 9 with a
                    // ModifiedObjectScript naming portal1.
                    if (Iobject2.zone == Zone.Block2 || Iobject2.zone == Zone.Ignore)
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }

                if (Iobject1.zone == Zone.Block2)
                {
                    if ((Iobject2.zone == Zone.Inside)||(Iobject2.zone == Zone.Outside))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }
                
                if (Iobject1.zone == Zone.Ignore)
                {
                    if ((Iobject2.zone == Zone.Inside)||(Iobject2.zone == Zone.Outside)||(Iobject2.zone == Zone.Block))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);

                    MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                    ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                    if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal == portal1)) 
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);

                    MainObject = Parent.GetParent(Iobject2.@object.gameObject, Iobject2.@object.gameObject.tag)  as GameObject; 
                    ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                    if ((Iobject2.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal == portal1)) 
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }
            }
            
            Iobject1.status = Status.None;
            Iobject1.from = Zone.None;

            // Inside and Outside objects ignore all of portal 1's walls; Ignore-zone objects do so
            // only when their parent object has a ModifiedObjectScript, whichever portal it names.
            // Block and Block2 objects keep the wall state set by the enabling pass.
            if ((Iobject1.zone == Zone.Inside)||(Iobject1.zone == Zone.Outside))
            {
                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P1) {
                    _collider =  tmpDictionary.Value as Collider; 
                    if (_collider) Physics.IgnoreCollision(Iobject1.@object, _collider);
                }
            } else if (Iobject1.zone == Zone.Ignore)
            {
                MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                if (ModifiedObjectScript_Script) 
                    foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P1) {
                        _collider =  tmpDictionary.Value as Collider; 
                        if (_collider) Physics.IgnoreCollision(Iobject1.@object, _collider); 
                    }
            }


            // While Collision1isON, Block2 and Ignore objects lose contact with the scanners;
            // Block objects keep the scanner contact the enabling pass gave them.
            if ((Iobject1.zone == Zone.Block2)||(Iobject1.zone == Zone.Ignore))
                if (Collision1isON) {
                    if (scaner1In)  {   
                                        Iobject1.@object.BroadcastMessage("BodyDontCollideWithPortals", 1, SendMessageOptions.DontRequireReceiver);  
                                        Physics.IgnoreCollision(Iobject1.@object, scaner1In);
                                    }
                    if (scaner1Out) Physics.IgnoreCollision(Iobject1.@object, scaner1Out);
                }
                
        } //<<<

        //------------

        objects = portal2_objects;

        // Same ignoring pass for portal 2, checked against portal2, IgnoredWalls_P2 and portal 2's
        // scanners.
        for (num = 0; num < objects_2.length; num++)
        {
            
            Iobject1 = objects[objects_2[num]] as iObject;
            
            if (Iobject1 == null || Iobject1.@object == null)
            {
                continue;
            }
            
            // first of all портал объекты. умникам конец !!!
            foreach (DictionaryEntry tmpDictionary in objects)
            {
                Iobject2 = tmpDictionary.Value as iObject;
                
                if (Iobject2 == null || Iobject1.id == Iobject2.id || Iobject2.@object == null)
                {
                    continue;
                }
                
                // first logic hard - overlap in mixed zones for every object !!!
                if (Iobject1.zone == Zone.Outside || Iobject1.zone == Zone.Inside)
                {
                    if (Iobject2.zone == Zone.Block2 || Iobject2.zone == Zone.Ignore)
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }

                if (Iobject1.zone == Zone.Block2)
                {
                    if ((Iobject2.zone == Zone.Inside)||(Iobject2.zone == Zone.Outside))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }
                
                if (Iobject1.zone == Zone.Ignore)
                {
                    if ((Iobject2.zone == Zone.Inside)||(Iobject2.zone == Zone.Outside)||(Iobject2.zone == Zone.Block))
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);

                    MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                    ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                    if ((Iobject1.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal == portal2)) 
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                    
                    MainObject = Parent.GetParent(Iobject2.@object.gameObject, Iobject2.@object.gameObject.tag)  as GameObject; 
                    ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                    if ((Iobject2.@object.gameObject.layer == 9) && (ModifiedObjectScript_Script) && (ModifiedObjectScript_Script.Portal == portal2)) 
                        Physics.IgnoreCollision(Iobject1.@object, Iobject2.@object);
                }
            }
            
            Iobject1.status = Status.None;
            Iobject1.from = Zone.None;

            if ((Iobject1.zone == Zone.Inside)||(Iobject1.zone == Zone.Outside))
            {
                foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P2) {
                    _collider =  tmpDictionary.Value as Collider; 
                    if (_collider) Physics.IgnoreCollision(Iobject1.@object, _collider);

                }
            } else if (Iobject1.zone == Zone.Ignore)
            {
                MainObject = Parent.GetParent(Iobject1.@object.gameObject, Iobject1.@object.gameObject.tag)  as GameObject; 
                ModifiedObjectScript_Script = MainObject.GetComponent("ModifiedObjectScript") as ModifiedObjectScript;                    
                if (ModifiedObjectScript_Script) 
                    foreach (DictionaryEntry tmpDictionary in IgnoredWalls_P2) { 
                        _collider =  tmpDictionary.Value as Collider; 
                        if (_collider) Physics.IgnoreCollision(Iobject1.@object, _collider); 
                    }
            }


            if ((Iobject1.zone == Zone.Block2)||(Iobject1.zone == Zone.Ignore))
                if (Collision2isON) {
                    if (scaner2In)  {  
                                        Iobject1.@object.BroadcastMessage("BodyDontCollideWithPortals", 2, SendMessageOptions.DontRequireReceiver);   
                                        Physics.IgnoreCollision(Iobject1.@object, scaner2In);
                                    }
                    if (scaner2Out) Physics.IgnoreCollision(Iobject1.@object, scaner2Out);
                }
                
        } //<<<
        //#####################################################
       objects_1.Clear();
       objects_2.Clear();
    }// <<<
}  // <<<

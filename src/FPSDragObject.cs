/// <summary>
/// Lets the player press switches and pick up and carry physics objects, including objects seen
/// through a linked pair of portals. Update turns the use key into a one-frame press. A press while
/// holding drops the object. Otherwise Update casts a ray from the screen centre and, if that ray
/// hits the main portal shadow, continues it through the other portal. It gathers rigidbodies
/// around both rays and chooses the nearest one. The DragObject coroutine then steers that object
/// every frame while Holding is true, and LostObjectTooFar releases it. Holding and StartHold are
/// the state these three methods share.
/// </summary>
[System.Serializable]
public class FPSDragObject : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Forward distance in the player's local space at which a held object is anchored.
	/// </summary>
	public 		float distance;

	private		PortalColisionController PCScript;
	private		UnityEngine.Transform Eyes;
	private		UnityEngine.Transform Body;
	private		FpsWalker FPSScript;

	/// <summary>
	/// Remembers that the key was down on the last frame, so that Use is true only on the first
	/// frame of a press.
	/// </summary>
	private		bool btnUsePressed;
	private		bool	btnUse;
	private		bool	Use;
	/// <summary>
	/// Set on the first frame of a drag so that SetHparams and TakeObject are sent only once;
	/// LostObjectTooFar clears it.
	/// </summary>
	private		bool		StartHold;	
	private		bool		Holding;
	public		UnityEngine.GameObject		HoldObject;

	private		UnityEngine.Vector3		lAnchor;

	public FPSDragObject ()
	{
		distance = 1.3f;
	}

	public virtual void Start () 
	{
		FPSScript = transform.GetComponent(typeof( FpsWalker )) as FpsWalker;
		Body = transform;
		Eyes = transform.Find("PlayerEyes");
		// Needs an object tagged PortalController that carries PortalColisionController, because
		// Update reads its portal flags and reflection matrices.
		PCScript = (PortalColisionController)UnityEngine.GameObject.FindWithTag("PortalController").GetComponent("PortalColisionController");
		Use = false;
	}
	
	public virtual void Update () 
	{	
		this.btnUse = UnityEngine.Input.GetKey(UnityEngine.KeyCode.E)||UnityEngine.Input.GetKey(UnityEngine.KeyCode.World13);
		Use = false;
		if (btnUse)
		{
			if (!btnUsePressed) 
			{
				Use = true;
				btnUsePressed = true;
			}
		}
		else btnUsePressed=false;

		// Clearing Holding ends the DragObject loop on its next pass, and that loop then releases
		// the object.
		if (Use&&Holding) Holding=false;		
			else
		if (Use)
		{			
			UnityEngine.Camera cam = this.FindCamera ();
			UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
			UnityEngine.RaycastHit hit2 = new UnityEngine.RaycastHit();
			int big = 2560;
			int shadow = 524561;			
			int shadow2 = 524545;							
			// The ray starts from the main camera. range1 caps both the direct ray and the
			// combined length of the path through a portal.
			UnityEngine.Ray ray = cam.ScreenPointToRay(new UnityEngine.Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2, 0));
			float range1 = 1.8f;			
			float ray1_dist = range1;
			float ray2_dist=0;
			string big_portal_color=null;
			UnityEngine.Ray ray2=new UnityEngine.Ray();
			float delta=0;
			System.Collections.Hashtable objects = new System.Collections.Hashtable();
			// objects maps rigidbody instance IDs to game objects, and objectsSource records
			// whether each was found along the direct ray (true) or beyond the portal (false).
			System.Collections.Hashtable objectsSource = new System.Collections.Hashtable(); //source==true==ray  source==false==portal2
			
			if (UnityEngine.Physics.Raycast(ray, out hit, range1, shadow)) 
			{
				ray1_dist = hit.distance;
				// A switcher is pressed only within 0.8 units, and pressing it ends this frame's
				// handling, so nothing is picked up.
				if ((hit.transform.tag == "Switcher")&&(hit.distance<=0.8f)) 
				{
					hit.transform.parent.BroadcastMessage("Press");
					return;
				}

				if ((hit.transform.gameObject.layer == 4)&&(hit.transform.name == "Portal_Shadow_Main")) 
				{
					UnityEngine.Vector3 ray2_wormhole = new UnityEngine.Vector3();
					UnityEngine.Vector3 ray2_dir = new UnityEngine.Vector3();
					// The hit portal's tag chooses which reflection matrix carries the hit point
					// and the direction into the other portal's space.
					if (PCScript.portal1isON&&PCScript.portal2isON) 
					{
						big_portal_color = hit.transform.gameObject.tag;						
						if (big_portal_color == "Portal1") 
						{
							ray2_wormhole = PCScript.Reflection1To2.MultiplyPoint3x4(hit.point);
							ray2_dir = PCScript.Reflection1To2.MultiplyVector(ray.direction);
						}
						else 
						{
							ray2_wormhole = PCScript.Reflection2To1.MultiplyPoint3x4(hit.point);
							ray2_dir = PCScript.Reflection2To1.MultiplyVector(ray.direction);
						}
						ray2 = new UnityEngine.Ray(ray2_wormhole,ray2_dir);
						// The portal ray gets whatever length range1 has left; for example, a
						// portal hit at 0.5 leaves 1.3. A switcher seen through the portal counts
						// the summed distance against 0.8.
						ray2_dist = range1-ray1_dist;						
						if (UnityEngine.Physics.Raycast(ray2, out hit2, ray2_dist, shadow2)) 
						{
							ray2_dist= hit2.distance;
							if ((hit2.transform.tag == "Switcher")&&(ray1_dist+ray2_dist<=0.8f)) 
							{
								hit2.transform.parent.BroadcastMessage("Press");
								return;
							}
						}
						UnityEngine.Collider[] hitColliders2;
						UnityEngine.Rigidbody obj = null;
						// Spheres of radius 0.3 are sampled every 0.25 units, so neighbouring
						// spheres overlap. Layer 9 is skipped, and removing before adding keeps
						// one portal-side entry per rigidbody.
						for (delta=0; delta<=ray2_dist; delta+=0.25f)
			  			{
							hitColliders2 = UnityEngine.Physics.OverlapSphere(ray2.origin+ray2.direction*delta, 0.3f,big);
							int i = 0;
							while (i < hitColliders2.Length) 
							{
								if (hitColliders2[i].gameObject.layer == 9) {
									i++;
									continue;
								}
								obj=hitColliders2[i].attachedRigidbody;
								if (objects.ContainsKey(obj.GetInstanceID())) 
								{
									objects.Remove(obj.GetInstanceID());
									objectsSource.Remove(obj.GetInstanceID());
								}
								objects.Add(obj.GetInstanceID(),obj.gameObject);
								objectsSource.Add(obj.GetInstanceID(),false);
								i += 1;
							}
						}
					}
				}
			} 
			UnityEngine.Collider[] hitColliders;			
			UnityEngine.Rigidbody obj2 = null;
			// The direct ray is sampled over its full range even when it hit something earlier. An
			// object already listed from the portal side keeps its false source.
			for (delta=0;delta<=range1;delta+=0.25f)
			{
				hitColliders = UnityEngine.Physics.OverlapSphere(ray.origin+ray.direction*delta, 0.3f,big);
				int i = 0;
				while (i < hitColliders.Length) 
				{						
					obj2=hitColliders[i].attachedRigidbody;
					if (!(objects.ContainsKey(obj2.GetInstanceID())))
					{
						objects.Add(obj2.GetInstanceID(),obj2.gameObject);
						objectsSource.Add(obj2.GetInstanceID(),true);
					}
					i += 1;
				}
			}			
			
			UnityEngine.GameObject ourObj = null;
			UnityEngine.GameObject ourObj2 = null;
			// best_score is a distance, and 1000 only means that nothing has been chosen yet. A
			// portal_pos of 0 means reached directly, while 1 or 2 names the portal the object is
			// reached through.
			float best_score = 1000;			
			int portal_pos = 0;
			System.Collections.DictionaryEntry tmp;			
			float rayLen;
			ModifiedObjectScript FindScript;
			UnityEngine.Vector3 mod_point;
								

			System.Collections.IEnumerator enumerator = objects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				tmp=((System.Collections.DictionaryEntry) enumerator.Current);
				ourObj2=tmp.Value as UnityEngine.GameObject;
				if ((bool)objectsSource[tmp.Key])
				{

					rayLen=(ourObj2.transform.position-Eyes.position).magnitude;				
					// A direct candidate must be closer than the current best and have no shadow2
					// hit between the eyes and it. The else belongs to the layer test: a candidate
					// on any layer other than 11 has its ModifiedObjectScript's ClonedObject taken
					// instead. In that case portal_pos comes from the tag of its Portal, and
					// best_score takes the candidate's distance either way.
					if (rayLen<best_score) 
						if (!(UnityEngine.Physics.Raycast(Eyes.position,ourObj2.transform.position-Eyes.position,rayLen, shadow2))) 
							if (ourObj2.layer == 11) 
							{
								ourObj = ourObj2;
								best_score = (ourObj2.transform.position-Eyes.position).magnitude;	
								portal_pos=0;
							}
						else 
						{
							FindScript = (ModifiedObjectScript)ourObj2.GetComponent("ModifiedObjectScript");
							if (FindScript&&FindScript.ClonedObject) 
								if (!ourObj||(ourObj.transform != FindScript.ClonedObject))
								{
									ourObj = FindScript.ClonedObject.gameObject;						
									if (FindScript.Portal.tag == "Portal1") portal_pos=1; else portal_pos=2;					
								}
							best_score = (ourObj2.transform.position-Eyes.position).magnitude;
						}
				} 
				else 
				if (ourObj2.layer == 11) 
				{
					mod_point = new UnityEngine.Vector3();
					if (big_portal_color=="Portal1") 
					{
						mod_point = PCScript.Reflection1To2.MultiplyPoint3x4(Eyes.position);
						if ((ourObj2.transform.position-mod_point).magnitude<best_score) 
						{
							ourObj = ourObj2;
							best_score = (ourObj2.transform.position-mod_point).magnitude;	
							portal_pos=1;
						}
					}
					else 
					{
						mod_point = PCScript.Reflection2To1.MultiplyPoint3x4(Eyes.position);
						if ((ourObj2.transform.position-mod_point).magnitude<best_score) 
						{
							ourObj = ourObj2;
							best_score = (ourObj2.transform.position-mod_point).magnitude;	
							portal_pos=2;
						}
					}
				}
			}
			
			objects.Clear();
			objectsSource.Clear();
			// An object tagged Deleted is never taken. Holding is set before the coroutine starts
			// so that its loop runs, and a nonzero portal_pos tells the object which portal to
			// recalculate its handler against.
			if (ourObj&&(!(ourObj.CompareTag("Deleted"))))
			{
				Holding = true;
				FPSScript.StartCoroutine_Auto(FPSScript.ShowGun(false));
				if (portal_pos>0)
					ourObj.SendMessage("RecalculateHandlerToPortal", portal_pos, UnityEngine.SendMessageOptions.DontRequireReceiver);
				HoldObject = ourObj;
				StartCoroutine("DragObject");
			}
        }	
	}

	
	public virtual System.Collections.IEnumerator DragObject()
	{
		while(Holding) 
		{
			// The vertical offset is the forward slope y/z, with z clamped to [0.1,1], times
			// distance plus 0.4, and the result is clamped to [-0.8,1.35]. For example, a local
			// forward of (0,0.5,0.866) gives 0.577*1.3+0.4 ≈ 1.15.
			lAnchor = transform.InverseTransformDirection(Eyes.forward);
			lAnchor.y = UnityEngine.Mathf.Clamp(((lAnchor.y / UnityEngine.Mathf.Clamp(lAnchor.z, 0.1f, 1f))*distance+0.4f), -0.8f,1.35f);
			lAnchor.z = distance;
			
			// Breaking out of the loop still runs the release and shows the gun again.
			if (!HoldObject||HoldObject.CompareTag("Deleted")) break;
			
			HoldObject.SendMessage("SetAparams",transform.TransformPoint(lAnchor),UnityEngine.SendMessageOptions.DontRequireReceiver);
			HoldObject.SendMessage("SetRparams",transform.rotation, UnityEngine.SendMessageOptions.DontRequireReceiver);							
			if (!(StartHold))
			{
				
				HoldObject.SendMessage("SetHparams",gameObject,UnityEngine.SendMessageOptions.DontRequireReceiver);
				HoldObject.SendMessage("TakeObject",null,UnityEngine.SendMessageOptions.DontRequireReceiver);
				StartHold = true;
			}

			yield return null;
		}
		this.LostObjectTooFar();
		FPSScript.StartCoroutine_Auto(FPSScript.ShowGun(true));
	}

	public virtual void LostObjectTooFar ()
	{
		if (this.HoldObject) 
		{
			// The throw vector is the normalized plane velocity times 2, so it has length 2, or 0
			// when the player is still.
			HoldObject.SendMessage("LeaveObject",FPSScript.PlaneVelocity.normalized*2,UnityEngine.SendMessageOptions.DontRequireReceiver);
			this.HoldObject=null;
		}
		this.Holding=false;
		this.StartHold=false;
	}

	public virtual UnityEngine.Camera FindCamera ()
	{
		return UnityEngine.Camera.main;
	}


	/// <summary>
	/// Replaces HoldObject without changing Holding or StartHold.
	/// </summary>
	public virtual void SetHoldObject (UnityEngine.GameObject obj)
	{
		this.HoldObject = obj;
	}
	
}

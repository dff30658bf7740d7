/*
 * Makes a rigidbody follow a target position and rotation sent by a holder object, including
 * through a portal pair. The holder drives it by messages: TakeObject starts holding, SetHparams,
 * SetAparams and SetRparams supply the holder, anchor point and rotation, and FixedUpdate moves
 * the body toward them. FixedUpdate sends LostObjectTooFar to the holder when contacts, distance,
 * angle or portal line of sight fail. HandlerReflection and HandlerRotation map holder-side
 * targets through a portal, with identity meaning no portal. LeaveObject clears all of this state.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
[System.Serializable]
public class DragObject : MonoBehaviour
{
	PortalColisionController PCScript;
	Transform Portal1;
	Transform Portal2;
	bool Portal1Added = false;
	bool Portal2Added = false;
	/// <summary>
	/// Identity means the holder and the object are on the same side. Otherwise this maps the
	/// anchor and the release velocity to the other portal, and several branches test for identity.
	/// </summary>
	Matrix4x4 HandlerReflection;
	Quaternion HandlerRotation;
	
	/// <summary>
	/// Up to normalCollisionCount contacts, rotation is frozen and eased toward Rotator. Above it,
	/// the anchor is pulled only collisionMoveFactor of the way and rotation is freed. Above
	/// maxCollisionCount, the holder is told the object is lost.
	/// </summary>
	int normalCollisionCount = 1;
	int maxCollisionCount = 2;
	float collisionMoveFactor = 0.25f;
	
	public Rigidbody myRigidbody;
	public Transform myTransform;
	bool canMove = false;
	bool btnRotatePressed = false;
	bool btnRotate = false;
	
	int collisionCount = 0;
	
	Vector3 rAnchor;
	Vector3 Anchor;
	Quaternion Rotator;

	Quaternion RotateUp = Quaternion.identity;
	Quaternion RotateFw = Quaternion.Euler(90,0,0);
	Quaternion AdvRotate;
	Quaternion RotateLimit;
		
	Vector3 CollisionVector;
	
	public GameObject Holder;
	public bool FreeRotation = true;
	bool FreeRotationInintialized = false;
	
	RaycastHit hitInfo;
	int Layers = (1 << 0) | (1 << 4) | (1 << 8);
	
	/// <summary>
	/// Seconds the portal line-of-sight raycast has missed the main portal shadow. It resets to 0
	/// on a hit.
	/// </summary>
	float OutTime;
	
	public virtual bool IsHolderAssigned()
	{
		// A destroyed Unity object also converts to false here.
		return Holder?true:false;
	}
	
	public virtual void SetParamsToClone(GameObject clone)
	{
		// Hands the hold to the clone. It copies the holder and the portal mapping before calling
		// TakeObject on the clone, then drops its own holder.
		if (canMove)
		{
			ReleaseObject();
			Holder.SendMessage("SetHoldObject" ,clone, SendMessageOptions.DontRequireReceiver);
			clone.SendMessage("SetHparams", Holder, SendMessageOptions.DontRequireReceiver);
			clone.SendMessage("SetHandlerReflection", HandlerReflection, SendMessageOptions.DontRequireReceiver);
			clone.SendMessage("SetHandlerRotation", HandlerRotation, SendMessageOptions.DontRequireReceiver);
			clone.SendMessage("TakeObject", null, SendMessageOptions.DontRequireReceiver);
			SetHparams(null);
		}
	}
	
	public virtual void Start ()
	{
		GameObject pcc = GameObject.FindWithTag("PortalController");
		PCScript=(PortalColisionController) pcc.GetComponent("PortalColisionController");
		Portal1 = PCScript.portal1;
		Portal2 = PCScript.portal2;
		HandlerReflection = Matrix4x4.identity;
		HandlerRotation = Quaternion.identity;
		myRigidbody = rigidbody;
		myTransform = transform;
	}
	
	public virtual void TakeObject()
	{
		canMove = true;
		myRigidbody.useGravity = false;
		AdvRotate = RotateFw;
	}
	
	public virtual void ReleaseObject()
	{
		canMove = false;
		myRigidbody.useGravity = true;
		myRigidbody.freezeRotation = false;
	}
	
	public virtual void LeaveObject(Vector3 velocity)
	{
		ReleaseObject();
		// Velocity can't be set on a kinematic body. The throw velocity is mapped so that it
		// leaves through the portal in the mapped direction.
		if (!myRigidbody.isKinematic)
			myRigidbody.velocity = HandlerReflection.MultiplyVector(velocity);

		SetHandlerReflection(Matrix4x4.identity);
		SetHandlerRotation(Quaternion.identity);
		Anchor = Vector3.zero;
		rAnchor = Vector3.zero;
		Rotator = Quaternion.identity;
		Holder = null;
		FreeRotationInintialized = false;
		SendMessage("LeaveClonedObject", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnCollisionStay(Collision collision)
	{
		// Sums contact normals, but while held the push direction is replaced by the holder's
		// backward axis. A zero sum stays zero after Normalize.
		CollisionVector = Vector3.zero;
		foreach (ContactPoint contact in collision.contacts) {
			CollisionVector += contact.normal;
		}
		if (Holder) CollisionVector = -Holder.transform.forward;
		
		CollisionVector.Normalize();
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		if (canMove)
		{
			collisionCount++;
		}
	}
	
	public virtual void OnCollisionExit()
	{
		if (canMove)
			collisionCount=(int)Mathf.Clamp(--collisionCount,0,10);
		if (collisionCount==0) 
			CollisionVector = Vector3.zero;
	}
	
	public virtual void FixedUpdate()
	{
		// Enters are only counted while held, so the count is dropped whenever the object is free.
		if (!canMove) 
			collisionCount = 0;
		else
		{
			btnRotate = (Input.GetKey(KeyCode.R)||Input.GetKey(KeyCode.World14));
			bool ScrollUp = Input.GetAxis("Mouse ScrollWheel") > 0;
			bool ScrollDown = Input.GetAxis("Mouse ScrollWheel") < 0;
			if (btnRotate)
			{
				// Edge detection, so holding R toggles the pose once rather than every step.
				if(!btnRotatePressed)
				{
					btnRotatePressed = true;
					if (AdvRotate==RotateUp)
						AdvRotate=RotateFw;
					else
						AdvRotate=RotateUp;
				}
			}
			else
				btnRotatePressed = false;
			if (ScrollUp)
				AdvRotate = RotateFw;
			if (ScrollDown)
				AdvRotate = RotateUp;
			
			if (!myRigidbody.isKinematic)
			{
				// Zeroing velocities stops physics from fighting the position lerp below.
				myRigidbody.velocity = Vector3.zero;
				myRigidbody.angularVelocity = Vector3.zero;
			}
			Vector3 AnchorCopy = Anchor;
			if (collisionCount>maxCollisionCount)
				Holder.SendMessage("LostObjectTooFar",null, SendMessageOptions.DontRequireReceiver);
			else {
				if (collisionCount>normalCollisionCount)
				{
					// With position (0,0,0), anchor (1,0,0) and factor 0.25, the target becomes
					// (0.25,0,0).
					AnchorCopy = Vector3.Lerp(myTransform.position, AnchorCopy, collisionMoveFactor);
					myRigidbody.freezeRotation = false;
				}
				else
				{
					myRigidbody.freezeRotation = true;
					transform.rotation = Quaternion.Lerp(myTransform.rotation, Rotator, Time.deltaTime*20);
				}
								
				// Within 0.2 units of the target, the collision push offset is dropped.
				if ((transform.position - AnchorCopy).magnitude<0.2f)
					CollisionVector = Vector3.zero;
					
			
				// Without a portal, the object is lost when it touches something and is over 0.8
				// units from the target, or when it is more than 80 degrees off the holder's
				// forward axis in holder space.
				if(HandlerReflection==Matrix4x4.identity)
				if (
					(collisionCount>0&&(transform.position - AnchorCopy).magnitude>0.8f) 
					|| 
					Vector3.Angle(Holder.transform.InverseTransformPoint(myTransform.position), Vector3.forward)>80)
				{
					Holder.SendMessage("LostObjectTooFar",null, SendMessageOptions.DontRequireReceiver);
					return;
				}
				if(HandlerReflection!=Matrix4x4.identity)
				{
							
					// Through a portal, a ray of 2 units is cast toward the unmapped anchor. Only
					// a layer 4 hit named Portal_Shadow_Main counts as seen, and 0.1 s unseen
					// loses the object.
					if (Physics.Raycast(Holder.transform.position, rAnchor- Holder.transform.position, out hitInfo, 2f, Layers))
					{
						if (hitInfo.transform.gameObject.layer != 4 || !(hitInfo.transform.name == "Portal_Shadow_Main"))
							OutTime+=Time.deltaTime;
							else
							OutTime = 0;
								
					}
					else
						OutTime+=Time.deltaTime;
					
					if (OutTime>0.1f)
					{
						Holder.SendMessage("LostObjectTooFar",null, SendMessageOptions.DontRequireReceiver);
						return;
					}
				}
				// Time.deltaTime inside FixedUpdate is the fixed step. At 0.02 s this covers 40%
				// of the remaining distance per step, with a 0.3 unit push away from contacts.
				myTransform.position = Vector3.Lerp(myTransform.position, AnchorCopy+CollisionVector*0.3f, Time.deltaTime*20);
				
			}
		}
	}
	
	public virtual void AddPortal(int num)
	{
		switch(num) 
		{
		case 1: 
	    	Portal1 = PCScript.portal1;
	    	Portal1Added = true;
			break;
		case 2:    
	    	Portal2 = PCScript.portal2;
	    	Portal2Added = true;
			break;
		}
	}
	
	public virtual void DestroyPortal(int num)
	{
		switch(num) 
		{
		case 1: 
	    	Portal1Added = false;
			break;
		case 2:    
	    	Portal2Added = false;
			break;
		}
		// Removing a portal while carrying through it drops the object and clears the mapping.
		if (canMove&&Holder)
		if(HandlerReflection!=Matrix4x4.identity)
		{
			Holder.SendMessage("LostObjectTooFar",null, SendMessageOptions.DontRequireReceiver);
			HandlerReflection = Matrix4x4.identity;
			HandlerRotation = Quaternion.identity;
		}
	}
	
	public virtual void RecalculateHandlerToPortal(int num)
	{
		// Toggles the mapping: crossing while already mapped returns to identity; otherwise portal
		// 1 uses the 1-to-2 mapping and portal 2 the 2-to-1 mapping.
		if (HandlerReflection!=Matrix4x4.identity)
		{
			HandlerReflection = Matrix4x4.identity;
			HandlerRotation = Quaternion.identity;
		}
		else
		{
			switch(num) 
			{
			case 1:
		    	HandlerReflection = PCScript.Reflection1To2;
				HandlerRotation = PCScript.Rotation1To2;
				break;
			case 2:
		    	HandlerReflection = PCScript.Reflection2To1;
				HandlerRotation = PCScript.Rotation2To1;
				break;
			}
		}
	}
	
	public virtual void SetHparams(GameObject inHolder)
	{
		Holder = inHolder;
	}
	
	public virtual void SetAparams(Vector3 inAnchor)
	{
		rAnchor = inAnchor;
		// rAnchor keeps the holder-side point for the raycast, while Anchor is the mapped point
		// the body follows.
		Anchor = HandlerReflection.MultiplyPoint3x4(inAnchor);
	}
	
	public virtual void SetRparams(Quaternion inRotator)
	{
		if (FreeRotation)
		{
			if (!FreeRotationInintialized)
			{
				// On the first call after taking, this stores the object's rotation relative to
				// the holder, snapped per Euler axis to the nearest 90 degrees (37 gives 0, 50
				// gives 90). It is kept until LeaveObject clears the flag.
				RotateLimit = Quaternion.Inverse(HandlerRotation*inRotator)*myTransform.rotation;
				float roundedX = Mathf.Round(RotateLimit.eulerAngles.x/90)*90;
				Vector3 limitAngles = RotateLimit.eulerAngles;
				limitAngles.x = roundedX;
				RotateLimit.eulerAngles = limitAngles;
				float roundedY = Mathf.Round(RotateLimit.eulerAngles.y/90)*90;
				limitAngles = RotateLimit.eulerAngles;
				limitAngles.y = roundedY;
				RotateLimit.eulerAngles = limitAngles;
				float roundedZ = Mathf.Round(RotateLimit.eulerAngles.z/90)*90;
				limitAngles = RotateLimit.eulerAngles;
				limitAngles.z = roundedZ;
				RotateLimit.eulerAngles = limitAngles;
				 FreeRotationInintialized = true;
			}
		}
		else
			RotateLimit = AdvRotate;
		// Combines the portal rotation, the holder rotation and the stored or toggled pose offset
		// into FixedUpdate's target rotation.
		Rotator = HandlerRotation*inRotator*RotateLimit;		
	}
	
	public virtual void SetHandlerReflection(Matrix4x4 hrl)
	{
		HandlerReflection = hrl;
	}
	
	public virtual void SetHandlerRotation(Quaternion hrt)
	{
		HandlerRotation = hrt;
	}
}

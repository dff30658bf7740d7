/*
 * Lets the character controller push rigidbodies that use gravity and sit on pushLayers, by
 * setting their velocity along its horizontal move direction with a small upward part. Bodies hit
 * from above or held through DragObject are skipped. A body with a cloned ModifiedObjectScript
 * passes the push to its clone, mapped through the controller's reflection matrix for the portal
 * it touches.
 */
using System;
using UnityEngine;

[Serializable]
public class PushBodies : MonoBehaviour
{
	private PortalColisionController PCScript;
		
	public int pushPower = 3; //Pash allpied to body "Rigidbody.velocity" parametr, not the speed!
	public LayerMask pushLayers = -1; //On which layers will the player pushing objects?

	public virtual void Start()
	{
		var PortalController = GameObject.FindWithTag("PortalController");
		PCScript = (PortalController.GetComponent("PortalColisionController") as PortalColisionController);		
	}
	
	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		var body = hit.collider.attachedRigidbody;
		if ((body == null) || !body.useGravity)
			return;

		// Layer 8, for example, gives mask 256, which must be set in pushLayers.
		var bodyLayerMask = 1 << body.gameObject.layer;
		if ((bodyLayerMask & pushLayers.value) == 0) return;

		// A move pointing down steeper than -0.3, as when standing on the body, pushes nothing.
		if (!((hit.moveDirection.y >= -0.3f)))
			return;

		var targetRigidBody = body.GetComponent(typeof (DragObject)) as DragObject;
		if (targetRigidBody && targetRigidBody.IsHolderAssigned())
			return;

		var pushDir = new Vector3(hit.moveDirection.x, 0.15f, hit.moveDirection.z);
		var ModifiedObject = (body.GetComponent("ModifiedObjectScript") as ModifiedObjectScript);
		
		if ((ModifiedObject && ModifiedObject.Clone))
		{
			// The clone's velocity is set and the body itself is left unchanged.
			body = ModifiedObject.ClonedObject.rigidbody;
			if (ModifiedObject.Portal.CompareTag("Portal1"))
			{
				body.velocity = PCScript.Reflection1To2.MultiplyVector(pushDir*pushPower);
			}				
			else
			{		
				body.velocity = PCScript.Reflection2To1.MultiplyVector(pushDir*pushPower);	
			}				
		}
		else
		{		
			// Kinematic bodies are not pushed.
			if (!body.isKinematic)
                body.velocity = pushDir*pushPower;
		}
	}
}

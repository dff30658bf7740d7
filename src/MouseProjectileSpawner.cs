/*
 * On each left click, fires an invisible two-unit rigidbody sphere from four units along the mouse
 * ray with a force of 2000 and destroys it after half a second. Every frame OuterLight, if set,
 * follows the same point.
 */
using System;
using UnityEngine;


[Serializable][RequireComponent(typeof(Camera))]
public class MouseProjectileSpawner : MonoBehaviour
{
	public GameObject OuterLight;
	
	public virtual void Update()
	{		
		if (Input.GetMouseButtonDown(0))
		{
			var ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0));
			var clone = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			clone.AddComponent(typeof(Rigidbody));
			clone.transform.localScale = Vector3.one * 2;
			clone.transform.position = ray.origin + ray.direction * 4;
			clone.rigidbody.AddForce(ray.direction * 2000);
			clone.renderer.enabled = false;
			UnityEngine.Object.Destroy(clone,0.5f);
		}		
		
		if (OuterLight)
		{
			var ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0));
			OuterLight.transform.position = ray.origin + ray.direction * 4;
		}
	}
}

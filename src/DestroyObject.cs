/*
 * Dissolves a cube once something tags it "Deleted". It spawns short-lived sparks and a light that
 * follow it and turns off its gravity. It then shrinks and spins the cube over one second, tells
 * the generator that made it, and destroys it with a final spark burst.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyObject : MonoBehaviour {
	public GameObject DestroyingSparks		 ;
	public GameObject DestroyingMinSparks	 ;
	public GameObject DestroyingLight		 ;
	public GameObject ParentGenerator		 ;
	public TObjectKind CubeType	 ;
	private bool MarkedAsDeleted ;
	private float time = 0 ;
	private Vector3 StartSize ;
	private GameObject Sparks ;
	private GameObject dLight ;
	private float speed = 1000;
	private Vector3 direction = Vector3.up;

	void Start () {
		StartSize = transform.localScale ;
	}


	void Update () {


		if ( !MarkedAsDeleted && gameObject.CompareTag("Deleted") ) {
			Sparks = (GameObject)Instantiate(DestroyingMinSparks,transform.position,Quaternion.identity) ;
			dLight = (GameObject)Instantiate(DestroyingLight,transform.position,Quaternion.identity) ;
			Destroy(Sparks,0.98f) ;
			Destroy(dLight,1.5f) ;
			MarkedAsDeleted = true ;
			rigidbody.drag = 3.3f ;
		}

		if ( MarkedAsDeleted ) {
			if ( Sparks ) Sparks.transform.position = transform.position ;
			if ( dLight) dLight.transform.position = transform.position ;
			if ( rigidbody.useGravity ) rigidbody.useGravity = false ;
			// time is clamped to 0..1 so that it lands exactly on 1, which the end check below
			// needs.
			time = Mathf.Clamp01(time + Time.deltaTime) ;
			// L eases from 1 down to 0 on a cosine curve. At time 0.5, L is 0.5, so the cube is
			// halfway between StartSize and a tenth of its size, and it spins at half of full
			// speed.
			float L = (Mathf.Cos(time*Mathf.PI)*0.5f+0.5f) ;
			transform.localScale = Vector3.Lerp(Vector3.one*0.1f,StartSize,L) ;
			float R = Time.deltaTime*speed*(1-L) ;
            if (direction == Vector3.zero) direction.z = 1;
            transform.Rotate( direction.x * R , direction.y * R , direction.z * R) ;


			if ( time == 1 ) {
				if ( ParentGenerator ) ParentGenerator.SendMessage ("CubeDestroyed",CubeType,SendMessageOptions.DontRequireReceiver) ;



				Destroy(gameObject) ;
				GameObject D = (GameObject)Instantiate(DestroyingSparks,transform.position,Quaternion.identity) ;
				Destroy(D,0.57f) ;
			}


		}
	}


}

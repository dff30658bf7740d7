/*
 * Spins the object each frame by speed times deltaTime degrees, scaled per axis by direction's
 * components. A zero direction is replaced by the z axis.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateObject : MonoBehaviour
{
    public float speed;
    public Vector3 direction;
    public RotateObject()
    {
        this.speed = 250f;
        this.direction = Vector3.zero;
    }
    public void Update()
    {
        float p = Time.deltaTime * this.speed;
        if (this.direction == Vector3.zero)
        {
            this.direction.z = 1f;
        }
        this.transform.Rotate(this.direction.x * p, this.direction.y * p, this.direction.z * p);
    }
}

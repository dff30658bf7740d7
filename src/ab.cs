/*
 * Each OnActive call that comes while no turn is running advances a step counter and maps it to an
 * index in Rotations, by ping-pong or by wrap-around. It then starts a two-second turn of
 * RotatePart from the previous entry's angles to the new one. During the turn, Update calls
 * DestroyPortal(1, true) and DestroyPortal(2, true) every frame on the PortalColisionController
 * that Start finds by tag.
 */
using System;
using UnityEngine;

[Serializable]
public class ab : MonoBehaviour
{
    private PortalColisionController PCScript;
    public Transform RotatePart;
    public Vector3[] Rotations;
    public bool PingPong;
    public int CurrentState;
    private float ActionTime;
    private bool BeginRotation;
    private bool BeginMoving;
    private int Step;
    private int PrevState;
    public void Start()
    {
        GameObject portalController = GameObject.FindWithTag("PortalController");
        this.PCScript = ((PortalColisionController) portalController.GetComponent("PortalColisionController"));
        // Step starts at the CurrentState set in the inspector, so the first call moves on to the
        // next step's entry.
        this.Step = this.CurrentState;
    }
    public void OnActive()
    {
        if (!this.BeginRotation)
        {
            this.Step++;
            this.PrevState = this.CurrentState;
            if (this.PingPong)
            {
                // Ping-pong runs over Length - 1 and Repeat over Length, so with 3 entries they
                // give 0,1,2,1,0 and 0,1,2,0,1,2.
                this.CurrentState = (int) Mathf.PingPong(this.Step, this.Rotations.Length - 1);
            }
            else
            {
                this.CurrentState = (int) Mathf.Repeat(this.Step, this.Rotations.Length);
            }
            this.ActionTime = 0f;
            this.BeginRotation = true;
        }
    }
    public void Update()
    {
        if (this.BeginRotation)
        {
            PCScript.DestroyPortal(1, true);
            PCScript.DestroyPortal(2, true);

            this.ActionTime += (Time.deltaTime / 2f);
            this.ActionTime = Mathf.Clamp01(this.ActionTime);
            // Euler angles are interpolated component by component, so a turn from 0 to 270 passes
            // through 135 rather than taking the short 90-degree path.
            Vector3 angle = Vector3.Lerp(this.Rotations[this.PrevState], this.Rotations[this.CurrentState], this.ActionTime);
            Quaternion rotate = this.RotatePart.rotation;
            rotate.eulerAngles = angle;
            this.RotatePart.rotation = rotate;
            if (this.ActionTime == 1f)
            {
                this.BeginRotation = false;
            }
        }
    }
}

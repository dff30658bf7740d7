using System;
using UnityEngine;

/// <summary>
/// Rotates RotatePart while the switch is held (between OnActive and OnDeactive) and clears portals
/// meanwhile.
/// </summary>
[Serializable]
public class ab_RotateMapPart : MonoBehaviour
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
        this.Step = this.CurrentState;
    }
    public void OnActive()
    {
        this.BeginRotation = true;
    }
    public void OnDeactive()
    {
        this.BeginRotation = false;
    }
    public void Update()
    {
        if (this.BeginRotation)
        {
            PCScript.DestroyPortal(1, true);
            PCScript.DestroyPortal(2, true);

            // State advances to the next entry once the turn to the current one is complete, so
            // the part turns smoothly from entry to entry, two seconds each, while held.
            if (this.ActionTime == 0f || this.ActionTime == 1f)
            {
                this.Step++;
                this.PrevState = this.CurrentState;
                if (this.PingPong)
                {
                    // The range is Length - 1 for ping-pong and Length for Repeat, the same as in ab.
                    this.CurrentState = (int) Mathf.PingPong(this.Step, this.Rotations.Length - 1);
                }
                else
                {
                    this.CurrentState = (int) Mathf.Repeat(this.Step, this.Rotations.Length);
                }
                this.ActionTime = 0f;
            }
            this.ActionTime += (Time.deltaTime / 2f);
            this.ActionTime = Mathf.Clamp01(this.ActionTime);
            Vector3 angle = Vector3.Lerp(this.Rotations[this.PrevState], this.Rotations[this.CurrentState], this.ActionTime);
            Quaternion rotate = this.RotatePart.rotation;
            rotate.eulerAngles = angle;
            this.RotatePart.rotation = rotate;
        }
    }
}

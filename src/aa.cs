/*
 * Drives a two-step mechanism from OnActive calls. The first call turns RotatePart from
 * StartRotation to EndRotation, and the second lowers MovingPart's height from 3 to 0, each over
 * two seconds. While either motion runs, Update calls DestroyPortal(1, true) and DestroyPortal(2,
 * true) every frame on the PortalColisionController that Start finds by tag. When a motion ends,
 * DisableSwitcher's UseMechanicActivation is cleared; after the rotation this happens only if
 * NeedFewSteps is false.
 */
using System;
using UnityEngine;

[Serializable]
public class aa : MonoBehaviour
{
    private PortalColisionController PCScript;


    public Transform RotatePart;
    public Transform MovingPart;
    public TObject DisableSwitcher;


    public Vector3 StartRotation;
    public Vector3 EndRotation;
    public bool NeedFewSteps;

    private float ActionTime;
    private bool BeginRotation;
    private bool BeginMoving;
    private int Step;
    public void Start()
    {
        GameObject portalController = GameObject.FindWithTag("PortalController");
        this.PCScript = ((PortalColisionController) portalController.GetComponent("PortalColisionController"));
    }
    public void OnActive()
    {
        this.Step++;
        // Step counts calls, and only the first and second start a motion; ActionTime restarts at
        // zero on each call.
        this.ActionTime = 0f;
        if (this.Step == 1)
        {
            this.BeginRotation = true;
        }
        if (this.Step == 2)
        {
            this.BeginMoving = true;
        }
    }
    public void Update()
    {
        if (this.BeginRotation)
        {
            PCScript.DestroyPortal(1, true);
            PCScript.DestroyPortal(2, true);

            // Halving deltaTime makes the 0-to-1 progress take two seconds, and clamping lets the
            // check for exactly 1 end the motion.
            this.ActionTime += (Time.deltaTime / 2f);
            this.ActionTime = Mathf.Clamp01(this.ActionTime);
            Vector3 angle = Vector3.Lerp(this.StartRotation, this.EndRotation, this.ActionTime);
            Quaternion rotate = this.RotatePart.rotation;
            rotate.eulerAngles = angle;
            this.RotatePart.rotation = rotate;
            if (this.ActionTime == 1f)
            {
                this.BeginRotation = false;
                if (!this.NeedFewSteps)
                {
                    this.DisableSwitcher.UseMechanicActivation = false;
                }
            }
        }
        if (this.BeginMoving)
        {
            PCScript.DestroyPortal(1, true);
            PCScript.DestroyPortal(2, true);

            this.ActionTime += (Time.deltaTime / 2f);
            this.ActionTime = Mathf.Clamp01(this.ActionTime);
            // Only y changes, and it is set as an absolute height: halfway through, y is
            // Mathf.Lerp(3, 0, 0.5) = 1.5.
            float move = Mathf.Lerp(3f, 0f, this.ActionTime);
            Vector3 pos = this.MovingPart.position;
            pos.y = move;
            this.MovingPart.position = pos;
            if (this.ActionTime == 1f)
            {
                this.BeginMoving = false;
                this.DisableSwitcher.UseMechanicActivation = false;
            }
        }
    }
}

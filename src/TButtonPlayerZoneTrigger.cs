/*
 * Reports to the parent TButton whether something is pressing it. In PlayerMode, anything on layer
 * 10 sets PlayerPressing; otherwise Cube-tagged objects on layers 9 or 11 set CubePressing,
 * counted so that it clears only when the last one leaves. Every trigger event restarts a
 * half-second timer, and Update clears the count and CubePressing once if no event arrives within
 * that time.
 */
using System;
using UnityEngine;

[Serializable]
public class TButtonPlayerZoneTrigger : MonoBehaviour
{
    public bool PlayerMode;
    private TButton MainScript;
    private int CubeCount;
    private float CubeStayAcc;
    private bool CubeEmerg;

    public virtual void Start()
    {
        MainScript = transform.parent.GetComponent<TButton>();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        ResetCubes();
        if (other.gameObject.layer == 10 && PlayerMode)
        {
            MainScript.PlayerPressing = true;
        }
        if (other.gameObject.layer == 9 || other.gameObject.layer == 11)
        {
            if (other.gameObject.tag == "Cube" && !PlayerMode)
            {
                MainScript.CubePressing = true;
                CubeCount += 1;
            }
        }
    }

    public virtual void OnTriggerStay(Collider other)
    {
        ResetCubes();
    }

    public virtual void OnTriggerExit(Collider other)
    {
        ResetCubes();
        if (other.gameObject.layer == 10 && PlayerMode)
        {
            MainScript.PlayerPressing = false;
        }
        if (other.gameObject.layer == 9 || other.gameObject.layer == 11)
        {
            if (other.gameObject.tag == "Cube" && !PlayerMode)
            {
                CubeCount -= 1;
                // With two cubes inside, the first exit leaves the count at 1 and the button still
                // pressed.
                if (CubeCount == 0) MainScript.CubePressing = false;
            }
        }
    }

    public virtual void ResetCubes()
    {
        CubeStayAcc = 0;
        CubeEmerg = false;
    }

    public virtual void Update()
    {
        CubeStayAcc += Time.deltaTime;
        if (CubeStayAcc > 0.5f && !CubeEmerg)
        {
            CubeCount = 0;
            CubeEmerg = true;
            MainScript.CubePressing = false;
        }
    }
}

/*
 * Launches whatever enters this trigger while the parent TObject is Active, using the parent
 * TJumper's settings and playing the "jump" animation on JumperMesh when it is set.
 */
using System;
using UnityEngine;

[Serializable]
public class TJumperZoneTrigger : MonoBehaviour
{
    private TObject MainScript;
    private FpsWalker FpsWalkerScr;
    private TJumper JP;
    public Transform JumperMesh;

    public virtual void Start()
    {
        MainScript = transform.parent.GetComponent<TObject>();
        JP = transform.parent.GetComponent<TJumper>();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (!MainScript.Active) return;
        if (other.gameObject.layer == 10)
        {
            FpsWalkerScr = other.GetComponent<FpsWalker>();
            FpsWalkerScr.hitController.Clear();
            // Lerp does not normalise: x = 0.5 gives (right + up) / 2, about 0.707 long, so y = 10
            // yields a speed near 7.07.
            FpsWalkerScr.Velocity = Vector3.Lerp(transform.parent.right, transform.parent.up, JP.UserParams.x) * JP.UserParams.y;
            if (JumperMesh != null) JumperMesh.animation.Play("jump");
        }
        if (other.gameObject.layer == 9 || other.gameObject.layer == 11)
        {
            if (other.gameObject.tag == "Cube")
            {
                // The default ForceMode.Force applies this for one physics step only.
                other.rigidbody.AddForce(Vector3.Lerp(transform.parent.right, transform.parent.up, JP.ObjectParams.x) * JP.ObjectParams.y);
                if (JumperMesh != null) JumperMesh.animation.Play("jump");
            }
        }
    }
}

/*
 * While the beam is on, casts a ray each frame along the object's local up axis, stores the
 * nearest hit on Layers, and sends "Lightened" upwards from every TrigerLayers object short of
 * that hit. Beam scripts on the same object read the stored hit through GetHitInfo, and
 * UpdateObject switches casting on or off.
 */
using System;
using UnityEngine;

[Serializable]
public class PerFrameRaycast : MonoBehaviour
{
    private RaycastHit hitInfo;
    public LayerMask Layers = -1; //Everything
    public LayerMask TrigerLayers = -1; //Everything
    private Transform tr; //Local transform
    private float Distance;
    private bool BeamActive;

    public virtual void Awake()
    {
        tr = transform;
    }

    public virtual void Update()
    {
        if (!BeamActive) return;
        if (Physics.Raycast(tr.position, tr.up, out hitInfo, Mathf.Infinity, Layers))
        {
            Distance = hitInfo.distance;
            RaycastHit[] RaycastTriggerHits;
            // The second cast stops at the blocking hit, so trigger objects behind it are not lit.
            RaycastTriggerHits = Physics.RaycastAll(tr.position, tr.up, Distance, TrigerLayers);
            for (int i = 0; i < RaycastTriggerHits.Length; i++)
            {
                RaycastHit hit = RaycastTriggerHits[i];
                hit.transform.gameObject.SendMessageUpwards("Lightened", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public virtual RaycastHit GetHitInfo()
    {
        // When off, the distance is zeroed so readers see a zero-length beam.
        if (!BeamActive) hitInfo.distance = 0;
        return hitInfo;
    }

    public virtual void ForceRaycast()
    {
        if (!BeamActive) return;
        Physics.Raycast(tr.position, tr.up, out hitInfo, Mathf.Infinity, Layers);
    }

    public virtual void UpdateObject(bool Active)
    {
        BeamActive = Active;
        if (!Active) hitInfo.distance = 0;
    }
}

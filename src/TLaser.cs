/*
 * Controls a laser emitter from its TObject. Start locates the "LaserBeam", "Mesh/LazerGen" and
 * "LensFlare" children, overwriting the inspector fields, and picks the lamp's material instance.
 * UpdateObject then sets lamp colour, flare light and beam power together, sending
 * UpdateObject(bool) to the beam object, which any TLaserBeam and PerFrameRaycast components there
 * receive.
 */
using System;
using UnityEngine;

[Serializable]
public class TLaser : MonoBehaviour
{
    private TObject ObjectScript;
    private Color GrayColor = new Color(0.15f, 0.15f, 0.15f);
    private Color GreenColor = new Color(0, 0.85f, 0);
    private Color RedColor = Color.red;
    private int cActive = 0;
    private int cEnabled = 1;
    private int cDisabled = 2;
    public GameObject Lightening;
    public GameObject InnerLight;
    private GameObject StartingBeam;
    private Material SharedMaterial;

    public virtual void Start()
    {
        ObjectScript = GetComponent<TObject>();
        StartingBeam = transform.Find("LaserBeam").gameObject;
        Lightening = transform.Find("Mesh/LazerGen").gameObject;
        InnerLight = transform.Find("LensFlare").gameObject;
        //Create a materials instanse for lamp
        for (int i = 0; i < Lightening.renderer.materials.Length; i++)
        {
            // Only the last material with this instance name is kept.
            if (Lightening.renderer.materials[i].name == "Lightening-Material (Instance)")
            {
                SharedMaterial = Lightening.renderer.materials[i];
            }
        }
        UpdateObject();
    }

    public virtual void UpdateObject()
    {
        // Only an enabled, active laser is green, lit and firing; enabled but inactive turns red
        // and disabled turns gray, both with light and beam off.
        if (ObjectScript.Enable)
        {
            if (ObjectScript.Active)
            {
                SwitchColor(cActive);
                InnerLight.light.enabled = true;
                StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SwitchColor(cEnabled);
                InnerLight.light.enabled = false;
                StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            SwitchColor(cDisabled);
            InnerLight.light.enabled = false;
            StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Values other than the three constants leave the colour unchanged.
    /// </summary>
    public virtual void SwitchColor(int num)
    {
        if (num == cActive)
        {
            SharedMaterial.color = GreenColor;
        }
        else if (num == cEnabled)
        {
            SharedMaterial.color = RedColor;
        }
        else if (num == cDisabled)
        {
            SharedMaterial.color = GrayColor;
        }
    }
}

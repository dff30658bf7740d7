/*
 * Colours the jumper's light material from its TObject state and holds the launch settings read by
 * TJumperZoneTrigger. Start picks the material instance named "jumper-light (Instance)" from Base
 * and calls UpdateObject; later state changes need another UpdateObject call.
 */
using System;
using UnityEngine;

[Serializable]
public class TJumper : MonoBehaviour
{
    public Transform Base;
    private TObject ObjectScript;
    private Material SharedMaterial;
    /// <summary>
    /// In each pair, x blends the launch direction from the parent's right axis (0) to its up axis
    /// (1) and y scales it; ObjectParams applies to cubes, UserParams to layer-10 objects.
    /// </summary>
    public Vector2 ObjectParams;
    public Vector2 UserParams;

    private int cActive = 0;
    private int cEnabled = 1;
    private int cDisabled = 2;
    private Color GrayColor = new Color(0.15f, 0.15f, 0.15f);
    private Color GreenColor = new Color(0, 0.85f, 0);
    private Color RedColor = Color.red;
    private Color StartColor;
    private Color EndColor;

    public virtual void Start()
    {
        ObjectScript = GetComponent<TObject>();
        for (int i = 0; i < Base.renderer.materials.Length; i++)
        {
            if (Base.renderer.materials[i].name == "jumper-light (Instance)")
            {
                SharedMaterial = Base.renderer.materials[i];
            }
        }
        UpdateObject();
    }

    public virtual void UpdateObject()
    {
        // Green when enabled and active, red when enabled but inactive, gray when disabled.
        if (ObjectScript.Enable)
        {
            if (ObjectScript.Active)
            {
                SwitchColor(cActive);
            }
            else
            {
                SwitchColor(cEnabled);
            }
        }
        else
        {
            SwitchColor(cDisabled);
        }
    }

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

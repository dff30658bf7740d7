/*
 * Drives a light-beam emitter from its TObject. Start finds the "Ray" child and the material
 * instance named "antigrav-light (Instance)", then UpdateObject colours that material and switches
 * the beam by sending UpdateObject(bool) to the "Ray" object. StateUpdate recomputes Invert from
 * the listed InvertingObjects and reruns UpdateObject only when the value changes.
 */
using System;
using UnityEngine;

[Serializable]
public class THardLight : MonoBehaviour
{
    public Transform MeshBase;
    public GameObject HBlock;
    public GameObject VBlock;
    private GameObject StartingBeam;
    private int cActive = 0;
    private int cEnabled = 1;
    private int cDisabled = 2;
    private int cInvert = 4;
    private Color GreenColor = new Color(0, 0.85f, 0);
    private Color GrayColor = new Color(0.15f, 0.15f, 0.15f);
    private Material SharedMatHBlock;
    private Material SharedMatVBlock;
    private Material SharedMaterial;
    private TObject ObjectScript;
    public GameObject[] InvertingObjects;
    public bool Invert;
    private bool OldInvert;

    public virtual void Start()
    {
        ObjectScript = GetComponent<TObject>();
        StartingBeam = transform.Find("Ray").gameObject;
        // Reading renderer.materials yields per-renderer material instances, whose names end in "
        // (Instance)"; the last matching one is kept.
        for (int i = 0; i < MeshBase.renderer.materials.Length; i++)
        {
            if (MeshBase.renderer.materials[i].name == "antigrav-light (Instance)")
            {
                SharedMaterial = MeshBase.renderer.materials[i];
            }
        }
        UpdateObject();
    }

    public virtual void Update()
    {
    }

    public virtual void UpdateObject()
    {
        // Only Enable is consulted here: enabled gives green and a live beam, disabled gives gray
        // and a stopped beam.
        if (ObjectScript.Enable)
        {
            SwitchColor(cActive);
            StartingBeam.SendMessage("UpdateObject", true, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SwitchColor(cDisabled);
            StartingBeam.SendMessage("UpdateObject", false, SendMessageOptions.DontRequireReceiver);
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
            SharedMaterial.color = GreenColor;
        }
        else if (num == cDisabled)
        {
            SharedMaterial.color = GrayColor;
        }
    }

    public virtual bool GetInvertingState()
    {
        // With no inverting objects the Invert field is returned unchanged; otherwise the result
        // is true only when every listed object's TObject is Active.
        if (InvertingObjects.Length == 0) return Invert;
        for (int i = 0; i < InvertingObjects.Length; i++)
        {
            if (!InvertingObjects[i].GetComponent<TObject>().Active) return false;
        }
        return true;
    }

    public virtual void StateUpdate()
    {
        Invert = GetInvertingState();
        if (Invert != OldInvert)
        {
            OldInvert = Invert;
            UpdateObject();
        }
    }
}

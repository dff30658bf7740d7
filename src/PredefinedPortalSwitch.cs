/*
 * Each OnActive call sends MakePortal with argument 1 to the next entry of PredefinedPortals,
 * wrapping to the start. Index starts at -1, so the first call picks entry 0.
 */
using System;
using UnityEngine;

[Serializable]
public class PredefinedPortalSwitch : MonoBehaviour
{
    public GameObject[] PredefinedPortals;
    private int Index;
    public PredefinedPortalSwitch()
    {
        this.Index = -1;
    }
    public void OnActive()
    {
        this.Index++;
        this.PredefinedPortals[(int) Mathf.Repeat(this.Index, this.PredefinedPortals.Length)].SendMessage("MakePortal", 1);
    }
}

using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Holds only a reference to a beam object and has no behaviour.
/// </summary>
[Serializable]
public class AntiGravityIT : MonoBehaviour
{
	public GameObject AntigravityBeam;
}

/*
 * Holds a reference to an antigravity beam object, set in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class AntiGravityIT : MonoBehaviour
{
	public GameObject AntigravityBeam;
}

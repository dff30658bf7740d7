/*
 * Copies portal quality, gun reflection, axis inversion and mouse sensitivity from PlayerPrefs
 * into public fields at start.
 */
using UnityEngine;

public class GunPortalMouseController : MonoBehaviour {
	public bool InvertAxis;
	public int PortalQualitySettings = 1;
	public bool GunReflection = true;
  public float MouseSensitivity = 0.5f;

  void Start() {
    // "Fast" maps to 0 and "High" to 2. Any other value, including the "Normal" default, leaves
    // the field at its set value, 1 by default.
    if(PlayerPrefs.GetString("PortalQualitySettings","Normal") == "Fast") {
      PortalQualitySettings = 0;
    } else if(PlayerPrefs.GetString("PortalQualitySettings","Normal") == "High") {
      PortalQualitySettings = 2;
    }
    GunReflection = PlayerPrefs.GetInt("GunReflection") == 1 ? true : false;
    InvertAxis = PlayerPrefs.GetInt("InvertAxis") == 1 ? true : false;
    MouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 0.5f);
  }
}

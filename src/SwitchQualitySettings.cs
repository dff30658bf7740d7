/*
 * Applies the saved quality level at start and handles the "GoFullscreen" and "GoNoFullscreen"
 * messages.
 */
using UnityEngine;

public class SwitchQualitySettings : MonoBehaviour {

 	void Start () {
    SwitchQuality();
	}

  void GoFullscreen() {
    if(!Screen.fullScreen) {
      Screen.fullScreen = true;
    }
    SetResolution(string.Empty);
  }

  void GoNoFullscreen() {
    if(Screen.fullScreen) {
      Screen.fullScreen = false;
    }
    SetResolution("800x600");
  }

  void SetResolution(string val) {
    // An empty argument gives fullscreen at the saved "WxH" resolution. Any other argument gives
    // 800x600 windowed, whatever it contains.
    string res = val == string.Empty ? PlayerPrefs.GetString("ResolutionSettings","800x600") : "800x600";
    var resolution = res.Split('x');
    Screen.SetResolution(int.Parse(resolution[0]), int.Parse(resolution[1]), val == string.Empty);
  }

  void SwitchQuality() {
    string qualitySetting = PlayerPrefs.GetString("QualitySettings", "Normal");
    int level = 3;
    if(qualitySetting == "Fast") {
      level = 4;
    } else if(qualitySetting == "High") {
      level = 2;
    } else if(qualitySetting == "Ultra") {
      level = 1;
    } else {
      level = 3;
    }
    // Levels count back from the end of the quality list, so with six names "Ultra" picks index 5
    // and "Fast" picks index 2.
    QualitySettings.SetQualityLevel(QualitySettings.names.Length - level, true);
  }
}

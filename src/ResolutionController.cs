/*
 * Fills this object's popup list with each supported resolution of at least 800x600, written as
 * "1024x768", the form SwitchQualitySettings splits on 'x'.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionController : MonoBehaviour {
	void Awake () {
    Resolution[] currentResolutions = Screen.resolutions;
    List<string> resolutionOptions = new List<string>();

    foreach(Resolution resolution in currentResolutions) {
      if (resolution.width < 800 || resolution.height < 600)
				continue;
      resolutionOptions.Add(resolution.width + "x" + resolution.height);
    }

    UIPopupList list = GetComponent<UIPopupList>();
    list.items = resolutionOptions;
	}
}

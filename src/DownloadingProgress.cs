/*
 * Loads the next scene once scenes 1 to 3 have fully streamed, and until then shows progress on
 * the attached GUIText.
 */
using UnityEngine;

public class DownloadingProgress : MonoBehaviour {
	
  public float percentageLoaded;

	void Start () {
    
	}
	
	void Update () {
    if(Application.GetStreamProgressForLevel(1) == 1.0f && Application.GetStreamProgressForLevel(2) == 1.0f && Application.GetStreamProgressForLevel(3) == 1.0f) {
      Application.LoadLevel(Application.loadedLevel + 1);
    } else {
      // Scene 3 carries 90% and scene 2 carries 10%, so 0.5 and 1.0 give 0.55, shown as "55 %".
      percentageLoaded = Application.GetStreamProgressForLevel(3) * 0.9f + Application.GetStreamProgressForLevel(2) * 0.1f;
      guiText.text = Mathf.Round(percentageLoaded * 100f) + " %";
    }
	}
}

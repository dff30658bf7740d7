/*
 * Opens a games page in a new browser window on click, and on wake marks levels 1 to 19 as opened.
 */
using UnityEngine;

public class ClickMoreGames : MonoBehaviour {
  void OnClick() {
    Application.ExternalEval("window.open('http://www.studio-games.example/games/','_blank')");
  }

  void Awake() {
    for (var i = 1; i < 20; i++) {
      string LevelKey = "Level" + i + "_Opened";
      PlayerPrefs.SetInt(LevelKey, 1);
    }
  }
}

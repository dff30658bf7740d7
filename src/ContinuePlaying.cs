/*
 * If a current level is saved, relabels the button "Continue", renames the object to that number
 * with a leading zero (5 becomes "05") and centres it horizontally.
 */
using UnityEngine;

public class ContinuePlaying : MonoBehaviour {
  UILabel Label;
  void Awake () {
    Label = GetComponentInChildren<UILabel>();

    int level = PlayerPrefs.GetInt("CurrentLevel", 0);
    if(level != 0) {
      Label.text = "Continue";
      gameObject.name = "0" + level;

      var pos = transform.localPosition;
      pos.x = 0f;
      transform.localPosition = pos;
    }
  }
}

/*
 * Level button: the object name gives the level number, and saved progress plus streaming state
 * set the colour. Gold means playable, blue means opened but still streaming, and red means
 * locked. Update shows a download percentage until the scene has streamed, then turns a blue
 * button gold.
 */
using UnityEngine;

public class ClickLoadLevel : MonoBehaviour {
	
  int LevelNumber;
  string LevelKey;
  bool Opened;
  bool Downloaded;
  string Text;
  UIButtonColor BtnOptions;
  UISlicedSprite Background;
  UILabel Label;
  void Start () {
    // The object name must parse as an integer, such as "3" or "03", or Start throws before the
    // button is set up.
    LevelNumber = int.Parse(gameObject.name);
    LevelKey = "Level" + LevelNumber + "_Opened";
    // Level 1 always counts as opened, since GetInt returns 0 for a key that was never saved.
    Opened = (PlayerPrefs.GetInt(LevelKey) == 1) || (LevelNumber == 1) ? true : false;
    BtnOptions = GetComponent<UIButtonColor>();
    Background = GetComponentInChildren<UISlicedSprite>();
    Label = GetComponentInChildren<UILabel>();
    // Scene indices are offset by two, so level 1 streams and loads scene 3.
    Downloaded = (Application.GetStreamProgressForLevel(LevelNumber + 2) == 1.0) ? true : false;
    Text = Label.text;
    if(Opened) {
      if (Downloaded) {
        Color color = new Color(1.0f, 0.8f, 0.0f, 1f);
        BtnOptions.hover = color;
        BtnOptions.pressed = color;
        if(Background) {
          Background.color = color;
        }
      } else {
        BtnOptions.hover = Color.blue;
        BtnOptions.pressed = Color.blue;
        if(Background) {
          Background.color = Color.blue;
        }
      }
    } else {
      BtnOptions.hover = Color.red;
      BtnOptions.pressed = Color.red;
      if(Background) {
        Background.color = Color.red;
      }
    }
  }

  void OnClick() {
    // A scene loads only when the page URL starts with one of these prefixes and the level is both
    // opened and fully streamed.
    if (Application.absoluteURL.StartsWith("http://www.kongregate.com") || Application.absoluteURL.StartsWith("https://www.kongregate.com") || Application.absoluteURL.StartsWith("http://chat.kongregate.com") || Application.absoluteURL.StartsWith("https://chat.kongregate.com")) {
      if(Opened && Downloaded) {
        Application.LoadLevel(LevelNumber + 2);
      }
    }
  }

  void Update () {
    if(!Downloaded) {
      float downloadProgress = Application.GetStreamProgressForLevel(LevelNumber + 2);
      Label.text = Text + " (" + Mathf.RoundToInt(downloadProgress * 100) + "%)";
      if (downloadProgress == 1.0f) {
        Downloaded = true;
      }
    } else if(BtnOptions.hover == Color.blue) {
      Color color = new Color(1.0f, 0.8f, 0f, 1f);
      BtnOptions.hover = color;
      BtnOptions.pressed = color;
      if(Background) {
        Background.color = color;
      }
      Label.text = Text;
    }
  }
}

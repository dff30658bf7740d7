/*
 * On click, asks the object named "MenuController" to leave or enter fullscreen, choosing by the
 * current screen mode; clicks do nothing without that object.
 */
using UnityEngine;

public class ClickFullscreen : MonoBehaviour {
  GameObject MenuController;

  void Start () {
    MenuController = GameObject.Find("MenuController");
  }

  void OnClick () {
    if(MenuController) {
      if (!Screen.fullScreen) {
        MenuController.SendMessage("GoFullscreen", SendMessageOptions.DontRequireReceiver);
      } else {
        MenuController.SendMessage("GoNoFullscreen", SendMessageOptions.DontRequireReceiver);
      }
    }  
  }
}

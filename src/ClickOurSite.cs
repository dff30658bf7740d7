/*
 * Opens a website in the browser when clicked.
 */
using UnityEngine;

public class ClickOurSite : MonoBehaviour {
  void OnClick() {
    Application.OpenURL("http://www.studio-games.example/");
  }
}

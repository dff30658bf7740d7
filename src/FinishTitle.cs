/*
 * Pressing Tab loads scene 2, and clicking this object's collider opens a website.
 */
using UnityEngine;

public class FinishTitle : MonoBehaviour {
  void Start() {
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Tab)) {
      Application.LoadLevel(2);
    }
  }

  void OnMouseDown() {
    Application.OpenURL("http://www.studio-games.example/");
  }
}

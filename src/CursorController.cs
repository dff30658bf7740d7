/*
 * Hides the system cursor and draws the assigned texture at the mouse on every GUI pass.
 */
using UnityEngine;

public class CursorController : MonoBehaviour {
	public Texture2D originalCursor;
	public int cursorSizeX = 32;
	public int cursorSizeY = 32;

	void Start() {
		Screen.showCursor = false;
		Screen.lockCursor = false;
	}

	void OnGUI () {
		// The half-size terms cancel, so the texture's top-left corner sits at the pointer, with y
		// flipped because GUI coordinates start at the top.
		GUI.DrawTexture(new Rect(Input.mousePosition.x-cursorSizeX/2+cursorSizeX/2, Screen.height - Input.mousePosition.y-cursorSizeY/2+cursorSizeY/2, cursorSizeX, cursorSizeY), originalCursor);
	}
}

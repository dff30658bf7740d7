// Stand-in for NGUI's UIButtonColor: holds the hover and pressed colours the scripts set.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color hover = Color.white;
	public Color pressed = Color.white;
}

// Stand-in for NGUI's UILabel widget: holds the text the scripts set.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

// Stand-in for NGUI's UISlicedSprite widget: holds the colour the scripts set.
using UnityEngine;

public class UISlicedSprite : MonoBehaviour
{
	public Color color = Color.white;
}

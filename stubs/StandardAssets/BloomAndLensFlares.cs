// Stand-in for the Standard Assets image effect BloomAndLensFlares: holds the settings the scripts set.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
	public float lensflareThreshhold;
	public float sepBlurSpread;
}

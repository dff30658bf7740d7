// Stand-in for the Standard Assets image effect Vignetting: holds the settings the scripts set.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
	public float chromaticAberration;
}

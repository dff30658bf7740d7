using UnityEngine;

/// <summary>
/// The camera's fade, told fadeIn and fadeOut by LogoController and NextLevel. The screen starts black;
/// fadeIn takes it to clear and fadeOut back to black, each in FadeTime seconds, drawing FadeTexture
/// over the whole screen in black at that alpha.
/// </summary>
[System.Serializable]
public class FadeInOut : MonoBehaviour
{
	public Texture FadeTexture;
	public float FadeTime = 0.8f;
	public float Alpha = 1f;
	private float Direction;

	public virtual void fadeIn()
	{
		Direction = -1f;
	}

	public virtual void fadeOut()
	{
		Direction = 1f;
	}

	public virtual void Update()
	{
		Alpha = Mathf.Clamp01(Alpha + Direction * Time.deltaTime / FadeTime);
	}

	public virtual void OnGUI()
	{
		if (Alpha == 0f)
			return;
		GUI.color = new Color(0f, 0f, 0f, Alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
	}
}

/*
 * Times a logo intro with a coroutine that fades the main camera in, plays two sounds, spikes
 * chromatic aberration, fades out and loads the next scene. Meanwhile, Update animates lens flare
 * and blur over a four-second window that starts two seconds in.
 */
using UnityEngine;
using System.Collections;

public class LogoController : MonoBehaviour {

  public BloomAndLensFlares balf;
  public Vignetting vef;
  public AudioSource Reverse;
  public AudioSource Boom;
	private float SceneTime;
  private float FrameTime;

  private float CommonDelay = 2.0f;

  void Start () {
    SceneTime = Time.time;
    StartCoroutine("FadeInOut");
	}

  IEnumerator FadeInOut() {
    yield return new WaitForSeconds(1.0f);
    Camera.mainCamera.SendMessage("fadeIn");
    yield return new WaitForSeconds(1.3f);
    audio.Play();
    yield return new WaitForSeconds(1.6f);
    // This runs 3.9 s after start. Update eases the value back toward zero only until its window
    // closes at 6 s.
    vef.chromaticAberration = 120;
    Boom.Play();
    yield return new WaitForSeconds(3.5f);
    Camera.mainCamera.SendMessage("fadeOut");
    yield return new WaitForSeconds(2.0f);
    Application.LoadLevel(Application.loadedLevel + 1);
  }
	
  void Update() {
    FrameTime = Time.time - SceneTime - CommonDelay;
    if(FrameTime >= 0f && FrameTime <= 4f) {
      // Cosine dip from 1 down to 0 at 2 seconds, as the boom plays, and back to 1 at 4 seconds.
      float m = (Mathf.Cos(Mathf.Deg2Rad * FrameTime * 90) + 1f) / 2f;
      
      balf.lensflareThreshhold = m;
      balf.sepBlurSpread = 1.1f - m;

      vef.chromaticAberration = Mathf.Lerp(vef.chromaticAberration, 0f, Time.deltaTime * 2f);
    }
  }
}

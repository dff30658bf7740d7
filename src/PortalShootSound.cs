/*
 * Plays a single clip on this object's AudioSource, then destroys the object after 3 s whatever
 * the clip's length.
 */
using UnityEngine;

[System.Serializable]
public class PortalShootSound : MonoBehaviour {

	 public AudioClip Portal1_Open;
	 public AudioClip Portal2_Open;
	 public AudioClip Portal_WasOpened;
	 public AudioClip Portal_InvalidSurface;
	 public AudioClip Portal_Destroy;
	 public AudioClip Portal_Close;

	  public void Init (AudioClip CurrentSound) {
		float MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);		
		float MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);		
		bool Mute = PlayerPrefs.GetInt("Mute") == 1 ? true : false;
		// With both preferences left at their 0.5 default, the volume is 1.2 × 0.5 × 0.5 = 0.3.
		audio.volume = 1.2f * MusicVolume * MasterVolume;
		audio.mute = Mute;
		audio.clip = CurrentSound;
		audio.Play();
		Destroy(gameObject, 3);
	}
}

/*
 * Loads the saved music volume, master volume and mute flag from PlayerPrefs at start and applies
 * them to every AudioSource under the object named "Music". Nothing is applied if that object is
 * missing.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
  public bool Mute;
  public float DefaultVelocity = 0.2f;
  GameObject MusicObj;
  public float MusicVolume = 0.5f;
  public float MasterVolume = 0.5f;

  void Start() {
    MusicObj = GameObject.Find("Music");
    SetupSoundVolume();
  }

  void SetupSoundVolume() {
    MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
    MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);

    Mute = PlayerPrefs.GetInt("Mute") == 1 ? true : false;
    AffectPlayingMusic();
  }

  void AffectPlayingMusic() {
    if(MusicObj) {
      AudioSource[] audios = MusicObj.GetComponentsInChildren<AudioSource>();
      foreach(AudioSource audioSource in audios) {
        // With the defaults this is 0.2 * 4 * 0.5 * 0.5 = 0.2.
        audioSource.volume = DefaultVelocity * 4 * MusicVolume * MasterVolume;
        audioSource.mute = Mute;
      }
    }
  }
}

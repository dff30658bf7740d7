/*
 * Fades the player in on load and records progress in PlayerPrefs, then advances to the next scene
 * when something enters the trigger.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NextLevel : MonoBehaviour
{
	private bool EnterOnce;	
	public GameObject Player;

	public virtual IEnumerator Start()
	{
		// The player is looked up only after a tenth of a second.
		yield return new WaitForSeconds(0.1f);
		Player = GameObject.Find("Player");
		if (Player)
			Player.BroadcastMessage("fadeIn",SendMessageOptions.RequireReceiver);
		// For scene 5 this stores 3.
		PlayerPrefs.SetInt("CurrentLevel", Application.loadedLevel - 2);
	}
	
	public virtual void OnTriggerEnter(  Collider other)
	{		
		// EnterOnce keeps repeated entries from starting a second load.
		if ((!EnterOnce))
		{			
			EnterOnce = true;
			StartCoroutine(LoadNewLevel());
		}
	}
	
	public virtual IEnumerator LoadNewLevel()
	{
		if (Player)
			Player.BroadcastMessage("fadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.0f);
		// For scene 5 this sets Level4_Opened, then scene 6 loads.
		var LevelKey = (("Level" + (Application.loadedLevel - 1)) + "_Opened");
		PlayerPrefs.SetInt(LevelKey, 1);
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}

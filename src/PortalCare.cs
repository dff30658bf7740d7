/*
 * Registers this portal with the scene's PortalColisionController as slot 1 or 2, depending on its
 * tag, and gives the controller its Shield collider. Once the controller reports both the portal
 * and its collision on for that slot, LateUpdate enables the child zones and links them and the
 * view to the opposite portal. It then sends Shake to nearby colliders. On destruction, nearby
 * objects get collision back with the copied walls and are pushed out along the portal's up. Start
 * must run first, since both later methods read PCScript.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PortalCare : MonoBehaviour
{
	/// <summary>
	/// Copy of the controller's ignored-wall table for this slot; OnDestroy treats its values as
	/// colliders to re-enable collision with.
	/// </summary>
	private Hashtable IgnoredWalls;
	private Collider Shield;
	private PortalColisionController PCScript;
	/// <summary>
	/// Set after the first activation, so the zone setup and shake happen only once per portal.
	/// </summary>
	private bool Activate;
	private GameObject pct;

    // Use this for initialization
	
	public virtual void Start()
	{
		pct = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)pct.GetComponent("PortalColisionController");
		// Any tag other than "Portal1" registers as portal 2.
		if (gameObject.tag == "Portal1")
		{
			PCScript.AddPortal(transform, 1);
		}
		else
		{
			PCScript.AddPortal(transform, 2);
		}
		Init();
		// AUDIO SETTINGS
		float MusicVol = PlayerPrefs.GetFloat("MusicVolume", 0.5F);
		float MasterVol = PlayerPrefs.GetFloat("MasterVolume", 0.5F);
		bool Mute = ((PlayerPrefs.GetInt("Mute") != 1) ? false : true);
		// Volume is twice the master setting, so the default 0.5 gives 1.0.
		audio.volume = 2 * MasterVol;
		audio.mute = Mute;
	}
	
	public virtual void Init () 
	{
		pct = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)pct.GetComponent("PortalColisionController");
		Shield = transform.Find("Shield").collider;
		// Entries are added into a fresh table, so walls the controller ignores later are not in
		// it.
		IgnoredWalls = new Hashtable();
		if (gameObject.CompareTag("Portal1"))
		{
			PCScript.Shield1 = Shield;
			
			foreach (DictionaryEntry kvp in PCScript.IgnoredWalls_P1) IgnoredWalls.Add(kvp.Key, kvp.Value);
		}
		else
		{
			PCScript.Shield2 = Shield;
			
			foreach (DictionaryEntry kvp in PCScript.IgnoredWalls_P2) IgnoredWalls.Add(kvp.Key, kvp.Value);
		}
	}
	
	public virtual void LateUpdate ()
	{
		GameObject TheGameObject;
		PortalGoingThrough PGTScript;
		PortalView PViewScript;
		// Waits until the controller has both the portal and its collision switched on for this
		// portal's slot.
		if (!Activate && ((gameObject.CompareTag("Portal1") && PCScript.portal1isON && PCScript.Collision1isON) || (gameObject.CompareTag("Portal2") && PCScript.portal2isON && PCScript.Collision2isON)))
		{
			TheGameObject = null;
			TheGameObject = transform.Find(" IgnoreZone").gameObject;
			if (TheGameObject) TheGameObject.collider.enabled = true;
			TheGameObject = transform.Find(" InsideZone").gameObject;
			if (TheGameObject)
			{
				TheGameObject.SendMessage("Init");
				TheGameObject.collider.enabled = true;
				PGTScript = (PortalGoingThrough)TheGameObject.GetComponent("PortalGoingThrough");
				// Each portal's inside zone is initialised with the opposite portal.
				if (gameObject.tag == "Portal1")
				{
					PGTScript.InitPortal(PCScript.portal2);
				}
				else
				{
					PGTScript.InitPortal(PCScript.portal1);
				}
			}
			TheGameObject = transform.Find("Image/Active").gameObject;
			if (TheGameObject)
			{
				PViewScript = (PortalView)TheGameObject.GetComponent("PortalView");
				if (gameObject.tag == "Portal1")
				{
					PViewScript.InitPortal(PCScript.portal2);
				}
				else
				{
					PViewScript.InitPortal(PCScript.portal1);
				}
			}
			TheGameObject = transform.Find(" OutsideZone").gameObject;
			if (TheGameObject) TheGameObject.collider.enabled = true;
			TheGameObject = transform.Find(" ScanerZone").gameObject;
			if (TheGameObject) TheGameObject.collider.enabled = true;
			TheGameObject = null;
			Activate = true;
			int i;
			Vector3 pos;
			Collider[] cs;
			pos = transform.position;
			// Moving up and back down by 0.01 leaves the net position unchanged.
			pos.y = transform.position.y + 0.01F;
			transform.position = pos;
			pos = transform.position;
			pos.y = transform.position.y - 0.01F;
			transform.position = pos;
			// SHAKE THE THINGS
			cs = Physics.OverlapSphere(transform.position, 1);
			for (i = 0; i < cs.Length; i++)
			{
				if (!cs[i]) continue;
				// Only colliders on layers 10 and 11 get Shake with the portal's up vector; a
				// missing receiver is not an error.
				if (cs[i].gameObject.layer == 11 || cs[i].gameObject.layer == 10) cs[i].SendMessageUpwards("Shake", transform.up, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public virtual void OnDestroy ()
	{
		Collider[] OrigCols = Physics.OverlapSphere(transform.position, 2);
		ModifiedObjectScript MObjectScript = null;
		ModifiedFpsScript  MFpsScript = null;
		GameObject GOParent = null;
		foreach (Collider a in OrigCols)
		{
			if (!a) continue;
			// Walls the controller ignores for this slot are not processed.
			if ((gameObject.CompareTag("Portal1") && PCScript.IgnoredWalls_P1.ContainsKey(a.GetInstanceID())) || (gameObject.CompareTag("Portal2") && PCScript.IgnoredWalls_P2.ContainsKey(a.GetInstanceID()))) continue;
			// Colliders on layers 4, 12, 15 and 16 are skipped as well.
			if (a.gameObject.layer == 4 || a.gameObject.layer == 12 || a.gameObject.layer == 15 || a.gameObject.layer == 16) continue;
			PCScript.RemoveObject(a.gameObject.GetInstanceID(), gameObject.tag);
			Collider coll = null;
			foreach (DictionaryEntry kvp in IgnoredWalls) // RE-ESTABLISH COLLISION AFTER SHIELD GONE
			{
				coll = kvp.Value as Collider;
				// Null entries and the collider itself are skipped.
				if (coll && a && coll != a) Physics.IgnoreCollision(coll, a, false);				
			}
			GOParent = Parent.GetParent(a.gameObject, a.gameObject.tag);

			MObjectScript = (ModifiedObjectScript)GOParent.gameObject.GetComponent("ModifiedObjectScript");
			// A non-clone object is pushed out and loses its script; otherwise the collider's own
			// FPS script, if any, is pushed out and removed.
			if (MObjectScript && !MObjectScript.Clone) // OBJECT WHICH IS NOT A CLONE
			{
				MObjectScript.PushOut(transform.up);
				Destroy(MObjectScript);
			}
			else
			{
				MFpsScript = (ModifiedFpsScript)a.gameObject.GetComponent("ModifiedFpsScript");
				if (MFpsScript)
				{
					MFpsScript.PushOut(transform.up);
					Destroy(MFpsScript);
				}
			}
		}
		
		// Layer 10 colliders within radius 1 are sent the portal's up vector.
		foreach (Collider c in Physics.OverlapSphere(transform.position, 1, 1 << 10)) c.gameObject.SendMessage("SetStopMovingWhileShootingWithPortalInWhichYouArePlaced", transform.up);
		// Runs after the loop, so the controller drops this tag's tracked objects only once every
		// nearby object has been handled.
		PCScript.ClearObjects(gameObject.tag);
	}
}

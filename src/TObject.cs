/*
 * Each object is a node in a graph of switches with two flags, Enable and Active. In Start it
 * registers as a listener on every object in its four source arrays, each of which is read through
 * its TObject and so needs one. When StateUpdate recomputes the flags and either changes, the
 * object messages its own components, recolors its path and calls StateUpdate on its listeners, so
 * changes spread through the graph.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TObject : MonoBehaviour
{
	public bool Active;
	public bool ActiveOnce;
	public bool ActiveSwitcher;
	private bool TriggedMechActSwitch;
	public bool MechanicsIsActive;
	public bool UseMechanicActivation;
	public bool Enable = true;
	public bool EnableOnce = true;
	public String Name = "Object";
	public TObjectKind Type;
	public GameObject[] VisibleActivationPath;
	public GameObject[] ActivationObjects;
	public GameObject[] EnabelingObjects;
	public GameObject[] DeenabelingObjects;
	public GameObject[] DeactivationObjects;
	public List<GameObject> Listeners;
	/// <summary>
	/// Last reported flags, used to detect changes.
	/// </summary>
	private bool oldActive;
	private bool oldEnable;	
	private Color GrayColor = new Color ( 0.15f,0.15f,0.15f);
	private Color GreenColor = new Color ( 0f,0.85f,0f );
	private Color RedColor = Color.red ;
	
	public virtual void Awake()
	{
		oldActive = Active;	
		oldEnable = Enable;
		MechanicsIsActive = false;
		// The mechanical toggle starts from the initial Active.
		TriggedMechActSwitch = Active;
		// Built in Awake, so the list exists before other objects' Start calls add to it.
		Listeners = new List<GameObject>();
	}
	
	public virtual void Start()
	{
		for (var i = 0; i < EnabelingObjects.Length; i++)
            EnabelingObjects[i].SendMessage("AddMeTooListeners", gameObject, SendMessageOptions.DontRequireReceiver);
		for (var i = 0; i < ActivationObjects.Length; i++)
            ActivationObjects[i].SendMessage("AddMeTooListeners", gameObject, SendMessageOptions.DontRequireReceiver);
		for (var i = 0; i < DeenabelingObjects.Length; i++)
            DeenabelingObjects[i].SendMessage("AddMeTooListeners", gameObject, SendMessageOptions.DontRequireReceiver);
		for (var i = 0; i < DeactivationObjects.Length; i++)
            DeactivationObjects[i].SendMessage("AddMeTooListeners", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual bool GetEnabelingState()
	{				
		// With EnableOnce, an enabled object stays enabled.
		if (EnableOnce && Enable)
		return true;
		
		var Deact = false;	
		// Deenabling sources disable this only when every one is Active; with two sources and one
		// inactive, Deact stays false. Enable is then overwritten.
		if ((DeenabelingObjects.Length == 0))
        {
			Deact = false;
		}
		else
		{
			Deact = true;
			for (var i = 0; i < DeenabelingObjects.Length; i++)
            if ((!((DeenabelingObjects[i].GetComponent(typeof(TObject)) as TObject).Active))) Deact = false;			
			Enable = !Deact;
		}
		
		// With no enabling sources the result rests on Enable; otherwise each enabling source must
		// be Active and Enable is not consulted.
		if ((EnabelingObjects.Length == 0))
		{
			return (Enable && !Deact);	
		}			
		for (var i = 0; i < EnabelingObjects.Length; i++)
            if ((!((EnabelingObjects[i].GetComponent(typeof(TObject)) as TObject).Active)))
			return false;		
		return (true!=Deact);
	}
	
	public virtual bool GetActivatingState()
	{	
		// Same rules as enabling, using the activation and deactivation sources.
		if (ActiveOnce && Active)
		return true;		
		var Deact = false;
		if ((DeactivationObjects.Length == 0))
		{
			Deact = false;
		}
		else
		{
			Deact = true;
			for (var i = 0; i < DeactivationObjects.Length; i++)
            if ((!((DeactivationObjects[i].GetComponent(typeof(TObject)) as TObject).Active))) Deact = false;			
			Active = !Deact;
		}
		
		if ((ActivationObjects.Length == 0))
		{
			return (Active && !Deact);	
		}
		for (var i = 0; i < ActivationObjects.Length; i++)
            if ((!((ActivationObjects[i].GetComponent(typeof(TObject)) as TObject).Active)))
			return false;		
		return (true!=Deact);		

	}
	public virtual bool GetMechanicsActivatingState()
	{	
		if (ActiveOnce && Active)	
		return true;
		
		// With ActiveSwitcher each call made while MechanicsIsActive flips the toggle, so results
		// alternate; otherwise the result mirrors MechanicsIsActive.
		if (ActiveSwitcher)
		{
			if (MechanicsIsActive) TriggedMechActSwitch = !TriggedMechActSwitch;
			return TriggedMechActSwitch;
		}
			else
		return MechanicsIsActive;		

	}	
	
	public virtual void InformListeners()
	{			
		foreach (GameObject go in Listeners)
		{
            go.SendMessage("StateUpdate", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void StateUpdate()
	{
		Enable = GetEnabelingState();
		// In both modes Active needs Enable.
		if (UseMechanicActivation)
		Active = (GetMechanicsActivatingState() && Enable);
		else
		Active = (GetActivatingState() && Enable);		
	
	    // Nothing is sent unless a flag changed, which is what ends propagation.
	    if ((Active!=oldActive) || (Enable!=oldEnable))
		{	    
			SendMessage("UpdateObject",null,SendMessageOptions.DontRequireReceiver);
			if (Active!=oldActive)
			if (Active)
				SendMessage("OnActive",null,SendMessageOptions.DontRequireReceiver);
			else
                SendMessage("OnDeactive",null,SendMessageOptions.DontRequireReceiver);
			if (Enable!=oldEnable)
			if (Enable)
			SendMessage("OnEnable",null,SendMessageOptions.DontRequireReceiver);
			else
			SendMessage("OnDisable",null,SendMessageOptions.DontRequireReceiver);
			// Stored before listeners are told, so re-entrant updates compare against the new
			// values.
			oldActive = Active;			
			oldEnable = Enable;
			SwitchColor();
			InformListeners();
		}
	}
	
	public virtual void SwitchPathColor( Color color,  bool state)
	{
		foreach (GameObject PathParrt in VisibleActivationPath)
		{
			PathParrt.renderer.material.color = color;
			// Only the path header material gets the ok or no texture.
			if (PathParrt.renderer.material.name == "mtrPathHeader (Instance)")
				if (state)
				PathParrt.renderer.material.mainTexture = (Texture) Resources.Load("Signs/portal-path-ok") ;					
				else
				PathParrt.renderer.material.mainTexture = (Texture) Resources.Load("Signs/portal-path-no");					
		}		
	}
	
	public virtual void SwitchColor()
	{
		// Active paints the path green; inactive paints it red, enabled or not.
		if (Active)
			SwitchPathColor(GreenColor,true);		
		else if (Enable)
			SwitchPathColor(RedColor,false);		
				else
			SwitchPathColor(RedColor,false);
			
	}	
	
	public virtual void AddMeTooListeners( GameObject obj)
	{
		Listeners.Add(obj);
	}
}

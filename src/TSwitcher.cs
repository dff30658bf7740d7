/*
 * Timed switch. Press arms a request if the TObject allows mechanical activation. Update then
 * plays the enabling animation, keeps MechanicsIsActive on for WaitTime seconds, and then clears
 * it and plays the disabling animation.
 */
using System;

[Serializable]
public class TSwitcher : UnityEngine.MonoBehaviour
{
	public int WaitTime = 1;
	private bool Pressing;
	private float ActionTime;
	private bool Disable;
	private TObject ObjectScript;

	public virtual void Start()
	{
		ObjectScript = (TObject)GetComponent( typeof( TObject ) );
	}

	public virtual void Press()
	{
		Pressing = ( ObjectScript.Enable && ObjectScript.UseMechanicActivation );
	}

	public virtual void Update()
	{
		if ( Pressing && ActionTime == 0 && !animation.IsPlaying( "Switch_Disabeling" ) )
		{
			animation.Play( "Switch_Enabeling" );
			ActionTime = WaitTime;
			ObjectScript.MechanicsIsActive = true;
			ObjectScript.StateUpdate();
		}
		// Cleared every frame, so presses during the countdown or the disabling animation are
		// dropped.
		Pressing = false;
		if ( ActionTime > 0 )
		{
			// The clamp lands exactly on 0, so the release below fires once.
			ActionTime = UnityEngine.Mathf.Clamp( ActionTime - UnityEngine.Time.deltaTime, 0, WaitTime );
			if ( ActionTime == 0 )
			{
				Disable = true;
				ObjectScript.MechanicsIsActive = false;
				ObjectScript.StateUpdate();
			}
		}
		if ( Disable )
		{
			animation.Play( "Switch_Disabeling" );
			Disable = false;
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Moves a platform on each physics step, reading the Active flag of the TObject on the same
 * object. With UseFixedPointsForDifferentStates it heads toward OnActivePoint or OnDeactivePoint.
 * Otherwise, while active, it ping-pongs between targetB and targetA. PlatformStopTrigger sets
 * stopIt, which pauses movement.
 */
using UnityEngine;

[System.Serializable]
public class PlatformMover : MonoBehaviour
{
	public Transform targetA;
	public Transform targetB;
	public float speed = 0.5f;
	public float stopDelay = 2f;
	public bool stopIt;
	public bool UseFixedPointsForDifferentStates;
	
	public Transform OnActivePoint;
	public Transform OnDeactivePoint;
	
	private float innerTime;
	private float stopTime;
	
	private bool stopped;
	
	private TObject ObjectScript;
	
	private float tm;
	
	public virtual void FixedUpdate ()
	{
		float t;
		
		if (UseFixedPointsForDifferentStates)
		{	
			if (ObjectScript.Active)
			{
				if (OnActivePoint && transform.position != OnActivePoint.position)
				{
					// Within 0.01 the platform snaps onto the point, even when stopped. Otherwise
					// it steps speed units per second toward it.
					if ((OnActivePoint.position -transform.position).magnitude < 0.01f)
						transform.position = OnActivePoint.position;
					else
					if (!stopIt)
						transform.position = transform.position +(OnActivePoint.position -transform.position).normalized *speed *Time.deltaTime;
				}
			}
			else
			{
				if (OnDeactivePoint && transform.position != OnDeactivePoint.position)
				{
					if ((OnDeactivePoint.position -transform.position).magnitude < 0.01f)
						transform.position = OnDeactivePoint.position;
					else
					if (!stopIt)
						transform.position = transform.position +(OnDeactivePoint.position -transform.position).normalized *speed *Time.deltaTime;
				}
			}
		}
		else
		{	
			if (ObjectScript.Active && !stopIt)
			{
				innerTime = innerTime +Time.deltaTime;
			
				// t runs 0 to 1 and back over 2*tm seconds, and t = 0 puts the platform at
				// targetB. Example: targets 5 apart at speed 0.5 give tm = 10, so B to A takes 10
				// s.
				t = Mathf.Clamp01 (Mathf.PingPong (innerTime, tm) / tm);
			
				transform.position = targetA.position *t +targetB.position *(1-t);
			}
		}
	}
	
	public virtual void Start ()
	{
		ObjectScript = GetComponent(typeof(TObject)) as TObject;
		
		tm = (targetA.position - targetB.position).magnitude /speed;
	}
}

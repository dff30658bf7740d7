/// <summary>
/// Runs on a trigger child of the player: it nudges the parent 0.1 units away from certain
/// colliders and reports each nudge to the parent FpsWalker's hit controller.
/// BodyCollideWithPortals and BodyDontCollideWithPortals set the Collider1 and Collider2 flags,
/// which enable an upward nudge for layers 15 and 16. Layer 22 nudges along the collider's negative
/// right axis whatever the flags are. Enter and Stay do the same work, so the nudge repeats on
/// every step while the overlap lasts.
/// </summary>
[System.Serializable]
public class FpsBodyKeeper : UnityEngine.MonoBehaviour {


	private		bool		Collider1;
	private		bool		Collider2;
	private		FpsWalker FPS_script;
	
	public FpsBodyKeeper ()
	{
	}

	public virtual void BodyCollideWithPortals (int num)
	{
		// Any num other than 1 sets Collider2.
		if (num==1) this.Collider1 = true; else this.Collider2 = true;
	}

	public virtual void BodyDontCollideWithPortals (int num)
	{
		if (num==1)  this.Collider1 = false;  else this.Collider2 = false;
	}

	public virtual void OnTriggerEnter (UnityEngine.Collider other)
	{
		UnityEngine.Vector3 near_wall_v = UnityEngine.Vector3.zero;
		if ((this.Collider1&&(other.gameObject.layer==15))
			||(this.Collider2&&(other.gameObject.layer==16)))			
			near_wall_v = UnityEngine.Vector3.up;
		if (other.gameObject.layer==22)
			near_wall_v=-other.transform.right;			
			
		// A contact that matches no rule still reports a zero vector and does not move the parent.
		FPS_script.hitController.addVector(near_wall_v, other.gameObject.layer, UnityEngine.Time.deltaTime);
		transform.parent.position = (transform.parent.position+(near_wall_v)*0.1f);
	}

	public virtual void OnTriggerStay (UnityEngine.Collider other)
	{
		UnityEngine.Vector3 near_wall_v = UnityEngine.Vector3.zero;
		if ((this.Collider1&&(other.gameObject.layer==15))
			||(this.Collider2&&(other.gameObject.layer==16)))											
			near_wall_v = UnityEngine.Vector3.up;
		if (other.gameObject.layer==22)
			near_wall_v=-other.transform.right;			

		FPS_script.hitController.addVector(near_wall_v, other.gameObject.layer, UnityEngine.Time.deltaTime);
		transform.parent.position = (transform.parent.position+(near_wall_v)*0.1f);
	}

	public virtual void Start ()
	{
		this.FPS_script = ((FpsWalker)transform.parent.GetComponent(typeof( FpsWalker )));
	}
	
}

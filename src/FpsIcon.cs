/// <summary>
/// Draws the PlayerIcon.tif gizmo 0.2 units above the object in the Scene view.
/// </summary>
[System.Serializable]
public class FpsIcon : UnityEngine.MonoBehaviour {

	public FpsIcon ()
	{
	}

	public virtual void OnDrawGizmos ()
	{
		UnityEngine.Gizmos.DrawIcon(transform.position+(new UnityEngine.Vector3(0, 0.2f, 0)), "PlayerIcon.tif");
	}
	
}

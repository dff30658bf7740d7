[System.Serializable]
public class FpsIcon : UnityEngine.MonoBehaviour {

	public FpsIcon ()
	{
	}

	public virtual void OnDrawGizmos ()
	{
		UnityEngine.Gizmos.DrawIcon(((UnityEngine.Component)((UnityEngine.Component)this).transform).transform.position+(new UnityEngine.Vector3(((float)0), ((float)0.2f), ((float)0))), "PlayerIcon.tif");
	}
	
}

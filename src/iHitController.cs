/// <summary>
/// Keeps a list of distinct contact directions, each with its accumulated time. addVector merges a
/// direction into an entry whose unit normal lies within 0.1 of it, adding the frame time and
/// resetting status to 0; otherwise it appends a new entry. check ages the entries: a status of 0
/// becomes -1, and any entry whose status is already nonzero is removed. An entry therefore
/// survives only if it is refreshed between two checks.
/// </summary>
[System.Serializable]
public class iHitter {		
	
	public		UnityEngine.Vector3		normal;	
	public		int		status;
	public		float	time;
	public		int		layer;

	public iHitter (UnityEngine.Vector3 norm, int layer)
	{		
		this.normal = norm.normalized;    
		this.status = 0;		
		this.time = 0;
		this.layer = layer;		
	}
}

[System.Serializable]
public class iHitController {

	private		UnityScript.Lang.Array		xHitters;
	
	public iHitController ()
	{
		this.xHitters = new UnityScript.Lang.Array();		
	}

	private void addHitter (UnityEngine.Vector3 vec, int layer)
	{
		this.xHitters.push(new iHitter(vec, layer));		
	}

	private int getVectorID (UnityEngine.Vector3 vec)
	{				
		int i;
		i = default( int );
		bool found = false;   
		iHitter temp = null;
	
		for (i=0; i<this.xHitters.length; i+=1) 
		{
			temp = (iHitter)xHitters[i];
			// Both vectors are compared as unit vectors, so magnitude is ignored, and the first
			// match wins.
			if ((temp.normal - vec.normalized).magnitude<=0.1f) 
			{
				found = true;
				break;
			}			
		}
		
		return found?i:-1;
	}

	public virtual void addVector (UnityEngine.Vector3 vec, int layer, float frameTime)
	{		
		int x = this.getVectorID(vec);
		iHitter temp = null;

		if (x>=0) {
			temp = (iHitter)xHitters[x];
			temp.time +=frameTime;               
			temp.status = 0;	
		} 
		else 
			this.addHitter(vec, layer); 
	}
	
	public virtual void check ()
	{
		// The list is walked backwards so that RemoveAt does not shift entries that have not been
		// visited yet.
		int i = this.xHitters.length -1;					
		iHitter temp=null;
		while (i>=0) 
		{			
			temp = (iHitter)xHitters[i];
			if (temp.status==0)
				temp.status-=1;
			else
				xHitters.RemoveAt(i);
			i -= 1;
		}
	}
	
	public virtual UnityScript.Lang.Array getVectors ()
	{
		return this.xHitters;
	}

	public virtual void Clear ()
	{
		this.xHitters.Clear();
	}
}

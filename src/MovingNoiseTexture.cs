/*
 * Scrolls _NoiseTex horizontally by elapsed game time each frame, and also _MainTex unless
 * DontMoveMainTexture is set.
 */
using System;
using UnityEngine;

[Serializable]
public class MovingNoiseTexture : MonoBehaviour
{
	public bool DontMoveMainTexture;
	
	public virtual void Update()
	{
		var offset = new Vector2(Time.time,0);
		renderer.material.SetTextureOffset("_NoiseTex", offset);
		if ((!DontMoveMainTexture))
			renderer.material.SetTextureOffset("_MainTex", offset);
	}
}

/*
 * Every render, in edit mode too, publishes the clip texture and this renderer's world-to-local
 * matrix as global shader values for portal 1.
 */
using System;

[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class ClipObject_Portal1 : UnityEngine.MonoBehaviour
{
	public UnityEngine.Texture clipTexture;

	public virtual void OnRenderObject (  )
	{
		UnityEngine.Shader.SetGlobalTexture("_ClipTexture", this.clipTexture);
		// A TRS of zero offset, no rotation and unit scale is the identity, so the stored matrix
		// equals worldToLocalMatrix.
		UnityEngine.Matrix4x4 clipMatrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity, new UnityEngine.Vector3(1f, 1f, 1f));
		UnityEngine.Shader.SetGlobalMatrix("_ClipTextureMatrix_Portal_1", this.renderer.worldToLocalMatrix * clipMatrix);
	}
}

/*
 * Renders the surroundings into a cubemap once, and again only when the quality level changes. It
 * uses a hidden, disabled camera at this object's position and binds the texture as _Cube on the
 * shared material. LateUpdate compares the stored quality level, resizes through
 * SwitchDetalisation, destroys the old texture and renders all six faces. UpdateCubemap creates
 * the camera and texture lazily, and OnDisable destroys both.
 */
using System;
using UnityEngine;

[ExecuteInEditMode, Serializable]
public class RenderCubeMapOnce : MonoBehaviour
{
    /// <summary>
    /// SwitchDetalisation sets this from 16 at quality level 0 up to 512 at level 5, double the
    /// RenderCubeMap sizes; any other level keeps the current value.
    /// </summary>
    private int cubemapSize;
    private bool oneFacePerFrame;
    private Camera cam;
    private RenderTexture rtex;
    /// <summary>
    /// oldLevel starts below every quality level, so the first LateUpdate always renders.
    /// </summary>
    private QualityLevel oldLevel;
    public RenderCubeMapOnce()
    {
        this.cubemapSize = 128;
        this.oldLevel = (QualityLevel) (-1);
    }
    public void Start()
    {
    }
    public void SwitchDetalisation()
    {
        int level = QualitySettings.GetQualityLevel();
        if (level == 0)
        {
            this.cubemapSize = 16;
        }
        else if (level == 1)
        {
            this.cubemapSize = 32;
        }
        else if (level == 2)
        {
            this.cubemapSize = 64;
        }
        else if (level == 3)
        {
            this.cubemapSize = 128;
        }
        else if (level == 4)
        {
            this.cubemapSize = 256;
        }
        else if (level == 5)
        {
            this.cubemapSize = 512;
        }
        this.oldLevel = (QualityLevel) QualitySettings.GetQualityLevel();
    }
    public void LateUpdate()
    {
        if (this.oldLevel != ((QualityLevel) QualitySettings.GetQualityLevel()))
        {
            this.SwitchDetalisation();
            // Destroying the texture makes UpdateCubemap recreate it at the new cubemapSize before
            // rendering.
            UnityEngine.Object.DestroyImmediate(this.rtex);
            this.UpdateCubemap(0x3f);
        }
    }
    public void UpdateCubemap(int faceMask)
    {
        if (!this.cam)
        {
            GameObject go = new GameObject("CubemapCameraOnce", new Type[] { typeof(Camera) });
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = this.transform.position;
            go.transform.rotation = Quaternion.identity;
            this.cam = go.camera;
            // No culling mask is assigned, so this camera keeps its default mask.
            this.cam.farClipPlane = 80f;
            this.cam.enabled = false;
        }
        if (!this.rtex)
        {
            this.rtex = new RenderTexture(this.cubemapSize, this.cubemapSize, 16);
            this.rtex.isPowerOfTwo = true;
            this.rtex.isCubemap = true;
            this.rtex.hideFlags = HideFlags.HideAndDontSave;
            this.renderer.sharedMaterial.SetTexture("_Cube", this.rtex);
        }
        this.cam.transform.position = this.transform.position;
        this.cam.RenderToCubemap(this.rtex, faceMask);
    }
    public void OnDisable()
    {
        if (this.cam)
        {
            UnityEngine.Object.DestroyImmediate(this.cam.gameObject);
        }
        UnityEngine.Object.DestroyImmediate(this.rtex);
    }
}

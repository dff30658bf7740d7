/*
 * Renders the surroundings into a cubemap render texture from a hidden, disabled camera at this
 * object's position, and binds it as _Cube on the shared material. Start reads the GunReflection
 * preference and, if it is on, sizes the cubemap from the quality level and renders all faces.
 * LateUpdate then re-renders every frame and rebuilds the texture when the quality level changes.
 * UpdateCubemap creates the camera and texture lazily, and OnDisable destroys both.
 */
using System;
using UnityEngine;

[Serializable, ExecuteInEditMode]
public class RenderCubeMap : MonoBehaviour
{
    /// <summary>
    /// Edge length in pixels. SwitchDetalisation doubles it from 8 at quality level 0 up to 256 at
    /// level 5; any other level keeps the current value.
    /// </summary>
    private int cubemapSize;
    private bool oneFacePerFrame;
    private Camera cam;
    private RenderTexture rtex;
    private QualityLevel oldLevel;
    public LayerMask Layers;
    private bool GunReflection;
    public RenderCubeMap()
    {
        this.cubemapSize = 128;
        this.Layers = -1;
        this.GunReflection = true;
    }
    public void Start()
    {
        this.GunReflection = PlayerPrefs.GetInt("GunReflection", 1) == 1;
        if (this.GunReflection)
        {
            this.SwitchDetalisation();
            // 0x3f sets all six face bits, so every face is rendered.
            this.UpdateCubemap(0x3f);
        }
    }
    public void SwitchDetalisation()
    {
        int level = QualitySettings.GetQualityLevel();
        if (level == 0)
        {
            this.cubemapSize = 8;
        }
        else if (level == 1)
        {
            this.cubemapSize = 16;
        }
        else if (level == 2)
        {
            this.cubemapSize = 32;
        }
        else if (level == 3)
        {
            this.cubemapSize = 64;
        }
        else if (level == 4)
        {
            this.cubemapSize = 128;
        }
        else if (level == 5)
        {
            this.cubemapSize = 256;
        }
        this.oldLevel = (QualityLevel) QualitySettings.GetQualityLevel();
    }
    public void LateUpdate()
    {
        if (this.GunReflection)
        {
            if (this.oldLevel != ((QualityLevel) QualitySettings.GetQualityLevel()))
            {
                this.SwitchDetalisation();
                // The texture keeps its old size, so it is destroyed here and the next
                // UpdateCubemap creates a new one at the new cubemapSize.
                UnityEngine.Object.DestroyImmediate(this.rtex);
            }
            if (this.oneFacePerFrame)
            {
                // Cycles faces 0 to 5 by frame count; for example, frame 14 gives face 2 and mask
                // 1 << 2 = 4.
                int faceToRender = Time.frameCount % 6;
                int faceMask = 1 << faceToRender;
                this.UpdateCubemap(faceMask);
            }
            else
            {
                this.UpdateCubemap(0x3f);
            }
        }
    }
    public void UpdateCubemap(int faceMask)
    {
        if (!this.cam)
        {
            GameObject go = new GameObject("CubemapCamera", new Type[] { typeof(Camera) });
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = this.transform.position;
            go.transform.rotation = Quaternion.identity;
            this.cam = go.camera;
            this.cam.cullingMask = this.Layers;
            this.cam.farClipPlane = 80f;
            this.cam.enabled = false;
        }
        if (!this.rtex)
        {
            this.rtex = new RenderTexture(this.cubemapSize, this.cubemapSize, 16);
            this.rtex.isPowerOfTwo = true;
            this.rtex.isCubemap = true;
            this.rtex.hideFlags = HideFlags.HideAndDontSave;
            // Set on the shared material, so every renderer using that material sees the same
            // cubemap.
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

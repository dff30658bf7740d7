/*
 * Renders this object's camera into a render texture and draws it on screen in drawRect during
 * OnGUI. Before that, OnRenderImage has masked its alpha with maskTexture through a material built
 * from an inline shader. Start calls init, which either creates a texture for the camera or adopts
 * the camera's existing target, then builds the mask material and binds the mask. OnEnable and
 * OnDisable switch the camera on and off with the component, and OnDestroy frees what init
 * created.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera)), Serializable]
public class minimap : MonoBehaviour
{
    public Rect drawRect;
    public Texture maskTexture;
    public Vector2 renderTextureSize;
    public RenderTextureFormat renderTextureFormat;
    private RenderTexture renderTarget;
    private string setAlphaShader;
    private Material maskMat;

    public minimap()
    {
        this.drawRect = new Rect(0f, 0f, 256f, 256f);
        this.renderTextureSize = new Vector2(256f, 256f);
        this.renderTextureFormat = RenderTextureFormat.ARGB32;
        // Shader source: the first pass copies the texture, and the second writes only alpha, set
        // to white times the mask's alpha, so the result takes the mask's alpha.
        this.setAlphaShader = "Shader \"Hidden/Masked Texture\" {" + " Properties {" + "  _Mask (\"Mask (RGBA)\", 2D) = \"white\" {}" + " }" + " SubShader {" + "  ZTest Always Cull Off ZWrite Off" + "  Pass {" + "   SetTexture [_MainTex] {" + "    combine texture" + "   }" + "  }" + "     Pass {" + "   ColorMask A" + "   Color(1,1,1,1)" + "   SetTexture [_Mask] {" + "    combine previous *texture alpha" + "   }" + "  }" + " }" + "}";
    }

    private Material GetMaskMaterial()
    {
        if (!this.maskMat)
        {
            // Material(string) builds the material from the shader source. HideAndDontSave keeps
            // it out of the hierarchy and out of saves, so OnDestroy has to destroy it.
            this.maskMat = new Material(this.setAlphaShader);
            this.maskMat.hideFlags = HideFlags.HideAndDontSave;
        }
        return this.maskMat;
    }

    private void init()
    {
        minimap minimap = this;
        if (this.camera)
        {
            // When no target is assigned, the camera renders into its own texture of
            // renderTextureSize and renderTextureFormat with a 16-bit depth buffer, forced to a
            // square aspect.
            if (!this.camera.targetTexture)
            {
                if (!this.renderTarget)
                {
                    minimap.renderTarget = new RenderTexture((int) this.renderTextureSize.x, (int) this.renderTextureSize.y, 16, this.renderTextureFormat);
                    // DontSave marks the texture as created here, which OnDestroy checks before
                    // destroying it.
                    this.renderTarget.hideFlags = HideFlags.DontSave;
                }
                this.camera.targetTexture = this.renderTarget;
                this.camera.aspect = 1f;
            }
            else
            {
                // An existing target is adopted, and its size and format are copied back into the
                // fields.
                minimap.renderTarget = this.camera.targetTexture;
                this.renderTextureSize.x = this.camera.targetTexture.width;
                this.renderTextureSize.y = this.camera.targetTexture.height;
                this.renderTextureFormat = this.camera.targetTexture.format;
            }
        }
        minimap.GetMaskMaterial();
        if (this.maskMat)
        {
            this.maskMat.SetTexture("_Mask", this.maskTexture);
        }
    }

    public void Start()
    {
        minimap minimap = this;
        minimap.init();
    }

    public void OnGUI()
    {
        if (this.renderTarget)
        {
            // Nothing is drawn until init has set renderTarget.
            GUI.DrawTexture(this.drawRect, this.renderTarget);
        }
    }

    public void OnEnable()
    {
        this.camera.enabled = true;
    }

    public void OnDisable()
    {
        this.camera.enabled = false;
    }

    /// <summary>
    /// Releases the texture init made (an adopted target stays with its camera) and the mask material.
    /// </summary>
    public void OnDestroy()
    {
        if (this.renderTarget && this.renderTarget.hideFlags == HideFlags.DontSave)
        {
            UnityEngine.Object.DestroyImmediate(this.renderTarget);
        }
        UnityEngine.Object.DestroyImmediate(this.maskMat);
    }

    public void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        if (this.maskMat)
        {
            // Exposes source as the global _MainTex, then Blit runs the material's passes from
            // source into dest.
            source.SetGlobalShaderProperty("_MainTex");
            Graphics.Blit(source, dest, this.maskMat);
        }
    }

    /// <summary>
    /// Returns the cached material without creating it, so the result is null until init has run.
    /// </summary>
    public Material getMaskMaterial()
    {
        return this.maskMat;
    }
}

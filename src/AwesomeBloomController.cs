/*
 * Camera bloom effect: OnRenderImage shrinks the frame into a smaller temporary texture with the
 * downsample shader, blurs it bloomSoftness times with the blur shader, then blends the result
 * over the original frame with the combine shader. The three materials are built lazily from the
 * public shaders and kept in static fields, so all instances share them. Start turns the component
 * off when image effects or the downsample shader are unavailable.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Awesome Bloom")]
public class AwesomeBloomController : MonoBehaviour
{
    public Shader downSampleShader;
    public Shader blurShader;
    public Shader combineShader;

    private static Material m_BlurMaterial;
    private static Material m_CombineMaterial;

    [Range(0.1f, 0.9f)]
    public float RTScale = 0.25f;
    [Range(0.01f, 85f)]
    public float spread = 0.5f;
    [Range(1f, 3f)]
    public int bloomSoftness = 1;
    public float strength = 3f;

    private static Material m_Material = null;

    protected Material material
    {
        get
        {
            // HideFlags.DontSave keeps the material out of saved scenes and out of automatic
            // unloading, which is why OnDisable destroys it explicitly.
            if (m_Material == null)
            {
                m_Material = new Material(downSampleShader);
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    protected Material blurMaterial
    {
        get
        {
            if (m_BlurMaterial == null)
            {
                m_BlurMaterial = new Material(blurShader);
                m_BlurMaterial.hideFlags = HideFlags.DontSave;
            }
            return m_BlurMaterial;
        }
    }

    protected Material combineMaterial
    {
        get
        {
            if (m_CombineMaterial == null)
            {
                m_CombineMaterial = new Material(combineShader);
                m_CombineMaterial.hideFlags = HideFlags.DontSave;
            }
            return m_CombineMaterial;
        }
    }

    /// <summary>
    /// Destroys the shared static materials, which affects every instance; the property getters
    /// rebuild them from the shaders the next time they are read.
    /// </summary>
    protected void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
        if (m_BlurMaterial)
        {
            DestroyImmediate(m_BlurMaterial);
        }
        if (m_CombineMaterial)
        {
            DestroyImmediate(m_CombineMaterial);
        }
    }

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
        // downSampleShader is tested first so the material getter never builds a Material from a
        // missing shader.
        if (!downSampleShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        float offset = 0f;
        blurMaterial.SetFloat("_Spread", spread);
        Graphics.BlitMultiTap(source, dest, blurMaterial,
            new Vector2(-offset, -offset),
            new Vector2(-offset, offset),
            new Vector2(offset, offset),
            new Vector2(offset, -offset));
    }

    private void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        float offset = 0.5f;
        Graphics.BlitMultiTap(source, dest, material,
            new Vector2(-offset, -offset),
            new Vector2(-offset, offset),
            new Vector2(offset, offset),
            new Vector2(offset, -offset));
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Buffer size is the source size times RTScale, truncated: a 1920x1080 source at 0.25
        // gives 480x270.
        int width = (int)(source.width * RTScale);
        int height = (int)(source.height * RTScale);
        RenderTexture buffer = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
        DownSample4x(source, buffer);

        // Each pass blurs into a fresh temporary and releases the previous one, so only one buffer
        // is held at a time; with bloomSoftness 0 the downsampled buffer goes straight to the
        // combine step.
        for (int i = 0; i < bloomSoftness; i++)
        {
            RenderTexture blurred = RenderTexture.GetTemporary(width, height, 0);
            FourTapCone(buffer, blurred, i);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = blurred;
        }

        combineMaterial.SetFloat("_Strength", strength);
        // The blurred low-resolution buffer and the full-size source frame are both handed to the
        // combine shader.
        combineMaterial.SetTexture("_MainTex", buffer);
        combineMaterial.SetTexture("_BackTex", source);
        Graphics.Blit(buffer, destination, combineMaterial);
        RenderTexture.ReleaseTemporary(buffer);
    }
}

/*
 * Full-screen image effect: each rendered frame is blitted through a material built from
 * grainShader, after the frame, a grain texture and a displacement texture plus strength, tiling
 * and displacement values are set on it. The material is created lazily and kept in a static
 * field, so all instances share it and OnDisable on any one destroys it. Start disables the
 * component when image effects or the shader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Post Grain")]
public class PostGrainController : MonoBehaviour
{
    public float displMarks;
    public Shader grainShader;
    public Texture2D grainTexture;
    public Texture2D dispTexture;
    public float strength = 0.5f;
    public float tile = 5f;
    public float displStrength = 0.05f;

    private static Material m_Material = null;

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(grainShader);
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    protected void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
        if (!grainShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Every property is set again each frame, so inspector edits take effect on the next
        // render.
        material.SetFloat("_Strength", strength);
        material.SetFloat("_Tile", tile);
        material.SetFloat("_DispStrength", displStrength);
        material.SetFloat("_DispMarks", displMarks);
        material.SetTexture("_MainTex", source);
        material.SetTexture("_GrainTex", grainTexture);
        material.SetTexture("_DispTex", dispTexture);
        Graphics.Blit(source, destination, material);
    }
}

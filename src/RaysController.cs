/*
 * Renders light shafts as a camera image effect, centered on the viewport position of a scene
 * object named __GODRAYS as seen by the main camera. OnRenderImage downsamples the frame through a
 * masking shader and softens it with repeated blur passes. It then streaks the result outward from
 * that center with a radial blur, filters it once more and blends it over the original image. The
 * four materials are created lazily by their getters and kept in static fields, so every instance
 * shares them, and OnDisable destroys them. Start has to find both the camera and the light
 * object, or no rays are drawn.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Rays")]
public class RaysController : MonoBehaviour
{
    public RenderTexture rt;
    public Shader downSampleShader; 
    public Shader radialBlurShader; 
    public Shader blurShader;
    public Shader combineShader;
    public Texture2D maskTexture;

    private GameObject currentCamera;
    private GameObject godRays;

    
    /// <summary>
    /// Fraction of the source resolution used for every intermediate texture; with 0.25 a 1920x1080
    /// source is processed at 480x270.
    /// </summary>
    [Range(0.1f, 0.9f)]
    public float RTScale = 0.25f;
    [Range(0.1f, 3.0f)]
    public float blurLength = 1.0f;
    /// <summary>
    /// Number of extra blur passes applied to the downsampled mask before the radial blur; 0 skips
    /// them.
    /// </summary>
    [Range(0.0f, 3.0f)]
    public int raySoftness = 1;
    public float maskIntensity = 1;
    public float intensity = 1;
    public float strength=1;
   
    /// <summary>
    /// Sent to the radial blur shader as _Step1Inc, with step2 to step4 going to _Step2Inc to
    /// _Step4Inc.
    /// </summary>
    public float step1 = 1;
    public float step2 = 1;
    public float step3 = 1;
    public float step4 = 1;

    Rect looseVP = new Rect(-0.1f, -0.1f, 1.1f, 1.1f);

    /// <summary>
    /// Static, so one material per shader is shared by all instances; the getter builds it from
    /// downSampleShader on first access.
    /// </summary>
    static Material m_Material = null;
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(downSampleShader);
                // DontSave keeps the material created at runtime out of the saved scene.
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    /// <summary>
    /// Same lazy pattern as material, built from radialBlurShader and shared through the static
    /// field.
    /// </summary>
    static Material m_RadialBlurMaterial = null;
    protected Material radialBlurMaterial
    {
        get
        {
            if (m_RadialBlurMaterial == null)
            {
                m_RadialBlurMaterial = new Material(radialBlurShader);
                m_RadialBlurMaterial.hideFlags = HideFlags.DontSave;
            }
            return m_RadialBlurMaterial;
        }
    }

    static Material m_BlurMaterial = null;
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

    static Material m_CombineMaterial = null;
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
    /// All four shared materials are destroyed here; the getters rebuild them on next use.
    /// </summary>
    protected void OnDisable()
    {
        // Because the fields are static, disabling any one instance destroys the materials that
        // every instance uses, and the next getter call on any instance rebuilds them.
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
        if (m_RadialBlurMaterial)
        {
            DestroyImmediate(m_RadialBlurMaterial);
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
      
        // Both lookups run once, so a camera or light object added later is not picked up.
        currentCamera = GameObject.FindGameObjectWithTag("MainCamera");
        godRays = GameObject.Find("__GODRAYS");

        // Clamping keeps mask lookups near the edges from wrapping to the opposite side.
        maskTexture.wrapMode = TextureWrapMode.Clamp;

        // A missing object logs which one is absent and deactivates the whole GameObject, which
        // stops its frame callbacks; the checks below still run for this call.
        if (currentCamera == null || godRays == null)  
        {
            if (currentCamera == null)  
            {
                Debug.LogError(" No \"MainCamera\" tag located for godrays. Expect a grey screen !");
            }
            if (godRays == null)  
            {
                Debug.LogError(" No \"__GODRAYS\" object located. Expect a grey screen !");
            }

            gameObject.SetActive(false);
        }

        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        // Reading material.shader also creates the shared downsample material if it does not exist
        // yet.
        if (!downSampleShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
    }


    /// <summary>
    /// All four tap offsets are zero, so the taps read the same position; any filtering beyond a
    /// single point is left to the material's shader.
    /// </summary>
    public void FourTapCone(RenderTexture source, RenderTexture dest, Material m)
    {
        float off = 0;
        Graphics.BlitMultiTap(source, dest, m,
           new Vector2(-off, -off),
           new Vector2(-off, off),
           new Vector2(off, off),
           new Vector2(off, -off)
        );
    }


    /// <summary>
    /// Half-texel diagonal offsets place the four taps around each output pixel, and the downsample
    /// material receives the mask uniforms set in OnRenderImage.
    /// </summary>
    void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        float off = 0.5f; 
        Graphics.BlitMultiTap(source, dest, material,
           new Vector2(-off, -off),
           new Vector2(-off, off),
           new Vector2(off, off),
           new Vector2(off, -off)
        );
    }

    /// <summary>
    /// Same zero-offset four-tap blit as FourTapCone, but always with radialBlurMaterial, whose
    /// center and step uniforms must be set before the call.
    /// </summary>
    void RadialSample2(RenderTexture source, RenderTexture dest)
    {
        float off = 0;
        Graphics.BlitMultiTap(source, dest, radialBlurMaterial,
        new Vector2(-off, -off),
        new Vector2(-off, off),
        new Vector2(off, off),
        new Vector2(off, -off)
        );
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {


        float curX = Input.mousePosition.x / Screen.width;
        float curY = Input.mousePosition.y / Screen.height;
     
        if (currentCamera != null && godRays != null) 
        {
            // WorldToViewportPoint gives x and y in 0..1 for a point inside the view; for a light
            // outside the view the values fall outside that range and are passed to the shaders
            // unchanged.
            Vector3 vpLocation = currentCamera.GetComponent<Camera>().WorldToViewportPoint(godRays.transform.position); 

            curX = vpLocation.x;
            curY = vpLocation.y;
        } else
        {
            return;
        }


        // Truncated to int; for example 1366 x 0.25 = 341.5 becomes 341.
        int rtW = (int)(source.width * RTScale);
        int rtH = (int)(source.height * RTScale);

        // mask holds the downsampled and blurred image, mask2 the radial blur output; both are
        // pooled temporaries released at the end.
        RenderTexture mask = RenderTexture.GetTemporary(rtW, rtH, 0);
        RenderTexture mask2 = RenderTexture.GetTemporary(rtW, rtH, 0);

        source.wrapMode = TextureWrapMode.Clamp;
        mask.wrapMode = TextureWrapMode.Clamp;
        mask2.wrapMode = TextureWrapMode.Clamp;

        
        // These uniforms feed the downsample shader used by DownSample4x below, so they must be
        // set before that call.
        material.SetFloat("_MaskIntensity", maskIntensity);

        material.SetFloat("_CurX", curX);
        material.SetFloat("_CurY", curY);

        
        material.SetTexture("_MaskTex", maskTexture);

        
        DownSample4x(source, mask);
        // Each pass blurs into a fresh temporary, releases the previous one and keeps the new one
        // in mask, so only one blur target is alive after the loop.
        for (int i = 0; i < raySoftness; i++)
        {
            RenderTexture mask3 = RenderTexture.GetTemporary(rtW, rtH, 0);
            mask3.wrapMode = TextureWrapMode.Clamp;

            FourTapCone(mask, mask3, blurMaterial);
            RenderTexture.ReleaseTemporary(mask);
            mask = mask3;

            
        }

        // The radial blur center is the same viewport point the mask used, keeping both passes
        // aligned on the light.
        radialBlurMaterial.SetFloat("_BlurLen", blurLength);
        radialBlurMaterial.SetFloat("_CurX", curX);
        radialBlurMaterial.SetFloat("_CurY", curY);
        radialBlurMaterial.SetFloat("_Step1Inc", step1);
        radialBlurMaterial.SetFloat("_Step2Inc", step2);
        radialBlurMaterial.SetFloat("_Step3Inc", step3);
        radialBlurMaterial.SetFloat("_Step4Inc", step4);
        
        RadialSample2(mask, mask2);

       
        RenderTexture mask4 = RenderTexture.GetTemporary(rtW, rtH, 0);
        mask4.wrapMode = TextureWrapMode.Clamp;

        // One last zero-offset pass through the downsample material writes into mask4, which
        // replaces mask2 once the old radial blur output has been released.
        FourTapCone(mask2, mask4, material);

        RenderTexture.ReleaseTemporary(mask2);

        mask2 = mask4;

        

        combineMaterial.SetTexture("_MainTex", mask2);
        combineMaterial.SetTexture("_BackTex", source);
        combineMaterial.SetFloat("_Intensity", intensity);
        // Strength is floored at 0.6: a setting of 0.3 is sent as 0.6, while 1.2 passes through
        // unchanged.
        combineMaterial.SetFloat("_Strength", Mathf.Max(0.6f,strength));

        

        // The low-resolution result is stretched to the full destination while the combine shader
        // reads the original frame through _BackTex.
        Graphics.Blit(mask2, destination, combineMaterial);


        
        // Both remaining temporaries go back to the pool; every earlier one was released inside
        // the loop or after the final filter.
        RenderTexture.ReleaseTemporary(mask2);
        RenderTexture.ReleaseTemporary(mask);
    }
}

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

    
    [Range(0.1f, 0.9f)]
    public float RTScale = 0.25f;
    [Range(0.1f, 3.0f)]
    public float blurLength = 1.0f;
    [Range(0.0f, 3.0f)]
    public int raySoftness = 1;
    public float maskIntensity = 1;
    public float intensity = 1;
    public float strength=1;
   
    public float step1 = 1;
    public float step2 = 1;
    public float step3 = 1;
    public float step4 = 1;

    Rect looseVP = new Rect(-0.1f, -0.1f, 1.1f, 1.1f);

    /// <summary>
    /// The four materials are static, so every instance shares them, and whichever instance is
    /// disabled first destroys them for the rest; the getters then rebuild them on next use.
    /// </summary>
    static Material m_Material = null;
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(downSampleShader);
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    static Material m_Material2 = null;
    protected Material material2
    {
        get
        {
            if (m_Material2 == null)
            {
                m_Material2 = new Material(radialBlurShader);
                m_Material2.hideFlags = HideFlags.DontSave;
            }
            return m_Material2;
        }
    }

    static Material m_MaterialBlur = null;
    protected Material materialblur
    {
        get
        {
            if (m_MaterialBlur == null)
            {
                m_MaterialBlur = new Material(blurShader);
                m_MaterialBlur.hideFlags = HideFlags.DontSave;
            }
            return m_MaterialBlur;
        }
    }

    static Material m_MaterialF = null;
    protected Material materialf
    {
        get
        {
            if (m_MaterialF == null)
            {
                m_MaterialF = new Material(combineShader);
                m_MaterialF.hideFlags = HideFlags.DontSave;
            }
            return m_MaterialF;
        }
    }


    /// <summary>
    /// All four shared materials are destroyed here; the getters rebuild them on next use.
    /// </summary>
    protected void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
        if (m_Material2)
        {
            DestroyImmediate(m_Material2);
        }
        if (m_MaterialBlur)
        {
            DestroyImmediate(m_MaterialBlur);
        }

        if (m_MaterialF)
        {
            DestroyImmediate(m_MaterialF);
        }
    }


    protected void Start()
    {
      
        currentCamera = GameObject.FindGameObjectWithTag("MainCamera");
        godRays = GameObject.Find("__GODRAYS");

        maskTexture.wrapMode = TextureWrapMode.Clamp;

        // Deactivating the GameObject stops OnRenderImage, which would otherwise return early
        // every frame and pass nothing to the destination.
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

        // These checks run even when the object was just deactivated above, so both failure paths
        // can apply at once.
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!downSampleShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
    }


    /// <summary>
    /// With the offset at zero all four taps read the same texel, so any softening comes from the
    /// shader and the lower resolution rather than from tap spread.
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
    /// Taps half a texel from the centre, so bilinear filtering averages a block of source texels
    /// per tap.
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

    void RadialSample2(RenderTexture source, RenderTexture dest)
    {
        float off = 0;
        Graphics.BlitMultiTap(source, dest, material2,
        new Vector2(-off, -off),
        new Vector2(-off, off),
        new Vector2(off, off),
        new Vector2(off, -off)
        );
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {


        // Mouse position is only a starting value; it is always replaced by the projected object
        // position or the method returns first.
        float curX = Input.mousePosition.x / Screen.width;
        float curY = Input.mousePosition.y / Screen.height;
     
        if (currentCamera != null && godRays != null) 
        {
            Vector3 vpLocation = currentCamera.GetComponent<Camera>().WorldToViewportPoint(godRays.transform.position); 

            curX = vpLocation.x;
            curY = vpLocation.y;
        } else
        {
            return;
        }


        // Working resolution, e.g. 1920x1080 at RTScale 0.25 gives 480x270 targets.
        int rtW = (int)(source.width * RTScale);
        int rtH = (int)(source.height * RTScale);

        RenderTexture mask = RenderTexture.GetTemporary(rtW, rtH, 0);
        RenderTexture mask2 = RenderTexture.GetTemporary(rtW, rtH, 0);

        // Clamp stops radial samples that run past the edge from wrapping in light from the
        // opposite side.
        source.wrapMode = TextureWrapMode.Clamp;
        mask.wrapMode = TextureWrapMode.Clamp;
        mask2.wrapMode = TextureWrapMode.Clamp;

        
        material.SetFloat("_MaskIntensity", maskIntensity);

        material.SetFloat("_CurX", curX);
        material.SetFloat("_CurY", curY);

        
        material.SetTexture("_MaskTex", maskTexture);

        
        DownSample4x(source, mask);
        // Each pass swaps in a new target and releases the old one, so only one softened mask is
        // held at any time; raySoftness 0 skips softening.
        for (int i = 0; i < raySoftness; i++)
        {
            RenderTexture mask3 = RenderTexture.GetTemporary(rtW, rtH, 0);
            mask3.wrapMode = TextureWrapMode.Clamp;

            FourTapCone(mask, mask3, materialblur);
            RenderTexture.ReleaseTemporary(mask);
            mask = mask3;

            
        }

        // Radial blur centre uses the same viewport point as the mask, so rays start at the marked
        // object.
        material2.SetFloat("_BlurLen", blurLength);
        material2.SetFloat("_CurX", curX);
        material2.SetFloat("_CurY", curY);
        material2.SetFloat("_Step1Inc", step1);
        material2.SetFloat("_Step2Inc", step2);
        material2.SetFloat("_Step3Inc", step3);
        material2.SetFloat("_Step4Inc", step4);
        
        RadialSample2(mask, mask2);

       
        RenderTexture mask4 = RenderTexture.GetTemporary(rtW, rtH, 0);
        mask4.wrapMode = TextureWrapMode.Clamp;

        // Uses the downsample material with zero offset as a final smoothing pass before
        // combining.
        FourTapCone(mask2, mask4, material);

        RenderTexture.ReleaseTemporary(mask2);

        mask2 = mask4;

        

        materialf.SetTexture("_MainTex", mask2);
        materialf.SetTexture("_BackTex", source);
        materialf.SetFloat("_Intensity", intensity);
        // Strength is floored at 0.6, so lower inspector values have no further effect.
        materialf.SetFloat("_Strength", Mathf.Max(0.6f,strength));

        

        Graphics.Blit(mask2, destination, materialf);


        
        // Both temporaries must be released every frame or the pool grows.
        RenderTexture.ReleaseTemporary(mask2);
        RenderTexture.ReleaseTemporary(mask);
    }
}

/*
 * Applies a cheap bloom as an image effect, also in edit mode. OnRenderImage downsamples the frame
 * into one persistent low-resolution texture with a shader driven by mul and strength, then blends
 * that texture over the original frame. The texture is sized once in Start from the screen, so
 * later resolution changes don't resize it.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Very Cheap Bloom")]
[ExecuteInEditMode]
public class VeryCheapBloomController : MonoBehaviour
{
	public Shader downSampleShader; 
	public Shader blendShader; 
	private RenderTexture m_tempRT;
	[Range(0.02f,0.5f)]
	public float RTScale = 0.25f;
	public float mul = 1.8f;
	public float strength = 0.9f;
	
	private Material m_Material;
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
	
	private Material m_BlendMaterial;
	protected Material blendMaterial
	{
		get
		{
			if (m_BlendMaterial == null)
			{
				m_BlendMaterial = new Material(blendShader);
				m_BlendMaterial.hideFlags = HideFlags.DontSave;
				// The blend material is first used in OnRenderImage, after Start has created
				// m_tempRT, so this binding refers to that texture.
				m_BlendMaterial.SetTexture("_MainTex", m_tempRT);
			}
			return m_BlendMaterial;
		}
	}
	
	protected void OnDisable()
	{
		if (m_Material)
		{
			DestroyImmediate(m_Material);
		}
		if (m_BlendMaterial)
		{
			DestroyImmediate( m_BlendMaterial );
		}
		if( m_tempRT )
		{
			m_tempRT.Release();
		}
	}

	// Use this for initialization
	protected void Start ()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		
		if (!downSampleShader || !blendShader || !material.shader.isSupported) 
		{
			enabled = false;
			return;
		}
		


		// With RTScale 0.25, a 1920x1080 screen gives a 480x270 target.
		int rtW = (int)(Screen.width * RTScale);
		int rtH = (int)(Screen.height * RTScale);
		m_tempRT = new RenderTexture( rtW, rtH, 0, RenderTextureFormat.ARGB32 );
	
		if( !m_tempRT )
		{
			enabled = false;
			return;
		}
		
   }
	

	void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 0.5f; 
		Graphics.BlitMultiTap (source, dest, material,
		                       new Vector2(-off, -off),
		                       new Vector2(-off,  off),
		                       new Vector2( off,  off),
		                       new Vector2( off, -off)
		                       );
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat( "_Mul", mul );
		material.SetFloat( "_Strength", strength );

		DownSample4x (source, m_tempRT);

		blendMaterial.SetTexture( "_BackTex", source );
		// Blit binds m_tempRT as the blend shader's main texture, while the full frame is read
		// through _BackTex.
		Graphics.Blit( m_tempRT, destination, blendMaterial );
	}
	
}

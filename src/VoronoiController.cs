/*
 * Draws a procedural background with the material of this object's renderer on a single large
 * triangle, issued from OnRenderObject after the camera has rendered the scene. Start builds the
 * triangle mesh and loads the b1_base displacement texture. Update maps held F1 to F6 keys to
 * fixed _ShowVoronoi levels and Ctrl+G to a random set of parameters for five layers, then
 * refreshes the per-frame uniforms. OnRenderObject sets those uniforms again, activates pass 0 and
 * draws. OnDestroy frees the mesh.
 */
using UnityEngine;

public class VoronoiController : MonoBehaviour {
    float rotDeltaX;
    float rotDeltaY;
    private Material bgMaterial;
    Mesh bgMesh;
    Texture2D bgMask;

    Texture2D displMap;

    /// <summary>
    /// Sent as _Zoom every frame; nothing in this class changes it.
    /// </summary>
    float zoom = 2.0f;
    
    // Use this for initialization


    void Start () {
        // Renderer.material returns this renderer's own material instance, so the changes below do
        // not reach other objects that use the same material.
        bgMaterial = this.GetComponent<Renderer>().material;
        if (bgMaterial == null)
        {
            Debug.LogError("Can't locate background material in /Resources folder");
        }
        if(bgMesh == null)
        {
            bgMesh = new Mesh();
            bgMesh.name = "bg_mesh";
            // The legs reach from -1 to 3, so the triangle covers the whole square from -1 to 1 in
            // x and y; the corner (1,1) lies exactly on its long edge x + y = 2. Only positions
            // are set, with no normals or UVs.
            bgMesh.vertices = new Vector3[3] {
                new Vector3(-1,-1, 0.5f),
                new Vector3( 3,-1, 0.5f),
                new Vector3(-1, 3, 0.5f)
            };
            // One index triple on submesh 0 forms the single triangle.
            bgMesh.SetIndices(new int[] {0,1,2}, MeshTopology.Triangles, 0);
        }
        if(displMap == null)
        {
            // Resources.Load returns null if no asset of that name exists, and the cast gives null
            // for any other type; _DisplMap is then bound to null.
            displMap = Resources.Load("b1_base") as Texture2D;
        }
    }
    void Update () {
        // Dumb key mapping
        if(Input.GetKey(KeyCode.F1)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.0f);
        } else if(Input.GetKey(KeyCode.F2)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.15f);
        } else if(Input.GetKey(KeyCode.F3)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.25f);
        } else if(Input.GetKey(KeyCode.F4)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.35f);
        } else if(Input.GetKey(KeyCode.F5)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.45f);
        } else if(Input.GetKey(KeyCode.F6)) {
            bgMaterial.SetFloat("_ShowVoronoi", 0.55f);
        }// Crazy Shader Override - Turn on animation and add lots of noise and color parameters
        else if(Input.GetKeyDown(KeyCode.G) && Input.GetKey(KeyCode.LeftControl)) {
           if(bgMaterial != null) {
             bgMaterial.SetFloat("_ShowVoronoi", 0.6f);
             // Each of the five layers V0 to V4 gets independent random values, limited only by
             // the Random.Range bounds given here.
             bgMaterial.SetFloat("_Animate", Random.Range(-2.5f,2.5f));
             bgMaterial.SetFloat("_V0ParallaxStrength", Random.Range(0.0f,16.0f));
             bgMaterial.SetFloat("_V1ParallaxStrength", Random.Range(0.0f,16.0f));
             bgMaterial.SetFloat("_V2ParallaxStrength", Random.Range(0.0f,16.0f));
             bgMaterial.SetFloat("_V3ParallaxStrength", Random.Range(0.0f,16.0f));
             bgMaterial.SetFloat("_V4ParallaxStrength", Random.Range(0.0f,16.0f));

             bgMaterial.SetFloat("_V0Scale", Random.Range(-10.0f,10.0f));
             bgMaterial.SetFloat("_V1Scale", Random.Range(-10.0f,10.0f));
             bgMaterial.SetFloat("_V2Scale", Random.Range(-10.0f,10.0f));
             bgMaterial.SetFloat("_V3Scale", Random.Range(-10.0f,10.0f));
             bgMaterial.SetFloat("_V4Scale", Random.Range(-10.0f,10.0f));

             bgMaterial.SetFloat("_V0Disp", Random.Range(-5.0f,5.0f));
             bgMaterial.SetFloat("_V1Disp", Random.Range(-5.0f,5.0f));
             bgMaterial.SetFloat("_V2Disp", Random.Range(-5.0f,5.0f));
             bgMaterial.SetFloat("_V3Disp", Random.Range(-5.0f,5.0f));
             bgMaterial.SetFloat("_V4Disp", Random.Range(-5.0f,5.0f));

             bgMaterial.SetFloat("_V0DispBlur", Random.Range(0.0f,8.0f));
             bgMaterial.SetFloat("_V1DispBlur", Random.Range(0.0f,8.0f));
             bgMaterial.SetFloat("_V2DispBlur", Random.Range(0.0f,8.0f));
             bgMaterial.SetFloat("_V3DispBlur", Random.Range(0.0f,8.0f));
             bgMaterial.SetFloat("_V4DispBlur", Random.Range(0.0f,8.0f));

             bgMaterial.SetColor("_V0Color", new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f)));
             bgMaterial.SetColor("_V1Color", new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f)));
             bgMaterial.SetColor("_V2Color", new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f)));
             bgMaterial.SetColor("_V3Color", new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f)));
             bgMaterial.SetColor("_V4Color", new Color(Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f),Random.Range(0.0f,1.0f)));
             bgMaterial.SetFloat("_V0ColorStrength", Random.Range(0.0f,5.0f));
             bgMaterial.SetFloat("_V1ColorStrength", Random.Range(0.0f,5.0f));
             bgMaterial.SetFloat("_V2ColorStrength", Random.Range(0.0f,5.0f));
             bgMaterial.SetFloat("_V3ColorStrength", Random.Range(0.0f,5.0f));
             bgMaterial.SetFloat("_V4ColorStrength", Random.Range(0.0f,5.0f));

             bgMaterial.SetFloat("_V0Invert", Random.Range(0.0f, 1.0f));
             bgMaterial.SetFloat("_V1Invert", Random.Range(0.0f, 1.0f));
             bgMaterial.SetFloat("_V2Invert", Random.Range(0.0f, 1.0f));
             bgMaterial.SetFloat("_V3Invert", Random.Range(0.0f, 1.0f));
             bgMaterial.SetFloat("_V4Invert", Random.Range(0.0f, 1.0f));

           }
           
            
        }
                
        // The background itself is drawn in OnRenderObject, inside the camera's render pass.
        if(bgMaterial != null && bgMesh != null) {
            bgMaterial.SetTexture("_DisplMap", displMap);    // Set Displacement on every pass, because it is overridden with the mask
            bgMaterial.SetFloat("_Width", Screen.width);
            bgMaterial.SetFloat("_Height", Screen.height);
            // Time is scaled down a hundredfold, so 100 seconds of play give 1.0.
            bgMaterial.SetFloat("_AbsTime", Time.time*.01f);
            bgMaterial.SetFloat("_RotX", rotDeltaX * -0.1f);
            bgMaterial.SetFloat("_RotY", rotDeltaY * 0.1f);
            bgMaterial.SetFloat("_Zoom", zoom);
        }
  
	}

 public void OnRenderObject()
 {  
     if(bgMaterial != null && bgMesh != null) {
            bgMaterial.SetTexture("_DisplMap", displMap);    // Set Displacement on every pass, because it is overridden with the mask
            bgMaterial.SetFloat("_Width", Screen.width);
            bgMaterial.SetFloat("_Height", Screen.height);
            bgMaterial.SetFloat("_AbsTime", Time.time*.01f);
            bgMaterial.SetFloat("_RotX", rotDeltaX * -0.1f);
            bgMaterial.SetFloat("_RotY", rotDeltaY * 0.1f);
            bgMaterial.SetFloat("_Zoom", zoom);
            
            // Set the shader
            bgMaterial.SetPass(0);
            // The identity matrix hands the mesh positions to the shader unchanged.
            Graphics.DrawMeshNow(bgMesh, Matrix4x4.identity);
        }
 }

    void OnDestroy () {
        // Only the mesh created in Start is freed here.
        Destroy(bgMesh);
    }
}

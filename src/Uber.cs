/*
 * Keeps a cube render texture of the surroundings at the main camera's position bound to the Uber
 * material's _SpecEnv slot. It renders one face per frame, so a full refresh spans six frames.
 */
using UnityEngine;

public class Uber : MonoBehaviour {

	private GameObject[]	uberLights;
	private Cubemap			camCubemap;
	private Material		uberMat;
	private GameObject		mainCam;
	private GameObject		cubeCam;
	private RenderTexture	cubeRT;
	private int cubeFace;
	

	// Use this for initialization
	void Start () {
		uberMat = Resources.Load("Uber", typeof(Material)) as Material;
		uberLights = GameObject.FindGameObjectsWithTag("uber_light");
		mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		cubeCam = new GameObject("CubeCam", typeof(Camera));
		// Everything on layer 13 is left out of the cubemap.
		cubeCam.GetComponent<Camera>().cullingMask = ~(1 << 13);
		camCubemap = new Cubemap(256, TextureFormat.RGB24, true);
		cubeRT = new RenderTexture(256, 256, 16);
		cubeRT.isCubemap = true;
		cubeRT.useMipMap = true;
	}
	
	// Update is called once per frame
	void Update () {
        uberMat.SetTexture( "_SpecEnv", cubeRT);
	}

	void LateUpdate()
	{
		cubeCam.SetActive(true);
		cubeCam.transform.position = mainCam.transform.position;
		cubeCam.transform.rotation = Quaternion.identity;
		cubeCam.GetComponent<Camera>().RenderToCubemap( cubeRT, 1 << cubeFace );
		// The face index cycles 0 to 5 and selects one face through the 1 << cubeFace bitmask.
		cubeFace = (++cubeFace >= 6) ? 0 : cubeFace;
		cubeCam.SetActive(false);
	}
}

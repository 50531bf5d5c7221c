using Unity.Components.Logs;
using Unity.Components;
using UnityEngine;

/// <summary>
/// Carries itself across the load of scene 1, then destroys itself once loading ends.
/// </summary>
public class MockScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(this);
        Application.LoadLevel(1);
	}
	
	// Update is called once per frame
	void Update () {
        if(!Application.isLoadingLevel)
            Destroy(gameObject);
	}


}

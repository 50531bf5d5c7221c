// Stand-in for the Cardboard SDK: one shared component that holds the VR mode flag and recenters
// the head. No lens distortion, no sensors.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
    static Cardboard _sdk;

    public bool VRModeEnabled = true;

    public static Cardboard SDK
    {
        get
        {
            if (_sdk == null)
            {
                _sdk = FindObjectOfType<Cardboard>();
                if (_sdk == null)
                    _sdk = new GameObject("Cardboard").AddComponent<Cardboard>();
            }
            return _sdk;
        }
    }

    public void Recenter()
    {
        transform.localRotation = Quaternion.identity;
        Debug.Log("Cardboard: recentered");
    }
}

// Stand-in for Standard Assets' MouseLook: turns its object with the mouse axes, yaw with
// "Mouse X" and pitch with "Mouse Y", the pitch kept within its limits.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float SensitivityX = 15f;
    public float SensitivityY = 15f;
    public float MinimumY = -60f;
    public float MaximumY = 60f;

    void Update()
    {
        var dx = Input.GetAxis("Mouse X") * SensitivityX;
        var dy = Input.GetAxis("Mouse Y") * SensitivityY;
        if (dx == 0 && dy == 0)
            return;

        var e = transform.localEulerAngles;
        var pitch = Mathf.Clamp((e.x > 180 ? e.x - 360 : e.x) - dy, -MaximumY, -MinimumY);
        transform.localEulerAngles = new Vector3(pitch, e.y + dx, 0);
    }
}

/*
 * Orbits this object around Center at a distance of Radius while turning it so it keeps facing
 * Center. Radius is taken from Center's sphere collider plus 2 when one exists.
 */
using UnityEngine;
using Unity.Components.Logs;

public class TargetMover : MonoBehaviour
{
	public float Radius = 20f;
	public float RotationSpeed = 50f;
	public Transform Center;
	Vector3 _lastRotation;

	// Use this for initialization
	void Start ()
	{
		_lastRotation = UnityUtils.GetRandomVector3 (360f);
		FillRadius ();
	}

	/// <summary>
	/// Unity sends these when the object's renderers leave or enter every camera's view, which
	/// pauses Update while the object is unseen.
	/// </summary>
	void OnBecameInvisible()
	{
		enabled = false;
	}

	void OnBecameVisible()
	{
		enabled = true;
	}

	void FillRadius()
	{
		if (Center != null) 
		{
			var sphere = Center.GetComponent<SphereCollider> ();
			if (sphere == null) 
			{
				sphere = Center.GetComponentInChildren<SphereCollider> ();
			}
			if (sphere != null) 
			{
				Radius = sphere.radius + 2;
			}
		}
	}

	public void SetCenter(Transform center)
	{
		Center = center;
		FillRadius ();

	}
	// Update is called once per frame
	void Update ()
	{
		MoveOnSphere (Center.position, Time.deltaTime, true);
	}

	public void MoveOnSphere(Vector3 center, float delta, bool rotate)
	{
		// The angles grow at RotationSpeed degrees per second on X, and at a tenth and three
		// tenths of that on Y and Z. For example, a speed of 50 and a 0.02 s frame add (1, 0.1,
		// 0.3).
		_lastRotation += new Vector3 (1,.1f,.3f) * RotationSpeed * delta;
		if (_lastRotation.x > 360f || _lastRotation.y > 360f || _lastRotation.z > 360f) 
		{
			_lastRotation = new Vector3 (_lastRotation.x % 360f, _lastRotation.y % 360f, _lastRotation.z % 360f);
		}
		var rot = Quaternion.Euler (_lastRotation);
		if (rotate) 
		{
			transform.rotation = rot;
		}
		transform.position = rot * new Vector3 (0f, 0f, -Radius) + center;
	}
}

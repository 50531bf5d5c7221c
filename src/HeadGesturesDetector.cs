/*
 * Detects head nods from the pitch of a head transform. While recording, Update samples the head
 * every 0.1 seconds of real time into a sliding window. CheckGestures then compares the first,
 * middle and last pitch angles in that window to set the Hit and Nod flags. Callers start and stop
 * recording, and can yield on WaitForGesture until the wanted flags are set or a timeout passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Components;
using Unity.Components.Logs;
using UnityEngine;

public class HeadGesturesDetector : MonoBehaviour
{
	[Flags]
	public enum HeadGesture
	{
		None = 0,
		Nod = 1,
		Hit = 2
	}

	private class Snapshot
	{
		public float Time;
		public float Angle;
		public Vector3 Position;
		public float HAngle;
		public Snapshot(float angle, float t, Vector3 pos, float hangle)
		{
			Angle = angle;
			Time = t;
			Position = pos;
			HAngle = hangle;
		}
	}
	public float Duration = 1f;
	[Range(0f, 90f)]
	public float NodAmplitude = 10f;
	[Range(0f, 90f)]
	public float HitAmplitude = 10f;
	[Range(0f, 45)]
	public float MaxHAngle = 10f;
	public AimTrigger NodZoneTrigger;
	private float _snapshotInterval = 0.1f;


	private bool _gestureDetected;

	private List<Snapshot> _keys = new List<Snapshot> ();

	private HeadGesture _lastGestures = HeadGesture.None;

	public List<Transform> Heads;

	private Transform _head;

	public Transform Head
	{
		get
		{
			// The first active head found is cached, and so is the fallback to this object's
			// transform, so Heads is scanned only until a head is chosen.
			if (_head == null && Heads != null) 
			{
				foreach (var h in Heads) 
				{
					if (h != null && h.gameObject.activeSelf && h.gameObject.activeInHierarchy) 
					{
						_head = h;
						Log.Debug("gesture head found on object '{0}'", _head.name);
						break;
					}
				}
			}
			if (_head == null) 
			{
				Log.Debug("gesture head not found, using object '{0}'", name);
				_head = transform;
			}
			return _head;
		}
	}

	public bool TestMode = false;

	private int _limit;

	private float _lastSnapshotTime = 0;

	void Start()
	{
		if(!Application.isEditor)
		{
			TestMode = false;
		}
		// Window size in samples, e.g. Duration 1 and _snapshotInterval 0.1 give 10.
		_limit = Mathf.CeilToInt (Duration / _snapshotInterval);
		if (TestMode) 
		{
			StartDetection();
		}
	}

	public void StartDetection()
	{
		Log.Debug("detector: enabled");
		_keys.Clear();
		_gestureDetected = false;
		_lastGestures = HeadGesture.None;
		_isRecording = true;
	}

	public void StopDetection()
	{
		Log.Debug("detector: disabled");
		_isRecording = false;
		_keys.Clear ();
	}

	bool _isRecording;
	void Update()
	{
		if (!_isRecording) 
		{
			return;
		}
		if (Time.realtimeSinceStartup - _lastSnapshotTime > _snapshotInterval) 
		{
			_keys.Add (TakeSnapshot ());
			// Removing at _limit keeps the window at _limit - 1 samples, exactly what
			// CheckGestures requires; for example, 9 samples for a limit of 10.
			if (_keys.Count >= _limit) 
			{
				_keys.RemoveAt(0);
			}
			_lastSnapshotTime = Time.realtimeSinceStartup;
			CheckGestures (_keys);
		}
	}

	void CheckGestures(List<Snapshot> keys)
	{
		if (keys.Count < _limit - 1) 
		{
			return;
		}
		// Null entries come from TakeSnapshot when the head faces too far sideways.
		if (keys [0] == null || keys [keys.Count - 1] == null || keys [keys.Count/2] == null) 
		{
			return;
		}
		// Flags are cleared on every full check, so they reflect only the latest window.
		_lastGestures = HeadGesture.None;
		_gestureDetected = false;
		var decimals = 2;

		var start =  (float)Math.Round (keys [0].Angle, decimals);
		var mid = (float)Math.Round(keys [keys.Count/2].Angle, decimals);
		var end = (float)Math.Round (keys [keys.Count - 1].Angle, decimals);
		var starth = keys[0].HAngle;
		var midh = keys[keys.Count/2].HAngle;
		var endh = keys[keys.Count-1].HAngle;
		var maxhangle = Mathf.Max (endh, Mathf.Max (starth, midh));
		// Angles are measured from straight down, so a smaller middle value means the head dipped
		// and came back up. Example: start 95, mid 80, end 93 gives amp 14, which beats both
		// default amplitudes of 10 and sets Hit and Nod.
		if (start > mid && end > mid && MaxHAngle > maxhangle) 
		{
			var amp = (start + end) / 2 - mid;
			if (amp > HitAmplitude) 
			{
				_lastGestures = HeadGesture.Hit;
				_gestureDetected = true;
			}

			if (amp > NodAmplitude) 
			{
				_lastGestures |= HeadGesture.Nod;
				_gestureDetected = true;
			}
			if (_gestureDetected) 
			{
				Log.Debug ("detector: '{0}' gesture detected", _lastGestures);
			}
		}
	}

	public IEnumerator WaitForGesture(HeadGesture g, float timeout)
	{
		var endTime = Time.realtimeSinceStartup + timeout;
		do 
		{
			// A timeout of 0 waits without limit; on timeout the loop ends as if the gesture had
			// arrived.
			if (timeout != 0 && Time.realtimeSinceStartup > endTime)
			{
				Log.Debug("detector: timeouted, emulating that gesture received");
				break;
			}
			yield return null;
		} while(!_gestureDetected || (_lastGestures & g) != g);
	}

	Snapshot TakeSnapshot()
	{
		// Projecting onto the plane normal to world X keeps only pitch; a dot below 0.5 means
		// forward is more than 60 degrees out of that plane.
		var proj = Vector3.ProjectOnPlane(Head.forward, Vector3.right).normalized;
		if (Vector3.Dot (proj, Head.forward) < 0.5) 
		{
			return null;
		}
		return new Snapshot (Vector3.Angle (proj, -1f * Vector3.up), Time.realtimeSinceStartup, Head.position + proj*20f, Vector3.Angle(proj, Head.forward));

	}
}

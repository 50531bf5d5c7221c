/*
 * Animates shot effects as groups of clones that fly toward a target. DrawShot and DrawCharge
 * spawn a fixed number of copies near a start point, aim them at the target, parent them under a
 * shared base object created in Start, and queue them. Only the first clone of each group carries
 * the caller's callback. Each frame Update moves the queued clones; on arrival it hands each clone
 * to a TargetMover orbiting the target, recolors the target for the group's first clone, removes
 * the clone from the queue and invokes its callback. Arrived charges are destroyed after
 * ChargeLifetime, while bullets stay.
 */
using System;
using Unity.Components.SoundsManager;
using Unity.Components.Events;
using UnityEngine;
using Utils;

public class BulletsView : MonoBehaviour
{
	public GameObject	Bullet;
	public GameObject	Charge;
	public Transform	SpawnPoint;
	public Transform	TestTarget;

	public float BulletsSpeed		= 200f;
	public float ChargesSpeed		= 200f;
	public float ChargeLifetime		= 2f;
	public int MinBulletsPerShot	= 5;
	public int MinChargesPerShot	= 5;
	public float RotationSpeed		= 200.0f;
	public float RotationRadius		= 100.0f;

	/// <summary>
	/// Represents one clone in flight; MovingFinished is null for every clone except the first of
	/// its group.
	/// </summary>
	struct MovingObject
	{
		public Transform Object;
		public Transform Target;
		public Action<Transform> MovingFinished;
	}

	Transform _base;
	System.Collections.Generic.List<MovingObject> _bullets = new System.Collections.Generic.List<MovingObject>();
	System.Collections.Generic.List<MovingObject> _charges = new System.Collections.Generic.List<MovingObject>();

	void Start ()
	{
		if (SpawnPoint == null)
			SpawnPoint = this.transform;

		// With no prefab assigned, an invisible sphere is used, so bullets still move and orbit.
		if (Bullet == null) {
			Bullet = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			Bullet.transform.position = Vector3.zero;
			Bullet.GetComponent<Renderer>().enabled = false;
		}

		_base = new GameObject("__BulletsBase__").transform;
	}

	public void DrawShot (Transform target, Action<Transform> OnFxFinished)
	{
		Sound.PlayUI("UI/Oculus_NanoShot");

		for (int i = 0; i < MinBulletsPerShot; i++) {
			GameObject clone = Instantiate(Bullet);
			clone.transform.position = SpawnPoint.transform.position + UnityUtils.GetRandomVector3(10f, new Vector3(1f, 1f, 0f));
			clone.transform.rotation = Quaternion.LookRotation(Vector3.Normalize(target.position - clone.transform.position));
			clone.transform.parent = _base;

			var o = new MovingObject() {
				Object = clone.transform,
				Target = target
			};

			// Only the first clone reports completion, so the callback and the target recoloring
			// happen once per shot.
			if (i == 0) {
				o.MovingFinished = OnFxFinished;
			}

			this._bullets.Add(o);

		}
	}

	public void DrawCharge (Transform from, Transform to, Action<Transform> OnFxFinished)
	{
		for (int i = 0; i < MinChargesPerShot; i++) {
			GameObject clone = Instantiate(Charge);
			clone.transform.position = from.position + UnityUtils.GetRandomVector3(30f, new Vector3(1f, 1f, 0f));
			clone.transform.rotation = Quaternion.LookRotation(Vector3.Normalize(to.position - clone.transform.position));
			clone.transform.parent = _base;

			var o = new MovingObject() {
				Object = clone.transform,
				Target = to
			};

			if (i == 0) {
				o.MovingFinished = OnFxFinished;
			}

			this._charges.Add(o);
		}
	}

	void Update ()
	{
		System.Collections.Generic.List<MovingObject> deletes = new System.Collections.Generic.List<MovingObject>();

		foreach (var b in this._bullets)
		{
			var t = b.Object;
			var tgt = b.Target;

			// Arrival is tested with Vector3 equality; MoveTowards lands exactly on the target
			// once the remaining distance fits within one step.
			if (t.position == tgt.position) {
				if (b.MovingFinished != null) {
					DrawBulletArrived(tgt);
				}

				var tm = t.gameObject.AddComponent<TargetMover>();
				tm.SetCenter(tgt);
				// Orbit speed is scaled by a random factor between 0.5 and 1.5, so with
				// RotationSpeed 200 it lies between 100 and 300.
				tm.RotationSpeed = (UnityEngine.Random.value + 0.5f) * RotationSpeed;

				deletes.Add(b);
			} else {
				t.position = Vector3.MoveTowards(t.position, tgt.position, Time.smoothDeltaTime * BulletsSpeed);
			}
		}

		// Removal and callbacks run after the loop, because the list can't be changed while
		// foreach is walking it.
		foreach (var d in deletes) {
			this._bullets.Remove(d);

			EventHelper.Invoke(d.MovingFinished, d.Object);
		}

		deletes.Clear();

		foreach (var b in this._charges)
		{
			var t = b.Object;
			var tgt = b.Target;

			if (t.position == tgt.position) {
				if (b.MovingFinished != null) {
					DrawChargeArrived(tgt);
				}

				var tm = t.gameObject.AddComponent<TargetMover>();
				tm.SetCenter(tgt);
				tm.RotationSpeed = (UnityEngine.Random.value + 0.5f) * RotationSpeed;

				Destroy(t.gameObject, ChargeLifetime);

				deletes.Add(b);
			}

			t.position = Vector3.MoveTowards(t.position, tgt.position, Time.smoothDeltaTime * ChargesSpeed);
		}

		foreach (var d in deletes) {
			this._charges.Remove(d);

			EventHelper.Invoke(d.MovingFinished, d.Object);
		}
	}

	void DrawBulletArrived(Transform t)
	{
		Accessor.View.DrawActivatedMaterial(t.GetComponent<Renderer>());
	}

	void DrawChargeArrived(Transform t)
	{
		Accessor.View.DrawChargedMaterial(t.GetComponent<Renderer>());
	}
}

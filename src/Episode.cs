/*
 * Chains level pieces. When the player enters this piece's load trigger, it raises NextTriggered
 * and, if AutoSpawn is set, instantiates the NextEpisode prefab, optionally destroying itself
 * afterwards.
 */
using System;
using UnityEngine;
using Unity.Components.Logs;

public class Episode : MonoBehaviour
{
	public BBTrigger LoadNextTrigger;
	public Transform SpawnPoint;
	public Episode NextEpisode;
	public bool AutoDestroy = false;
	public bool AutoSpawn = true;

	public event Action NextTriggered;
	// Use this for initialization
	void Start ()
	{
		// With no trigger assigned, one is created on this object; the result is still
		// null-checked before subscribing.
		if (LoadNextTrigger == null) 
		{
			LoadNextTrigger = Trigger.CreateTrigger<BBTrigger> (gameObject);
		}

		if (LoadNextTrigger != null) 
		{
			LoadNextTrigger.OnEnter += OnLoadNextEnter;
		}
	}

	void OnDestroy()
	{
		if (LoadNextTrigger != null) 
		{
			LoadNextTrigger.OnEnter -= OnLoadNextEnter;
		}
	}

	void OnLoadNextEnter (Trigger t)
	{
		Log.Debug ("load next triggered at '{0}'", name);
		if (NextTriggered != null) 
		{
			NextTriggered ();
		}
		if (AutoSpawn) 
		{
			SpawnNextEpisode ();
		}
	}

	protected void Init()
	{
		
	}

	/// <summary>
	/// Places the copy at SpawnPoint when one is set, or else at the prefab's own position and
	/// rotation. Returns null when no NextEpisode is set.
	/// </summary>
	public Episode SpawnNextEpisode()
	{
		if (NextEpisode != null) 
		{
			var rotation = NextEpisode.transform.rotation;
			var pos = NextEpisode.transform.position;
			if (SpawnPoint != null) 
			{
				rotation = SpawnPoint.transform.rotation;
				pos = SpawnPoint.transform.position;
			}

			var episode = Instantiate (NextEpisode, pos, rotation) as Episode;
			episode.Init ();
			if (AutoDestroy) 
			{
				Destroy (this.gameObject);
			}
			return episode;
		}
		return null;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDrawGizmos()
	{
		if (LoadNextTrigger != null) 
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube (LoadNextTrigger.WorldCenter, LoadNextTrigger.WorldSize);
		}
	}
}

/*
 * Turns the children of a container into targets and, unless InitAllTargets is set, keeps only a
 * random subset of them. The container's own Target serves only as a template and is disabled at
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Unity.Components.Logs;

public class TargetsContainer : MonoBehaviour 
{
	public bool DebugMode = false;
	public int TargetsInitCount = 3;
	public bool InitAllTargets = true;

	// Use this for initialization
	void Start () 
	{
		var t = GetComponent<Target> ();
		if (t != null) 
		{
			t.enabled = false;
		}
		if (DebugMode && Application.isEditor) 
		{
			TryToSpawn ();
		}
	}

	public List<Target> TryToSpawn()
	{
		var list = new List<Target> ();
		var template = GetComponent<Target> ();

		if (template == null) 
		{
			Log.Debug ("unable to spawn targets from container at '{0}', no template found.", name);
		}
		
		foreach (Transform child in transform) 
		{
			// A child whose name contains Target but that has no Target gets one copied from the
			// template; other children count only if they already have one.
			if (child.name.Contains ("Target")) 
			{
				var t = child.GetComponent<Target> ();
				if (t == null && template != null) 
				{
					var ct = child.gameObject.AddComponent<Target> ();
					ct.CopyFrom(template);
				}
			}
			var targ = child.GetComponent<Target> ();
			if (targ != null) 
			{
				list.Add(targ);
			}
		}
		if (InitAllTargets) 
		{
			return list;
		}

		var initlist = new List<Target> (TargetsInitCount);
		// Draws min(TargetsInitCount, count) distinct picks by retrying duplicates; for example, 5
		// targets and a count of 3 keep 3.
		for (int i=0; i<TargetsInitCount && i<list.Count; i++) 
		{
			var t = list[Random.Range(0, list.Count)];
			while(initlist.Contains(t))
			{
				t = list[Random.Range(0, list.Count)];
			}
			initlist.Add(t);
		}

		Log.Debug ("spawning {0}/{1} from {2}", initlist.Count, list.Count, name);
		foreach (var mt in list) 
		{
			if (mt.name.Contains ("Default") && !initlist.Contains (mt) && initlist.Count > 0) 
			{
				// Targets named "Default" replace a random pick, so they are kept whenever any is
				// picked; two Defaults can overwrite each other. A replaced pick that the loop has
				// already passed is destroyed here.
				var slot = Random.Range (0, initlist.Count);
				if (list.IndexOf (initlist [slot]) < list.IndexOf (mt))
					Destroy (initlist [slot].gameObject);
				initlist [slot] = mt;
			}
			// Every target not left among the picks is destroyed together with its object.
			if (!initlist.Contains (mt)) 
			{
				Destroy (mt.gameObject);
			}
		}

		return initlist;
	}
}

/*
 * On Start, hands the assigned clip and its SourceType to Sound.PlaySoundAtChannel with a debug
 * log, or logs a warning if no clip is assigned.
 */
using System;
using Unity.Components.Logs;
using UnityEngine;

namespace Unity.Components.SoundsManager
{
	public class PlaySoundOnStart : MonoBehaviour
	{
		public SourceType Type;
		public AudioClip Clip;

		private void Start()
		{
			if(Clip != null)
			{
				Log.Debug("PlaySoundOnStart: '{0}'->{1} from {2}", Clip.name, Type, name);
                Sound.PlaySoundAtChannel(Clip, null, 0, Type);
			}
			else
			{
				Log.Warning("PlaySoundOnStart: clip not found at {0}", name);
			}
		}
	}
}

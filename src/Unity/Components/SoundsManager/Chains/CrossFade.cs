/*
 * Swaps two audio sources by fading the ended one out and the started one in over the same
 * duration; either may be null.
 */
using UnityEngine;
using Unity.Components.Logs;
using Unity.Components.SoundsManager.Effects;

namespace Unity.Components.SoundsManager.Chains
{
	public class CrossFade : ICrossMode
	{
		

		public void Change(AudioSource ended, AudioSource started, float changeDuration)
		{
			if(ended != null)
			{
				Fade.Create(ended, FadeType.Out, changeDuration, true);
			}

			if(started != null)
			{
				Fade.Create(started, FadeType.In, changeDuration, false);
			}
		}
	}
}

/*
 * Assigns a clip to an AudioSource and plays it; the mode overload sets looping from the Loop flag
 * and may start at a random time within the clip's first half.
 */
using System;
using UnityEngine;

namespace Unity.Components.SoundsManager.Core
{
	static class Processor
	{
		public static void PlaySound(AudioSource source, AudioClip clip, ClipPlayMode mode)
		{
			if((mode & ClipPlayMode.Loop) == ClipPlayMode.Loop)
				source.loop = true;
			else
				source.loop = false;

			source.clip = clip;

			if((mode & ClipPlayMode.FromRandomPoint) == ClipPlayMode.FromRandomPoint)
			{
				var rand = new System.Random();
				source.time = (float)((clip.length / 2f) * rand.NextDouble());
			}

			source.Play();
		}

		public static void PlaySound(AudioSource source, AudioClip clip)
		{
			source.clip = clip;
			source.loop = false;
			source.Play();
		}
	}
}

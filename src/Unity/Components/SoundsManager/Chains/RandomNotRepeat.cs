/*
 * Returns each clip once in random order, then null after all are used until Reset clears the
 * record.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Components.SoundsManager.Chains
{
	public class RandomNotRepeat : IPlaylistModes
	{
		private List<int> _usedIndexes = new List<int>();
		private int _lastIndex = -1;

		public AudioClip GetNextTrack(List<AudioClip> clips)
		{
			if(_usedIndexes.Count == clips.Count)
				return null;

			System.Random rand = new System.Random();

			var next = rand.Next(0, clips.Count);

			// Rerolls used indexes, and also the previous pick when there are several clips, so no
			// clip repeats straight after Reset.
			while(_usedIndexes.Contains(next) || (_lastIndex == next && clips.Count > 1))
			{
				next = rand.Next(0, clips.Count);
			}

			_usedIndexes.Add(next);
			_lastIndex = next;

			return clips[next];
		}

		public void Reset()
		{
			_usedIndexes.Clear();
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace Unity.Components.SoundsManager.Chains
{
	/// <summary>
	/// Picks the chain's next track; null means the playlist has ended until Reset.
	/// </summary>
	public interface IPlaylistModes
	{
		AudioClip GetNextTrack(List<AudioClip> clips);

		void Reset();
	}
}

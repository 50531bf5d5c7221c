using UnityEngine;

namespace Unity.Components.SoundsManager.Chains
{
	/// <summary>
	/// Hands the chain over from the track that ends to the one that starts.
	/// </summary>
	public interface ICrossMode
	{
		void Change(AudioSource ended, AudioSource started, float changeDuration);
	}
}

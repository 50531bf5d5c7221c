using System;
using System.Collections;

namespace Unity.Components.SoundsManager.Tools
{
	public class SourcePlayer
	{
		private readonly Func<bool> _isPlaying;

		public SourcePlayer(Func<bool> isPlaying)
		{
			_isPlaying = isPlaying;
		}

		/// <summary>
		/// Yields once a frame for as long as the sound plays (a delayed sound counts as playing
		/// while it waits).
		/// </summary>
		public IEnumerator WhilePlaying()
		{
			while(_isPlaying())
				yield return null;
		}
	}
}

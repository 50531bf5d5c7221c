namespace Unity.Components.SoundsManager
{
	/// <summary>
	/// A sound path paired with the delay, in seconds, it is played after.
	/// </summary>
	public class SoundWithDelay
	{
		public readonly string Path;
		public readonly float Delay;

		public SoundWithDelay(string path, float delay)
		{
			Path = path;
			Delay = delay;
		}
	}
}

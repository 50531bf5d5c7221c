namespace Unity.Components.SoundsManager.Tools
{
	/// <summary>
	/// What a Play call of Sound hands back. The calls are safe after the sound has ended and
	/// its object is gone.
	/// </summary>
	public interface IAudioSourceController
	{
		SourcePlayer Player { get; }

		void FadeOut(float duration);

		void FadeOutAndDestroy(float duration);

		void Stop();
	}
}

namespace Unity.Components.SoundsManager
{
	/// <summary>
	/// The channels a sound plays on; each channel has its own volume in Sound.
	/// </summary>
	public enum SourceType
	{
		UI,
		Voice,
		Music
	}
}

/*
 * A Fade's direction: In ramps up from 0, Out down to 0.
 */
namespace Unity.Components.SoundsManager.Effects
{
	public enum FadeType
	{
		In,
		Out
	}
}

/*
 * Flags, so modes combine, e.g. Loop | FromRandomPoint.
 */
using System;

namespace Unity.Components.SoundsManager
{
	[Flags]
	public enum ClipPlayMode
	{
		None = 0,
		Loop = 1,
		FromRandomPoint = 2
	}
}

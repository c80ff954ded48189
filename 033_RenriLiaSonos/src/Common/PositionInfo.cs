/*
 * Holds a track's URI, its track number kept as text, and its current and total play time.
 */
using System;

namespace RenriLia.Sonos.Common
{
	/// <summary>
	/// Track position info
	/// </summary>
	[Serializable]
	public class PositionInfo
	{
		public string TrackUri { get; set; }
		public string TrackNumber { get; set; }
		public TimeSpan TrackCurrentTime { get; set; }
		public TimeSpan TrackDuration { get; set; }
	}
}

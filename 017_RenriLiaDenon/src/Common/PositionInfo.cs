/*
 * Serializable snapshot of the playing track's URI, number, elapsed time and total duration.
 */
using System;

namespace RenriLia.Denon.Common;

[System.Serializable]
public class PositionInfo
{
    public TimeSpan TrackCurrentTime { get; set; }

    public string TrackUri { get; set; }
    public string TrackNumber { get; set; }

    public TimeSpan TrackDuration { get; set; }
}

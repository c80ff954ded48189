/*
 * Nullable audio settings read from an event, where null means not reported.
 */
namespace RenriLia.Sonos.Common;

public class SonosSystemStatus
{
    public int? Volume;
    public bool? Mute;
    public int? Bass;
    public int? Treble;
    public bool? Loudness;
}

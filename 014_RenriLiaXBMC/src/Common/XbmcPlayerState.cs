namespace RenriLia.XBMC.Common;

/// <summary>
/// State of the active player, as the node's PlayerState value reads it (0 = Unavailable, 1 = Playing, 2 = Paused).
/// </summary>
public enum XbmcPlayerState
{
    Unavailable = 0,
    Playing = 1,
    Paused = 2
}

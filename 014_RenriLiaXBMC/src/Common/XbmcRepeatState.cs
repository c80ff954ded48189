namespace RenriLia.XBMC.Common;

/// <summary>
/// Repeat mode of the player ("off", "one", "all" in JSON-RPC).
/// </summary>
public enum XbmcRepeatState
{
    NoRepeat = 0,
    RepeatOne = 1,
    RepeatAll = 2
}

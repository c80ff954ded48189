namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Kind of media a source or directory holds; the values are the playlist ids (0 audio, 1 video, 2 pictures).
/// </summary>
public enum XbmcMediaType
{
    Audio = 0,
    Video = 1,
    Picture = 2
}

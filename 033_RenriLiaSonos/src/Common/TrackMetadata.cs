/*
 * Text fields of the current track's metadata, each null unless found.
 */
namespace RenriLia.Sonos.Common;

public class TrackMetadata
{
    public string AlbumArtURI;
    public string Title;
    public string Creator;
    public string StreamContent;
    public string RadioShowMd;
}

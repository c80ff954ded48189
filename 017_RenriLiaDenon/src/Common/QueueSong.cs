/*
 * Holds one queued song's display fields and identifiers, set together by the constructor.
 */
namespace RenriLia.Denon.Common;

public class QueueSong
{
    /// <summary>
    /// The constructor does not set this field, so it stays null until assigned elsewhere.
    /// </summary>
    public Denon mDenon;
    public string Song;
    public string Album;
    public string Artist;
    public string Thumbnail;
    public string QID;
    public string MID;
    public string AlbumID;

    public QueueSong(string song, string album, string artist, string thumbnail, string qid, string mid, string albumId)
    {
        Song = song;
        Album = album;
        Artist = artist;
        Thumbnail = thumbnail;
        QID = qid;
        MID = mid;
        AlbumID = albumId;
    }
}

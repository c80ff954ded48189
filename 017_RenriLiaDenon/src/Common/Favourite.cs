/*
 * Serializable record of one favourite entry, with its title, art URI, play URI, metadata, MID and
 * type, all set together by the constructor.
 */
using BOSCommon.Node.Attributes;

namespace RenriLia.Denon.Common;

[System.Serializable]
public class Favourite
{
	public Favourite(string title, string albumArtUri, string uri, string metadata, string mid, string type)
	{
		Title = title;
		AlbumArtUri = albumArtUri;
		Uri = uri;
		Metadata = metadata;
		MID = mid;
		Type = type;
	}


	public string Title { get; set; }
	public string AlbumArtUri { get; set; }
	public string Uri { get; set; }
	public string Metadata { get; set; }
	public string MID { get; set; }

	public string Type { get; set; }
}

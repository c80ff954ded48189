/*
 * Serializable record of a Sonos favourite: title, album art URI, playback URI and metadata.
 */
namespace RenriLia.Sonos.Common
{
	/// <summary>
	/// Sonos Favourite
	/// </summary>
	[System.Serializable]
	public class Favourite
	{
		public string Title { get; set; }

		public string AlbumArtUri { get; set; }

		public string Uri { get; set; }

		public string Metadata { get; set; }
	}
}

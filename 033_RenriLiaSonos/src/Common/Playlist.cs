/*
 * Serializable pair of a Sonos playlist's title and its URI.
 */
namespace RenriLia.Sonos.Common
{
	/// <summary>
	/// SonosPlayList
	/// </summary>
	[System.Serializable]
	public class Playlist
	{
		public string Title { get; set; }

		public string URI { get; set; }
	}
}

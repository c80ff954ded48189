/*
 * Serializable radio station setting whose stream URL is rewritten into a Sonos radio URI when it
 * is set.
 */
using System;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Sonos.Common
{
	/// <summary>
	/// Radio station
	/// </summary>
	[Serializable]
    public class RadioStation
	{
		/// <summary>
		/// Station Name
		/// </summary>
		[NodeSetting(DisplayName="Station Name")]
		public string StationName { get; set; }

		private string mStreamingUrl;

		/// <summary>
		/// Station Streaming Url
		/// </summary>
		[NodeSetting(DisplayName="Station Streaming Uri")]
		public string StreamingUrl
		{
			get { return mStreamingUrl; }
			set
			{
				mStreamingUrl = value.Replace("http://", "");

				if(!mStreamingUrl.Contains("x-rincon-mp3radio"))
					mStreamingUrl = "x-rincon-mp3radio://" + mStreamingUrl;
			}
		}
	}
}

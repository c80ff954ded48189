using System.IO;
using System.Collections.Concurrent;
using BOSCommon.Drivers;
using System;
using System.Linq;
using System.Net.Sockets;
using BOSCommon.Node.Common;
using BOSCommon.Services.Http;
using RenriLia.Sonos.Common;
using System.Net;
using System.Text;

namespace RenriLia.Sonos.Driver
{
	/// <summary>
	/// Subscribed events callback listener
	/// </summary>
	class SonosTCPListener : BOSTcpServer
	{
		#region Common Var

		/// <summary>
		/// Owns the speaker list searched for the subscription SID of each incoming event.
		/// </summary>
		private readonly SonosMaster mSonosMaster;
		/// <summary>
		/// Shared by all speakers; no longer consulted, the per-speaker cache below is used instead.
		/// </summary>
		private string mLastAlbumArt;
		/// <summary>
		/// Last album art URI announced for each speaker.
		/// </summary>
		private readonly ConcurrentDictionary<Sonos, string> mLastAlbumArts = new ConcurrentDictionary<Sonos, string>();

		#endregion

		#region ModeL Resolver

		/// <summary>
		/// Initialization for Sonos TCP callback listener
		/// </summary>
		/// <param name="device">SonosMaster object instance</param>
		public SonosTCPListener(SonosMaster device)
			: base(device, 0)
		{
			mSonosMaster = device;
			mLastAlbumArt = null;
		}

		#endregion

		#region BOSTcpServer

		/// <summary>
		/// Request distributor
		/// </summary>
		/// <param name="stream">Network stream object</param>
		/// <param name="address">Sonos speaker where request came from</param>
		public override void BeginWebReceive(NetworkStream stream, IPAddress address)
		{
			//Read the request from the stream
			BosHttpRequest request = new BosHttpRequest();
			// The stream is read once here; the content must be taken from this request, not read
			// again from the socket.
			request.FromStream(stream, null);

			//Check if it's Sonos event callback
			if (request.Type == "NOTIFY")
			{
				//Read content in request
				string message = Encoding.UTF8.GetString(request.ReadContent());

				//Check if call back is full message
				if (message.EndsWith("</e:propertyset>"))
				{
					//Get Sid from callback headers
					string sid = request.Headers["sid"];

					//Find the Sonos speaker to which to send update to
					foreach (var speaker in mSonosMaster.Speakers)
					{
						//Check by subscription Sid if it's source device
						if (speaker.Subscriptions.SingleOrDefault(x => x.SID == sid) != null)
						{
							//Send response to handler
							HandleSubscriptionMessages(message, speaker);
							// Stops at the first speaker holding the SID, so each event updates at
							// most one speaker.
							break;
						}
					}
				}

				//Send 200 OK response to Sonos that we got message
				SendToClient("HTTP/1.1 200 OK\r\n" +
							 "Server: Linux UPnP/1.0 Sonos/43.3-54020 (WDCR:Microsoft Windows NT 10.0.17134)\r\n" +
							 "Connection: close\r\n\r\n", stream);
			}
		}

		#endregion

		#region Handler

		/// <summary>
		/// Handles listed Sonos players responses from subscribtion updates
		/// </summary>
		/// <param name="message">Sonos message UPnP</param>
		/// <param name="sonosSpeaker">Response Sonos speaker</param>
		private void HandleSubscriptionMessages(string message, Sonos sonosSpeaker)
		{
			//Get data from received message
			SonosMessage sonosMessage = new SonosMessage(message);
			
			//Check for playing status
			if (!String.IsNullOrEmpty(sonosMessage.TransportState))
			{
				//Get more player data only if it's not transitioning
				if (!sonosMessage.TransportState.Contains("TRANSITIONING"))
					sonosSpeaker.GetPositionInfoAsync();

				//Set player status
				sonosSpeaker.Status = sonosMessage.TransportState;
			}
			// A value that fails to parse leaves the previous queue position in place instead of
			// resetting it.
			if (!String.IsNullOrEmpty(sonosMessage.QueueCurrentPosition))
			{
				if (Int32.TryParse(sonosMessage.QueueCurrentPosition, out var position))
				{
					sonosSpeaker.QueueCurrentPosition = position;
				}
			}

			// Same rule as the position: an unparsable count keeps the last known number of
			// tracks.
			if (!String.IsNullOrEmpty(sonosMessage.QueueNumberOfTracks))
			{
				if (Int32.TryParse(sonosMessage.QueueNumberOfTracks, out var tracks))
				{
					sonosSpeaker.QueueNumberOfTracks = tracks;
				}
			}

			// Only a non-empty value overwrites the metadata, so an empty field never clears it.
			if (!string.IsNullOrEmpty(sonosMessage.AvTransportURIMetaData))
			{
				sonosSpeaker.AvTransportData.MetaData = sonosMessage.AvTransportURIMetaData;
			}

			if (!String.IsNullOrEmpty(sonosMessage.AvTransportURI))
				sonosSpeaker.UpdateAvTransportUri(sonosMessage.AvTransportURI);

			//Update current track info
			if (sonosMessage.CurrentTrackMetaData != null)
			{
				// Title sources are tried in order; stream content holding a ZPSTR_ marker, or a
				// title holding an x-sonosapi URI, falls through to the next source.
				if (!String.IsNullOrEmpty(sonosMessage.CurrentTrackMetaData.StreamContent)
				    && !sonosMessage.CurrentTrackMetaData.StreamContent.Contains("ZPSTR_"))
					sonosSpeaker.Title = sonosMessage.CurrentTrackMetaData.StreamContent;
				else if (!String.IsNullOrEmpty(sonosMessage.CurrentTrackMetaData.Title)
				         && !sonosMessage.CurrentTrackMetaData.Title.Contains("x-sonosapi"))
					sonosSpeaker.Title = sonosMessage.CurrentTrackMetaData.Title;
				else if (!String.IsNullOrEmpty(sonosMessage.TransportURITitle))
					sonosSpeaker.Title = sonosMessage.TransportURITitle;
				else if (!String.IsNullOrEmpty(sonosMessage.CurrentTrackMetaData.RadioShowMd))
				{
					// Text from ",p" onward is dropped, e.g. "Show,p123" becomes "Show"; with no
					// ",p" the whole text is kept.
					string title = sonosMessage.CurrentTrackMetaData.RadioShowMd;

					//Clean up title and remove junk
					if (title.IndexOf(",p", StringComparison.Ordinal) != -1)
						title = title.Substring(0, title.IndexOf(",p", StringComparison.Ordinal));

					sonosSpeaker.Title = title;
				}
				else if (!String.IsNullOrEmpty(sonosMessage.CurrentTrackMetaData.Creator))
					sonosSpeaker.Title = sonosMessage.CurrentTrackMetaData.Creator;

				//Update player current artwork
				if (!String.IsNullOrEmpty(sonosMessage.CurrentTrackMetaData.AlbumArtURI))
				{
					// Skips the image update when the art URI repeats, avoiding a reload for every
					// event of the same track.
					if (!mLastAlbumArts.TryGetValue(sonosSpeaker, out var lastArt)
					    || lastArt != sonosMessage.CurrentTrackMetaData.AlbumArtURI)
					{
						mLastAlbumArts[sonosSpeaker] = sonosMessage.CurrentTrackMetaData.AlbumArtURI;
						sonosSpeaker.ImageChanged(sonosMessage.CurrentTrackMetaData.AlbumArtURI);
					}
				}
				else
				{
					// Clearing the cache ensures that art which returns later is announced again.
					mLastAlbumArts.TryRemove(sonosSpeaker, out _);
					sonosSpeaker.Thumbnail = "";
				}
			}

			//Check if SonosStatus Data is updated
			if (sonosMessage.SonosStatus != null)
			{
				//Check if Volume is updated
				if (sonosMessage.SonosStatus.Volume.HasValue)
					sonosSpeaker.UpdateVolume(sonosMessage.SonosStatus.Volume.Value);

				//Check if mute is updated
				if (sonosMessage.SonosStatus.Mute.HasValue)
					sonosSpeaker.UpdateMuteStatus(sonosMessage.SonosStatus.Mute.Value);
				
				// Check if loudness is updated
				if (sonosMessage.SonosStatus.Loudness.HasValue)
					sonosSpeaker.UpdateLoudness(sonosMessage.SonosStatus.Loudness.Value);

				// Check if bass is updated
				if (sonosMessage.SonosStatus.Bass.HasValue)
					sonosSpeaker.UpdateBass(sonosMessage.SonosStatus.Bass.Value);

				// Check if treble is updated
				if (sonosMessage.SonosStatus.Treble.HasValue)
					sonosSpeaker.UpdateTreble(sonosMessage.SonosStatus.Treble.Value);
			}
		}
		#endregion

		#region Helper Method's

		/// <summary>
		/// Sends message to indicated client
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="socket">Client stream</param>
		private void SendToClient(object message, Stream socket)
		{
			// Accepts either a string, sent as ASCII, or raw bytes; any other type throws on the
			// cast.
			byte[] buffer;

			//Read message as string
			string strMessage = message as string;
			if (strMessage != null)
			{
				buffer = Encoding.ASCII.GetBytes(strMessage);
			}
			else
			{
				buffer = (byte[]) message;
			}

			// Send failures are swallowed, so a speaker that has already closed the connection
			// cannot break event handling.
			try
			{
				Send(socket, buffer);
			}
			catch
			{
			}
		}

		#endregion
	}
}

namespace RenriLia.LGTV.Common
{
	/// <summary>
	/// Values are implicit ints from 0 in declaration order, so inserting or reordering members
	/// renumbers them.
	/// </summary>
	public enum CommandsEnum
	{
		ChannelUp,
		ChannelDown,
		GetChannel,
		VolumeUp,
		VolumeDown,
		GetVolume,
		GetAudioStatus,
		GetMute,
		Mute,
		ListChannels,
		GetServices,
		GetInputs,
		PowerOff,
		SetVolume,
		SetInput,
		SetChannel,
		LaunchBrowser,
		LaunchYoutube,
		LaunchHulu,
		LaunchNetflix,
		SendNotification,
		MouseSocket,
	}
	/// <summary>
	/// This type of communications that is sent or received
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Request is 0 and Subscribe is 1.
		/// </summary>
		Request,
		Subscribe
	}
}

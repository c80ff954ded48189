/*
 * Maps Alexa.PlaybackController voice commands onto eight configurable function references, one
 * per operation: play, pause, stop, start over, previous, next, rewind and fast forward.
 * GetCapability advertises only the operations whose reference is bound. HandleDirective runs the
 * matching reference when a directive arrives, and IsSet reports whether any reference is bound at
 * all. Each reference setter raises a property-changed notification, and the interface reports no
 * state values, so its responses carry an empty property list.
 */
using ObdaLio.Common.Common;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using System;
using System.Collections.Generic;
using ObdaLio.Common.Enums;
using System.Runtime.Serialization;

namespace ObdaLio.Common.Interfaces;

[Serializable]
public class AlexaPlaybackController : AlexaCapabilityInterface
{
	/// <summary>
	/// Gives every reference a fresh FunctionReference instance. GetCapability, HandleDirective and
	/// IsSet read .Empty on each reference with no null check, so none of them may be null.
	/// </summary>
	public AlexaPlaybackController ()
	{
		PlayReference = new FunctionReference ();
		PauseReference = new FunctionReference ();
		StopReference = new FunctionReference ();
		StartOverReference = new FunctionReference ();
		PreviousReference = new FunctionReference ();
		NextReference = new FunctionReference ();
		RewindReference = new FunctionReference ();
		FastForwardReference = new FunctionReference ();
	}

	/// <summary>
	/// Deserialization constructor; it only forwards to the base and does not create the references
	/// itself.
	/// </summary>
	public AlexaPlaybackController (SerializationInfo info, StreamingContext contex) : base (info, contex)
	{
	}

	/// <summary>
	/// Reference run for the Play directive. The eight properties below share one pattern: a
	/// backing field plus a setter that raises OnPropertyChanged with the property's name.
	/// </summary>
	private FunctionReference _playReference;
	[SettingInfo (DisplayName = "Play Reference", Description = "Alexa, play *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference PlayReference
	{
		get => _playReference;
		set
		{
			_playReference = value;
			OnPropertyChanged (nameof (PlayReference));
		}
	}

	private FunctionReference _pauseReference;
	[SettingInfo (DisplayName = "Pause Reference", Description = "Alexa, Pause *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference PauseReference
	{
		get => _pauseReference;
		set
		{
			_pauseReference = value;
			OnPropertyChanged (nameof (PauseReference));
		}
	}

	private FunctionReference _stopReference;
	[SettingInfo (DisplayName = "Stop Reference", Description = "Alexa, Stop *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference StopReference
	{
		get => _stopReference;
		set
		{
			_stopReference = value;
			OnPropertyChanged (nameof (StopReference));
		}
	}

	private FunctionReference _startOverReference;
	[SettingInfo (DisplayName = "Start Over Reference", Description = "Alexa, start over on *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference StartOverReference
	{
		get => _startOverReference;
		set
		{
			_startOverReference = value;
			OnPropertyChanged (nameof (StartOverReference));
		}
	}

	private FunctionReference _previousReference;
	[SettingInfo (DisplayName = "Previous Reference", Description = "Alexa, go back on *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference PreviousReference
	{
		get => _previousReference;
		set
		{
			_previousReference = value;
			OnPropertyChanged (nameof (PreviousReference));
		}
	}

	private FunctionReference _nextReference;
	[SettingInfo (DisplayName = "Next Reference", Description = "Alexa, next song/video/photo on *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference NextReference
	{
		get => _nextReference;
		set
		{
			_nextReference = value;
			OnPropertyChanged (nameof (NextReference));
		}
	}

	private FunctionReference _rewindReference;
	[SettingInfo (DisplayName = "Rewind Reference", Description = "Alexa, rewind on *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference RewindReference
	{
		get => _rewindReference;
		set
		{
			_rewindReference = value;
			OnPropertyChanged (nameof (RewindReference));
		}
	}

	private FunctionReference _fastForwardReference;
	[SettingInfo (DisplayName = "Fast Forward Reference", Description = "Alexa, fast forward on *device*. See Alexa.PlaybackController for more info.")]
	public FunctionReference FastForwardReference
	{
		get => _fastForwardReference;
		set
		{
			_fastForwardReference = value;
			OnPropertyChanged (nameof (FastForwardReference));
		}
	}

	/// <summary>
	/// Namespace string passed to the AlexaCapability constructor in GetCapability.
	/// </summary>
	public override string InterfaceName => "Alexa.PlaybackController";

	/// <summary>
	/// Returns true, which matches GetProperties returning no properties for this interface.
	/// </summary>
	public override bool DisableProactivelyReportedSetting => true;


	/// <summary>
	/// Adds one supported-operation name per bound reference, always in the order Play, Pause,
	/// Stop, StartOver, Previous, Next, Rewind, FastForward. For example, binding only Stop and
	/// Play gives ["Play", "Stop"].
	/// </summary>
	public override AlexaCapability GetCapability ()
	{
		var capability = new AlexaCapability (InterfaceName);
		capability.SupportedOperations = new List<string> ();
		if (!PlayReference.Empty) {
			capability.SupportedOperations.Add ("Play");
		}

		if (!PauseReference.Empty) {
			capability.SupportedOperations.Add ("Pause");
		}

		if (!StopReference.Empty) {
			capability.SupportedOperations.Add ("Stop");
		}

		if (!StartOverReference.Empty) {
			capability.SupportedOperations.Add ("StartOver");
		}

		if (!PreviousReference.Empty) {
			capability.SupportedOperations.Add ("Previous");
		}

		if (!NextReference.Empty) {
			capability.SupportedOperations.Add ("Next");
		}

		if (!RewindReference.Empty) {
			capability.SupportedOperations.Add ("Rewind");
		}

		if (!FastForwardReference.Empty) {
			capability.SupportedOperations.Add ("FastForward");
		}

		// When nothing is bound, it returns null rather than a capability with an empty operation
		// list.
		if (capability.SupportedOperations.Count > 0) {
			return capability;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Dispatches on the directive header name, and each known name follows the same steps. If the
	/// reference for that operation is empty, it returns NO_SUCH_ENDPOINT. Otherwise it calls
	/// ExecuteFunctionNewThread on the reference and builds the response once that call returns.
	/// </summary>
	public override AlexaResponse HandleDirective (AlexaDirective directive)
	{
		var name = directive.Header.Name;

		// Get the operation type
		if (name == "FastForward") {
			// Rejects an operation that GetCapability would not have advertised, because
			// GetCapability omits any operation whose reference is empty.
			if (FastForwardReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			FastForwardReference.ExecuteFunctionNewThread ();
		} else if (name == "Next") {
			if (NextReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			NextReference.ExecuteFunctionNewThread ();
		} else if (name == "Pause") {
			if (PauseReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			PauseReference.ExecuteFunctionNewThread ();
		} else if (name == "Play") {
			if (PlayReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			PlayReference.ExecuteFunctionNewThread ();
		} else if (name == "Previous") {
			if (PreviousReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			PreviousReference.ExecuteFunctionNewThread ();
		} else if (name == "Rewind") {
			if (RewindReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			RewindReference.ExecuteFunctionNewThread ();
		} else if (name == "StartOver") {
			if (StartOverReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			StartOverReference.ExecuteFunctionNewThread ();
		} else if (name == "Stop") {
			if (StopReference.Empty) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
			}
			StopReference.ExecuteFunctionNewThread ();
		}


		// The reply is a plain "Response" in the "Alexa" namespace, and its context properties
		// come from GetProperties, which is empty here.
		var response = AlexaResponseHelper.CreateAlexaResponse (directive, "Response", "Alexa");
		response.Context.Properties = GetProperties ();
		return response;
	}

	/// <summary>
	/// Playback exposes no state, so this list is always empty.
	/// </summary>
	public override List<AlexaProperty> GetProperties ()
	{
		return new List<AlexaProperty> ();
	}

	/// <summary>
	/// True when at least one of the eight references is bound; false only when every one of them
	/// is empty.
	/// </summary>
	protected override bool IsSet ()
	{

		// If there are no functions registered here.
		if (PlayReference.Empty && PauseReference.Empty && StopReference.Empty && StartOverReference.Empty && PreviousReference.Empty && NextReference.Empty && RewindReference.Empty && FastForwardReference.Empty) {
			return false;
		} else {
			return true;
		}
	}
}

/*
 * Binds the Alexa.PowerController turn-on and turn-off directives to a boolean power-state
 * property and keeps the endpoint's brightness controller in step with it. While started, changes
 * to the property are pushed to the endpoint as powerState updates. TurnOff saves the brightness
 * and sets it to zero before switching off, while TurnOn switches on and then restores the saved
 * brightness. The capability, directive handling and property reports all depend on the power
 * property being bound.
 */
using ObdaLio.Common.Common;
using BOSCommon.Object.Attributes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaLio.Common.Enums;
using ObdaLio.Helpers;
using System.Runtime.Serialization;
using BOSCommon.References.Common;
using ObdaLio.Common.Properties;

namespace ObdaLio.Common.Interfaces;

[Serializable]
public class AlexaPowerController : AlexaCapabilityInterface
{
	
	public AlexaPowerController ()
	{
		// Creates the property so that IsSet, GetProperties and the start and stop hooks can read
		// it without null checks.
		PowerReference = new();
	}

	public AlexaPowerController (SerializationInfo info, StreamingContext contex) : base (info, contex)
	{
	}

	private AlexaPowerStateProperty _powerReference;
	[SettingInfo (DisplayName = "Power Reference", Description = "Control the power state of a device. Alexa, turn on/off *device*. See Alexa.PowerController for more info.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
	public AlexaPowerStateProperty PowerReference
	{
		get => _powerReference;
		set
		{
			_powerReference = value;
			OnPropertyChanged (nameof (PowerReference));
		}
	}

	public override string InterfaceName => "Alexa.PowerController";

	/// <summary>
	/// Subscribes after the base start completes; OnStopAsync removes the same handler, and after
	/// that the endpoint gets no further updates from it.
	/// </summary>
	protected override async Task OnStartAsync ()
	{
		await base.OnStartAsync ();
		PowerReference.PropertyChanged += PowerReference_PropertyChanged;
	}

	protected override async Task OnStopAsync ()
	{
		await base.OnStopAsync ();
		PowerReference.PropertyChanged -= PowerReference_PropertyChanged;
	}

	/// <summary>
	/// Ignores the event arguments and reads the current powerState from the property, passing it
	/// to the endpoint as a change coming from this interface.
	/// </summary>
	private void PowerReference_PropertyChanged (string deviceName, string propertyName, object value)
	{
		Endpoint.OnValueChanged (PowerReference.GetProperty (InterfaceName, "powerState"), this);
	}

	/// <summary>
	/// Advertises powerState as retrievable, taking proactive reporting from the
	/// ProactivelyReported setting; it returns null when the property is not bound.
	/// </summary>
	public override AlexaCapability GetCapability ()
	{
		if (!IsSet ()) {
			return null;
		}

		return new AlexaCapability (InterfaceName) {
			Properties = {
				Supported = {
					new AlexaSupportedProperty {
						Name = "powerState"
					}
				},
				ProactivelyReported = ProactivelyReported,
				Retrievable = true
			}
		};
	}

	public override AlexaResponse HandleDirective (AlexaDirective directive)
	{
		if (!IsSet ()) {

			return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
		}

		var name = directive.Header.Name;

		// True only if the endpoint has a brightness controller whose BrightnessReference is
		// bound. It is evaluated once, before either branch runs.
		bool hasBrightnessController = (Endpoint.BrightnessController != null && !Endpoint.BrightnessController.BrightnessReference.Empty);
		if (name == "TurnOn") {
			PowerReference.SetReferenceValue (true);
			if (hasBrightnessController) {
				Endpoint.BrightnessController.RestoreRememberedBrightness ();
			}
		} else if (name == "TurnOff") {
			if (hasBrightnessController) {
				// Reads and remembers the current brightness before setting it to 0. Reversing
				// these steps would remember 0, and a later TurnOn would then restore 0.
				Endpoint.BrightnessController.RememberBrightness (Endpoint.BrightnessController.GetBrightnessValue ());
				Endpoint.BrightnessController.SetBrightnessValue (0);
			}
			PowerReference.SetReferenceValue (false);
		} else {
			// Any name other than TurnOn or TurnOff is rejected as INVALID_DIRECTIVE.
			return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
		}
		var response = AlexaResponseHelper.CreateAlexaResponse (directive, "Response", "Alexa");
		response.Context.Properties = GetProperties ();

		return response;
	}

	/// <summary>
	/// Returns one powerState property when the reference is bound and an empty list otherwise;
	/// HandleDirective uses it to fill the response context.
	/// </summary>
	public override List<AlexaProperty> GetProperties ()
	{
		var properties = new List<AlexaProperty> ();

		if (!PowerReference.Empty) {
			properties.Add (PowerReference.GetProperty (InterfaceName, "powerState"));
		}

		return properties;
	}

	protected override bool IsSet ()
	{
		if (PowerReference.Empty) {
			return false;
		}

		else {
			return true;
		}
	}

}

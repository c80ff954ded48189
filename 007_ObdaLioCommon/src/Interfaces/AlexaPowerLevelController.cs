/*
 * Binds Alexa.PowerLevelController directives to an integer property that holds a power level.
 * SetPowerLevel writes the requested level as given. AdjustPowerLevel adds a delta to the current
 * value and clamps the result to the range 0 to 100. While started, property changes are forwarded
 * to the endpoint as powerLevel updates, and every successful response carries the current level
 * from GetProperties.
 */
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon.References.Common;

namespace ObdaLio.Common.Interfaces;

[Serializable]
public class AlexaPowerLevelController : AlexaCapabilityInterface
{
	public AlexaPowerLevelController ()
	{
		// Creates the property so that IsSet, GetProperties and the start and stop hooks never
		// dereference null.
		PowerLevelReference = new AlexaIntegerProperty();
	}

	public AlexaPowerLevelController (SerializationInfo info, StreamingContext contex) : base (info, contex)
	{
	}

	private AlexaIntegerProperty _powerLevelReference;
	[SettingInfo (DisplayName = "Power Level Reference", Description = "Control the power level of an endpoint. Alexa set the power to x% on *device*. See Alexa.PowerLevelController for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
	public AlexaIntegerProperty PowerLevelReference
	{
		get => _powerLevelReference;
		set
		{
			_powerLevelReference = value;
			OnPropertyChanged (nameof (PowerLevelReference));
		}
	}

	public override string InterfaceName => "Alexa.PowerLevelController";

	/// <summary>
	/// Subscribes after the base start completes; OnStopAsync detaches the same handler.
	/// </summary>
	protected override async Task OnStartAsync ()
	{
		await base.OnStartAsync ();
		PowerLevelReference.PropertyChanged += PowerLevelReference_PropertyChanged;
	}

	protected override async Task OnStopAsync ()
	{
		await base.OnStopAsync ();
		PowerLevelReference.PropertyChanged -= PowerLevelReference_PropertyChanged;
	}

	/// <summary>
	/// Ignores the event arguments and sends the property's current powerLevel to the endpoint as a
	/// change from this interface.
	/// </summary>
	private void PowerLevelReference_PropertyChanged (string deviceName, string propertyName, object value)
	{
		Endpoint.OnValueChanged (PowerLevelReference.GetProperty (InterfaceName, "powerLevel"), this);
	}

	public override AlexaCapability GetCapability ()
	{

		// An unbound property yields no capability; otherwise powerLevel is advertised as
		// retrievable, with proactive reporting taken from the setting.
		if (!IsSet ()) {
			return null;
		}

		return new AlexaCapability (InterfaceName) {
			Properties = {
				Supported = {
					new AlexaSupportedProperty {
						Name = "powerLevel"
					}
				},
				ProactivelyReported = ProactivelyReported,
				Retrievable = true
			}
		};
	}

	public override AlexaResponse HandleDirective (AlexaDirective directive)
	{
		// Every directive is refused with NO_SUCH_ENDPOINT while the property is unbound.
		if (!IsSet ()) {

			return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
		}

		var name = directive.Header.Name;

		if (name == "SetPowerLevel") {
			// A SetPowerLevel directive with no PowerLevel in the payload is INVALID_DIRECTIVE; a
			// present value is written without any clamping.
			if (!directive.Payload.PowerLevel.HasValue) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
			}

			PowerLevelReference.SetReferenceValue (directive.Payload.PowerLevel.Value);
		} else if (name == "AdjustPowerLevel") {
			// Get the level we are supposed to adjust.
			if (!directive.Payload.PowerLevelDelta.HasValue) {
				return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
			}

			// Reads the current value as an int and adds the delta converted to int. For example,
			// 90 + 25 = 115 is clamped to 100, and 10 + (-30) = -20 is clamped to 0.
			var level = (int)PowerLevelReference.GetValue ();
			level += Convert.ToInt32 (directive.Payload.PowerLevelDelta.Value);

			if (level > 100) {
				level = 100;
			}

			if (level < 0) {
				level = 0;
			}

			PowerLevelReference.SetReferenceValue (level);
		} else {
			// Any name other than SetPowerLevel or AdjustPowerLevel is rejected as
			// INVALID_DIRECTIVE.
			return AlexaErrorResponseHelper.CreateErrorResponse (directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
		}

		var response = AlexaResponseHelper.CreateAlexaResponse (directive, "Response", "Alexa");
		response.Context.Properties = GetProperties ();

		return response;
	}

	public override List<AlexaProperty> GetProperties ()
	{
		var properties = new List<AlexaProperty> ();

		if (!PowerLevelReference.Empty) {
			properties.Add (PowerLevelReference.GetProperty (InterfaceName, "powerLevel"));
		}

		return properties;
	}

	/// <summary>
	/// True whenever the power-level property is not empty, and this alone decides whether the
	/// interface is active.
	/// </summary>
	protected override bool IsSet ()
	{
		if (PowerLevelReference.Empty) {
			return false;
		}
		else {
			return true;
		}
	}
}

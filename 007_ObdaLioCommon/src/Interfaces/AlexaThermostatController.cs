/*
 * Maps up to four references, the target, lower and upper setpoints and a mode enum, onto an Alexa
 * thermostat controller. Discovery lists only the references that are assigned, and state queries
 * and change events read them back with the configured unit as their scale. Directives write new
 * setpoints or pick a mode by matching text. The capability counts as set when the mode or the
 * target is assigned, or when both lower and upper are. While started, each reference's change
 * event forwards its property to the owning endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Constants;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaThermostatController : AlexaCapabilityInterface
    {
        #region Members
        /// <summary>
        /// Each setpoint reference accepts int or double objects. An empty one is left out of
        /// discovery and out of the reported properties.
        /// </summary>
        private AlexaTemperatureProperty targetSetpointReference;
        private AlexaTemperatureProperty lowerSetpointReference;
        private AlexaTemperatureProperty upperSetpointReference;
        /// <summary>
        /// Must point at a BOSEnum, whose status texts are searched when a mode directive arrives.
        /// </summary>
        private AlexaStringProperty thermostatModeReference;
        /// <summary>
        /// Its enum name is copied into the Scale of all three setpoint properties.
        /// </summary>
        private AlexaTemperatureUnits temperatureUnit;

        #region Constructors

        /// <summary>
        /// Defaults to CELSIUS and new reference objects for all four slots.
        /// </summary>
        public AlexaThermostatController()
        {
            TemperatureUnit = AlexaTemperatureUnits.CELSIUS;
            TargetSetpointReference = new AlexaTemperatureProperty();
            LowerSetpointReference = new AlexaTemperatureProperty();
            UpperSetpointReference = new AlexaTemperatureProperty();
            ThermostatModeReference = new AlexaStringProperty();
        }
        /// <summary>
        /// Sets no defaults of its own, unlike the parameterless constructor.
        /// </summary>
        public AlexaThermostatController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }
        #endregion

        #region Properties
        public override string InterfaceName
        {
            get { return "Alexa.ThermostatController"; }
        }

        [SettingInfo(DisplayName = "Target Setpoint Reference",
            Description = "Alexa, set thermostat to *number*. A thermostat is a device that senses temperature and attempts to keep that temperature reading close to a setpoint, and/or within a specified temperature range. See Alexa.ThermostatController for more info.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaTemperatureProperty TargetSetpointReference
        {
            get
            {
                return targetSetpointReference;
            }
            set
            {
                targetSetpointReference = value;
                OnPropertyChanged("TargetSetpointReference");
            }
        }

        [SettingInfo(DisplayName = "Lower Setpoint Reference",
            Description = "This value can be set in Alexa app. A thermostat is a device that senses temperature and attempts to keep that temperature reading close to a setpoint, and/or within a specified temperature range. See Alexa.ThermostatController for more info.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaTemperatureProperty LowerSetpointReference
        {
            get
            {
                return lowerSetpointReference;
            }
            set
            {
                lowerSetpointReference = value;
                OnPropertyChanged("LowerSetpointReference");
            }
        }

        [SettingInfo(DisplayName = "Upper Setpoint Reference",
            Description = "This value can be set in Alexa app. A thermostat is a device that senses temperature and attempts to keep that temperature reading close to a setpoint, and/or within a specified temperature range. See Alexa.ThermostatController for more info.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaTemperatureProperty UpperSetpointReference
        {
            get
            {
                return upperSetpointReference;
            }
            set
            {
                upperSetpointReference = value;
                OnPropertyChanged("UpperSetpointReference");
            }
        }

        /// <summary>
        /// The type filter limits this setting to BOSEnum objects, which matches the cast in
        /// HandleDirective.
        /// </summary>
        [SettingInfo(DisplayName = "Thermostat Mode Reference",
            Description = "Supported modes are \"AUTO\", \"COOL\", \"ECO\", \"HEAT\" and \"OFF\". A thermostat is a device that senses temperature and attempts to keep that temperature reading close to a setpoint, and/or within a specified temperature range. See Alexa.ThermostatController for more info.",
            ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaStringProperty ThermostatModeReference
        {
            get
            {
                return thermostatModeReference;
            }
            set
            {
                thermostatModeReference = value;
                OnPropertyChanged("ThermostatModeReference");
            }
        }

        [SettingInfo(DisplayName = "Temperature Unit", Description = "Units in which temperature is provided.")]
        public AlexaTemperatureUnits TemperatureUnit
        {
            get { return temperatureUnit; }
            set
            {
                temperatureUnit = value;
                OnPropertyChanged("TemperatureUnit");
            }
        }
        #endregion

        #region Events
        #endregion

        #endregion
        #region Methods

        /// <summary>
        /// Subscribes one handler per reference once the base start completes; OnStopAsync removes
        /// the same four handlers.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            TargetSetpointReference.PropertyChanged += TargetSetpointReference_PropertyChanged;
            LowerSetpointReference.PropertyChanged += LowerSetpointReference_PropertyChanged;
            UpperSetpointReference.PropertyChanged += UpperSetpointReference_PropertyChanged;
            ThermostatModeReference.PropertyChanged += ThermostatModeReference_PropertyChanged;

        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            TargetSetpointReference.PropertyChanged -= TargetSetpointReference_PropertyChanged;
            LowerSetpointReference.PropertyChanged -= LowerSetpointReference_PropertyChanged;
            UpperSetpointReference.PropertyChanged -= UpperSetpointReference_PropertyChanged;
            ThermostatModeReference.PropertyChanged -= ThermostatModeReference_PropertyChanged;
        }

        /// <summary>
        /// Each setpoint handler ignores its arguments, rereads the value through GetProperty, sets
        /// the scale from TemperatureUnit and hands the property to the endpoint. The three differ
        /// only in the reference and the property name.
        /// </summary>
        private void TargetSetpointReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            AlexaProperty targetProperty = TargetSetpointReference.GetProperty(InterfaceName, AlexaThermostatControllerConstants.TargetSetpoint);
            ((AlexaTemperatureValue)targetProperty.Value).Scale = TemperatureUnit.ToString();
            Endpoint.OnValueChanged(targetProperty, this);
        }

        private void LowerSetpointReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            AlexaProperty lowerProperty = LowerSetpointReference.GetProperty(InterfaceName, AlexaThermostatControllerConstants.LowerSetpoint);
            ((AlexaTemperatureValue)lowerProperty.Value).Scale = TemperatureUnit.ToString();
            Endpoint.OnValueChanged(lowerProperty, this);
        }

        private void UpperSetpointReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            AlexaProperty upperProperty = UpperSetpointReference.GetProperty(InterfaceName, AlexaThermostatControllerConstants.UpperSetpoint);
            ((AlexaTemperatureValue)upperProperty.Value).Scale = TemperatureUnit.ToString();
            Endpoint.OnValueChanged(upperProperty, this);
        }

        /// <summary>
        /// The mode property carries no scale, so it is forwarded as built.
        /// </summary>
        private void ThermostatModeReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            Endpoint.OnValueChanged(ThermostatModeReference.GetProperty(InterfaceName, AlexaThermostatControllerConstants.ThermostatMode), this);
        }

        #region Public Methods
        /// <summary>
        /// The supported list uses the same emptiness checks as GetProperties, so discovery
        /// advertises exactly what state reports return. For example, with only target and mode
        /// assigned, the list is targetSetpoint and thermostatMode. A lone lower setpoint with
        /// nothing else assigned leaves IsSet false, so null is returned.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;

            AlexaCapability alexaCapability = new AlexaCapability(InterfaceName);
            if (!TargetSetpointReference.Empty)
                alexaCapability.Properties.Supported.Add(new AlexaSupportedProperty
                {
                    Name = AlexaThermostatControllerConstants.TargetSetpoint
                });
            if (!LowerSetpointReference.Empty)
                alexaCapability.Properties.Supported.Add(new AlexaSupportedProperty
                {
                    Name = AlexaThermostatControllerConstants.LowerSetpoint
                });
            if (!UpperSetpointReference.Empty)
                alexaCapability.Properties.Supported.Add(new AlexaSupportedProperty
                {
                    Name = AlexaThermostatControllerConstants.UpperSetpoint
                });
            if (!ThermostatModeReference.Empty)
                alexaCapability.Properties.Supported.Add(new AlexaSupportedProperty
                {
                    Name = AlexaThermostatControllerConstants.ThermostatMode
                });

            // Proactive reporting follows the base setting, and the capability is always marked
            // retrievable.
            alexaCapability.Properties.ProactivelyReported = ProactivelyReported;
            alexaCapability.Properties.Retrievable = true;
            return alexaCapability;
        }
        /// <summary>
        /// Returns an error response for an unknown directive name, or when a directive needs the
        /// target or mode reference and it is empty. Otherwise it performs the write and returns a
        /// success response.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            // Dispatch is on the header name. Any name other than the three handled ones returns
            // INVALID_DIRECTIVE without touching a reference.
            string directiveName = directive.Header.Name;
            if (directiveName == AlexaThermostatControllerConstants.SetTargetTemperature)
            {
                // Writes each setpoint present in the payload and skips absent ones, so one
                // directive may set target, lower and upper together.
                if (directive.Payload.TargetSetpoint != null)
                    TargetSetpointReference.SetReferenceValue(directive.Payload.TargetSetpoint.Value);
                if (directive.Payload.LowerSetpoint != null)
                    LowerSetpointReference.SetReferenceValue(directive.Payload.LowerSetpoint.Value);
                if (directive.Payload.UpperSetpoint != null)
                    UpperSetpointReference.SetReferenceValue(directive.Payload.UpperSetpoint.Value);
            }
            else if (directiveName == AlexaThermostatControllerConstants.AdjustTargetTemperature)
            {
                // Adjusting needs the current target, so an empty target reference answers
                // NO_SUCH_ENDPOINT before anything is read.
                if (TargetSetpointReference.Empty)
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");

                // Adds the delta to the current value, where a null current value converts to 0.
                // For example, target 21 with delta 1.5 gives 22.5. That is written as 22.5 to a
                // double node, or rounded by SetReferenceValue to 22 for an int node.
                double value = Convert.ToDouble(TargetSetpointReference.Value);
                value += directive.Payload.TargetSetpointDelta.Value;
                TargetSetpointReference.SetReferenceValue(value);
            }
            else if (directiveName == AlexaThermostatControllerConstants.SetThermostatMode)
            {
                // Mode changes also need an assigned reference; otherwise the reply is
                // NO_SUCH_ENDPOINT.
                if (ThermostatModeReference.Empty)
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");

                // The mode reference is expected to hold a BOSEnum, as its type filter
                // allows; any other value makes this cast throw.
                BOSEnum boosEnumValue = (BOSEnum)ThermostatModeReference.Value;
                // Picks the first status whose text contains the requested mode, ignoring case, so
                // "heat" matches "Heating" and sets Mode to that index. If none matches, Mode
                // keeps its value.
                for (int i = 0; i < boosEnumValue.StatusValues.Count; i++)
                {
                    if (boosEnumValue.StatusValues[i].Text.ToLower().Contains(directive.Payload.ThermostatMode.Value.ToLower()))
                    {
                        boosEnumValue.Mode = i;
                        break;
                    }
                }
            }
            else
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");


            // Builds the success reply in the "Alexa" namespace, then fills its context by reading
            // all assigned references again through GetProperties.
            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }
        /// <summary>
        /// Reads each assigned reference in a fixed order: target, lower, upper, mode. Empty ones
        /// are skipped, so the list has zero to four entries.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> propertiesList = new List<AlexaProperty>();
            if (!TargetSetpointReference.Empty)
                propertiesList.Add(GetTemperatureProperty(TargetSetpointReference, AlexaThermostatControllerConstants.TargetSetpoint));

            if (!LowerSetpointReference.Empty)
                propertiesList.Add(GetTemperatureProperty(LowerSetpointReference, AlexaThermostatControllerConstants.LowerSetpoint));

            if (!UpperSetpointReference.Empty)
                propertiesList.Add(GetTemperatureProperty(UpperSetpointReference, AlexaThermostatControllerConstants.UpperSetpoint));

            if (!ThermostatModeReference.Empty)
                propertiesList.Add(ThermostatModeReference.GetProperty(InterfaceName, AlexaThermostatControllerConstants.ThermostatMode));
            return propertiesList;
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// A lower or an upper setpoint alone is not enough; the two count only together. For
        /// example, lower and upper assigned with target and mode empty gives true, while upper
        /// alone gives false.
        /// </summary>
        protected override bool IsSet()
        {
            if (!ThermostatModeReference.Empty || !TargetSetpointReference.Empty || (!LowerSetpointReference.Empty && !UpperSetpointReference.Empty))
                return true;
            return false;

        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Shared by the three setpoint entries in GetProperties. The cast assumes the built value
        /// is an AlexaTemperatureValue, and the scale is the unit's enum name, such as "CELSIUS".
        /// </summary>
        private AlexaProperty GetTemperatureProperty(AlexaTemperatureProperty property, string name)
        {
            AlexaProperty targetProperty = property.GetProperty(InterfaceName, name);
            ((AlexaTemperatureValue)targetProperty.Value).Scale = TemperatureUnit.ToString();
            return targetProperty;
        }

        #endregion
        #endregion
    }
}

/*
 * Exposes a thermostat as a temperature-setting trait built from six references: a required mode
 * enum, single, high and low setpoints, and ambient temperature and humidity, plus a fixed display
 * unit. The trait is set only while the mode reference is not Empty. Once it is set, GetAttributes
 * lists the available modes taken from the bound enum's status values, along with the unit.
 * GetStates reports the mode and each non-Empty optional reading. FulfillCommand routes setpoint,
 * range and mode commands to the matching references and returns ERROR when a target reference is
 * Empty. OnStartAsync and OnStopAsync attach and detach PropertyChanged on the references.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.ValueTypes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class TemperatureSettingTrait : TraitBase
    {
        /// <summary>
        /// Creates a fresh reference object for every setting and defaults the reported unit to
        /// Celsius.
        /// </summary>
        public TemperatureSettingTrait() : base()
        {
            ThermostatModeReference = new GoogleValueBOSEnum();
            ThermostatSetpointReference = new GoogleValueDouble();
            ThermostatHighSetpointReference = new GoogleValueDouble();
            ThermostatLowSetpointReference = new GoogleValueDouble();
            ThermostatAmbientReference = new GoogleValueDouble();
            ThermostatHumidityAmbientReference = new GoogleValueDouble();
            ThermostatHumidityAmbientReference = new GoogleValueDouble();
            ThermostatTemperatureUnit = TemperatureUnitEnum.C;
        }

        /// <summary>
        /// Creates no reference objects and sets no default unit; the properties hold whatever
        /// base(info, contex) leaves in them.
        /// </summary>
        public TemperatureSettingTrait(SerializationInfo info, StreamingContext contex)
           : base(info, contex)
        {

        }

        /// <summary>
        /// The mode list in GetAttributes comes from this enum's status values. Their texts must
        /// therefore lowercase to the mode names given in the description.
        /// </summary>
        [SettingInfo(
            DisplayName = "Mode",
            Description = "The only possible modes are: off, heat, cool, on, heatcool, auto, fan-only, purifier, eco, dry. This is required.",
            ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon"
        )]
        public GoogleValueBOSEnum ThermostatModeReference
        {
            get => field;
            // Raises OnPropertyChanged on every assignment, even when the same object is assigned
            // again; the other properties follow the same pattern.
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatModeReference));
            }
        }

        [SettingInfo(
            DisplayName = "Single Setpoint",
            Description = "[Optional] Current temperature set point (single target), in C.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble ThermostatSetpointReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatSetpointReference));
            }
        }

        [SettingInfo(
            DisplayName = "Setpoint High",
            Description = "[Optional] Current high point if in heatcool mode, for a range.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble ThermostatHighSetpointReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatHighSetpointReference));
            }
        }

        [SettingInfo(
            DisplayName = "Setpoint Low",
            Description = "[Optional] Current low point if in heatcool mode, for a range.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble ThermostatLowSetpointReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatLowSetpointReference));
            }
        }

        [SettingInfo(
            DisplayName = "Ambient (current) Temperature",
            Description = "[Optional] Current observe temperature, in C.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble ThermostatAmbientReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatAmbientReference));
            }
        }

        [SettingInfo(
            DisplayName = "Ambient (current) Humidity",
            Description = "[Optional] Float. 0-100. If available from the device.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble ThermostatHumidityAmbientReference
        {
            get => field;
            // The 0 to 100 range in the description is not enforced here; GetStates reports
            // whatever value it reads.
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatHumidityAmbientReference));
            }
        }

        [SettingInfo(
            DisplayName = "Temperature Unit",
            Description = "C or F. The unit the device is set to by default. The device \"speaks\" using its display unit."
        )]
        public TemperatureUnitEnum ThermostatTemperatureUnit
        {
            get => field;
            // Only used as an attribute; it does not convert any of the Celsius values that
            // GetStates reports.
            set
            {
                field = value;
                OnPropertyChanged(nameof(ThermostatTemperatureUnit));
            }
        }

        protected override async Task OnStartAsync()
        {
            // Handlers are attached after the base start completes. OnStopAsync detaches them from
            // the objects held at that time, so the references should not be swapped while
            // started.
            await base.OnStartAsync();

            ThermostatModeReference.PropertyChanged += PropertyChanged;
            ThermostatSetpointReference.PropertyChanged += PropertyChanged;
            ThermostatHighSetpointReference.PropertyChanged += PropertyChanged;
            ThermostatLowSetpointReference.PropertyChanged += PropertyChanged;
            ThermostatAmbientReference.PropertyChanged += PropertyChanged;
            ThermostatHumidityAmbientReference.PropertyChanged += PropertyChanged;
            ThermostatHumidityAmbientReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            ThermostatModeReference.PropertyChanged -= PropertyChanged;
            ThermostatSetpointReference.PropertyChanged -= PropertyChanged;
            ThermostatHighSetpointReference.PropertyChanged -= PropertyChanged;
            ThermostatLowSetpointReference.PropertyChanged -= PropertyChanged;
            ThermostatAmbientReference.PropertyChanged -= PropertyChanged;
            ThermostatHumidityAmbientReference.PropertyChanged -= PropertyChanged;
            ThermostatHumidityAmbientReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.TemperatureSetting");

            // The mode list is built only when the bound value is a BOSEnum; otherwise
            // availableThermostatModes is left out.
            if (ThermostatModeReference.Value is BOSEnum enums)
            {
                // Example: status values with texts "Heat", "Cool" and "Off" give
                // ["heat","cool","off"], in the enum's own order.
                List<string> list = [];
                foreach (var key in enums.StatusValues)
                    list.Add(key.Text.ToLower());

                device.Attributes.Add("availableThermostatModes", JToken.FromObject(list.ToArray()));
            }

            // Sent as the enum member name, so the default is "C".
            device.Attributes.Add("thermostatTemperatureUnit", ThermostatTemperatureUnit.ToString());
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // The mode is always reported once the trait is set. Unlike the attribute list, it is
            // not lowercased, so the value's ToString must already match the advertised names.
            AddState(jStates, "thermostatMode", ThermostatModeReference.GetValue().ToString());

            // Each optional reading is added only when its reference is bound. A thermostat bound
            // to a single setpoint therefore omits the high and low keys.
            if (!ThermostatSetpointReference.Empty)
            {
                AddState(jStates, "thermostatTemperatureSetpoint", (double)ThermostatSetpointReference.GetValue());
            }

            if (!ThermostatAmbientReference.Empty)
                AddState(jStates, "thermostatTemperatureAmbient", (double)ThermostatAmbientReference.GetValue());

            if (!ThermostatHighSetpointReference.Empty)
            {
                AddState(jStates, "thermostatTemperatureSetpointHigh", (double)ThermostatHighSetpointReference.GetValue());
            }

            if (!ThermostatLowSetpointReference.Empty)
            {
                AddState(jStates, "thermostatTemperatureSetpointLow", (double)ThermostatLowSetpointReference.GetValue());
            }

            // Humidity is added last and only when bound, as a double read straight from the
            // reference.
            if (!ThermostatHumidityAmbientReference.Empty)
                AddState(jStates, "thermostatHumidityAmbient", (double)ThermostatHumidityAmbientReference.GetValue());
        }

        /// <summary>
        /// Only the mode reference decides whether the trait is published; every setpoint and
        /// reading is optional.
        /// </summary>
        public override bool IsSet() => !ThermostatModeReference.Empty;

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.ThermostatTemperatureSetpoint")
            {
                // The parameter is parsed before the Empty check, so a missing value throws
                // instead of returning ERROR.
                var thermostatTemperatureSetpoint = command.Params["thermostatTemperatureSetpoint"].ToObject<double>();

                if (ThermostatSetpointReference.Empty)
                    return ExecuteStateEnum.ERROR;

                ThermostatSetpointReference.SetReferenceValue(thermostatTemperatureSetpoint);
            }
            else if (command.Command == "action.devices.commands.ThermostatTemperatureSetRange")
            {
                // Both bounds are parsed first, and both references are checked before either is
                // written. If either reference is unbound, neither is changed.
                var thermostatTemperatureSetpointHigh = command.Params["thermostatTemperatureSetpointHigh"].ToObject<double>();
                var thermostatTemperatureSetpointLow = command.Params["thermostatTemperatureSetpointLow"].ToObject<double>();

                if (ThermostatHighSetpointReference.Empty)
                    return ExecuteStateEnum.ERROR;

                if (ThermostatLowSetpointReference.Empty)
                    return ExecuteStateEnum.ERROR;

                // High is written before low, and neither write's result is checked, so this
                // branch reports SUCCESS whatever the writes return.
                ThermostatHighSetpointReference.SetReferenceValue(thermostatTemperatureSetpointHigh);
                ThermostatLowSetpointReference.SetReferenceValue(thermostatTemperatureSetpointLow);
            }
            else if (command.Command == "action.devices.commands.ThermostatSetMode")
            {
                // The raw mode string is passed to SetReferenceValue unchanged; it is not matched
                // here against availableThermostatModes.
                var thermostatMode = command.Params["thermostatMode"].ToObject<string>();

                if (ThermostatModeReference.Empty)
                    return ExecuteStateEnum.ERROR;

                ThermostatModeReference.SetReferenceValue(thermostatMode);
            }

            // Unmatched command names also land here and report SUCCESS.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => [
            "action.devices.commands.ThermostatTemperatureSetpoint",
            "action.devices.commands.ThermostatTemperatureSetRange",
            "action.devices.commands.ThermostatSetMode"
        ];
    }
}

/*
 * Exposes a device's target temperature as a temperature-control trait. It has a required setpoint
 * reference, an optional ambient reference, and fixed range, step and display-unit settings. The
 * trait is set only while the setpoint reference is not Empty; otherwise GetAttributes and
 * GetStates add nothing. GetAttributes publishes the range, the optional step and the unit, and
 * GetStates reads the current setpoint and ambient values. FulfillCommand writes a requested
 * temperature back through the setpoint reference and returns that write's own result.
 * OnStartAsync and OnStopAsync attach and detach PropertyChanged on the two references.
 */
using BOSCommon.Object.Attributes;
using SollaRex.Common.Attributes;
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
    public class TemperatureControlTrait : TraitBase
    {
        /// <summary>
        /// The defaults give a 20 to 300 °C range and a step of 0.0, which GetAttributes treats as
        /// no step at all.
        /// </summary>
        public TemperatureControlTrait() : base()
        {
            MinThresholdCelsius = 20;
            MaxThresholdCelsius = 300;
            TemperatureStepCelsius = 0.0;
            TemperatureUnitForUx = TemperatureUnitEnum.C;
            TemperatureSetpointCelsiusReference = new GoogleValueDouble();
            TemperatureAmbientCelsiusReference = new GoogleValueDouble();
        }

        /// <summary>
        /// Creates no reference objects and sets no defaults; the properties hold whatever
        /// base(info, contex) leaves in them.
        /// </summary>
        public TemperatureControlTrait(SerializationInfo info, StreamingContext contex)
           : base(info, contex)
        {

        }

        [SettingInfo(
            DisplayName = "Temperature Setpoint",
            Description = "Required. The current temperature setpoint, in Celsius.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble TemperatureSetpointCelsiusReference
        {
            get => field;
            // Raises OnPropertyChanged on every assignment, even when the same object is assigned
            // again.
            set
            {
                field = value;
                OnPropertyChanged(nameof(TemperatureSetpointCelsiusReference));
            }
        }

        [SettingInfo(
            DisplayName = "Temperature Ambient",
            Description = "Optional. The currently observed temperature, in Celsius.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib"
        )]
        public GoogleValueDouble TemperatureAmbientCelsiusReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(TemperatureAmbientCelsiusReference));
            }
        }

        [SettingInfo(
            DisplayName = "Min Treshold Temperature",
            Description = "Minimum temperature for the range, in Celsius."
        )]
        public double MinThresholdCelsius
        {
            get => field;
            // The value is stored as given; nothing here checks that the minimum stays below the
            // maximum or clamps the setpoint to the range.
            set
            {
                field = value;
                OnPropertyChanged(nameof(MinThresholdCelsius));
            }
        }

        [SettingInfo(
            DisplayName = "Max Treshold Temperature",
            Description = "Maximum temperature for the range, in Celsius."
        )]
        public double MaxThresholdCelsius
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(MaxThresholdCelsius));
            }
        }

        [SettingInfo(
            DisplayName = "Temperature Step",
            Description = "Optional. Specifies the relative temperature step. For example, this might be 5 degrees on an oven or 1 degree on a kettle."
        )]
        public double TemperatureStepCelsius
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(TemperatureStepCelsius));
            }
        }

        [SettingInfo(
            DisplayName = "Temperature Unit For User",
            Description = "This unit will be used in responses to the user."
        )]
        public TemperatureUnitEnum TemperatureUnitForUx
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(TemperatureUnitForUx));
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The handler is attached after the base start finishes. OnStopAsync detaches it from
            // whichever objects the properties hold at that time, so the references should stay
            // the same objects while started.
            TemperatureSetpointCelsiusReference.PropertyChanged += PropertyChanged;
            TemperatureAmbientCelsiusReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            TemperatureSetpointCelsiusReference.PropertyChanged -= PropertyChanged;
            TemperatureAmbientCelsiusReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.TemperatureControl");

            // The range is serialized with JToken.FromObject, so its JSON shape comes from
            // TemperatureRange. With the defaults it carries 20 and 300.
            TemperatureRange tr = new(MinThresholdCelsius, MaxThresholdCelsius);
            device.Attributes.Add("temperatureRange", JToken.FromObject(tr));

            // Example: a step of 5.0 adds temperatureStepCelsius = 5. A step of 0.0 or a negative
            // step leaves the attribute out.
            if (TemperatureStepCelsius > 0.0)
                device.Attributes.Add("temperatureStepCelsius", TemperatureStepCelsius);
            // ToString yields the enum member name, so TemperatureUnitEnum.C is sent as "C".
            device.Attributes.Add("temperatureUnitForUX", JToken.FromObject(TemperatureUnitForUx.ToString()));
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // The setpoint is always reported once the trait is set, and its value is unboxed
            // directly as a double.
            AddState(jStates, "temperatureSetpointCelsius", (double)TemperatureSetpointCelsiusReference.GetValue());

            // The ambient reading is optional and is added only when its reference is bound.
            if (!TemperatureAmbientCelsiusReference.Empty)
                AddState(jStates, "temperatureAmbientCelsius", (double)TemperatureAmbientCelsiusReference.GetValue());
        }

        public override bool IsSet() => !TemperatureSetpointCelsiusReference.Empty;

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.SetTemperature")
            {
                // A missing temperature parameter throws here. Otherwise the write's
                // ExecuteStateEnum becomes the command result, whereas the start/stop and
                // thermostat traits ignore their writes' results.
                var temperature = command.Params["temperature"].ToObject<double>();

                return TemperatureSetpointCelsiusReference.SetReferenceValue(temperature);
            }

            // Any other command name falls through to SUCCESS without touching a reference.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => [
            "action.devices.commands.SetTemperature"
        ];
    }
}

/*
 * Exposes humidity control to the Google smart-home HumiditySetting trait from two optional
 * integer references, a setpoint and an ambient reading; IsSet needs at least one of them bound.
 * GetAttributes marks the device query-only when only the ambient reading is bound, command-only
 * when only the setpoint is bound, and adds neither flag when both are bound. GetStates reports
 * whichever values are bound. FulfillCommand changes only the setpoint and answers ERROR when that
 * reference is unbound. Start and stop attach and detach the inherited PropertyChanged handler on
 * both references.
 */
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits;

/// <summary>
/// https://developers.google.com/assistant/smarthome/traits/humiditysetting
/// </summary>
[Serializable]
public class HumiditySettingTrait : TraitBase
{
    private GoogleValueInteger _humiditySetpointReference;
    private GoogleValueInteger _ambientHumidityReference;

    public HumiditySettingTrait()
    {
        HumiditySetpointReference = new();
        AmbientHumidityReference = new();
    }

    public HumiditySettingTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo("Humidity Setpoint", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
    public GoogleValueInteger HumiditySetpointReference
    {
        get => _humiditySetpointReference;
        set
        {
            _humiditySetpointReference = value;
            OnPropertyChanged(nameof(HumiditySetpointReference));
        }
    }

    [SettingInfo("Ambient Humidity", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
    public GoogleValueInteger AmbientHumidityReference
    {
        get => _ambientHumidityReference;
        set
        {
            _ambientHumidityReference = value;
            OnPropertyChanged(nameof(AmbientHumidityReference));
        }
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        HumiditySetpointReference.PropertyChanged += PropertyChanged;
        AmbientHumidityReference.PropertyChanged += PropertyChanged;
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        HumiditySetpointReference.PropertyChanged -= PropertyChanged;
        AmbientHumidityReference.PropertyChanged -= PropertyChanged;
    }

    public override void GetAttributes(GoogleDevice device)
    {
        if (!IsSet())
        {
            return;
        }

        device.Traits.Add("action.devices.traits.HumiditySetting");
        // The early return keeps the two flags mutually exclusive. Because IsSet has already ruled
        // out both references being empty, the three remaining combinations map to query-only,
        // command-only and neither flag.
        if (HumiditySetpointReference.Empty && !AmbientHumidityReference.Empty)
        {
            device.Attributes.Add("queryOnlyHumiditySetting", true);
            return;
        }

        if (!HumiditySetpointReference.Empty && AmbientHumidityReference.Empty)
        {
            device.Attributes.Add("commandOnlyHumiditySetting", true);
        }
    }

    public override void GetStates(JObject jStates)
    {
        if (!IsSet())
        {
            return;
        }

        // Each state is added on its own, so a query-only device reports only ambient humidity and
        // a command-only device reports only the setpoint.
        if (!HumiditySetpointReference.Empty)
        {
            AddState(jStates, "humiditySetpointPercent", (int)HumiditySetpointReference.GetValue());
        }

        if (!AmbientHumidityReference.Empty)
        {
            AddState(jStates, "humidityAmbientPercent", (int)AmbientHumidityReference.GetValue());
        }
    }

    public override bool IsSet()
    {
        if (HumiditySetpointReference.Empty && AmbientHumidityReference.Empty)
        {
            return false;
        }

        return true;
    }

    protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
    {
        // This check runs before the command is inspected, so a device without a bound setpoint
        // answers ERROR to both supported commands.
        if (HumiditySetpointReference.Empty)
        {
            return ExecuteStateEnum.ERROR;
        }
        if (command.Command == "action.devices.commands.SetHumidity")
        {
            int lHumidity = command.Params["humidity"].ToObject<int>();

            HumiditySetpointReference.SetReferenceValue(lHumidity);
        }
        else if (command.Command == "action.devices.commands.HumidityRelative")
        {
            // The step defaults to 0, which leaves the setpoint unchanged when neither parameter
            // is present. When both parameters are present, the weight is read second, so its
            // value is the one used.
            int iRelative = 0;
            if (command.Params.ContainsKey("humidityRelativePercent"))
            {
                iRelative = command.Params["humidityRelativePercent"].ToObject<int>();
            }
            if (command.Params.ContainsKey("humidityRelativeWeight"))
            {
                iRelative = command.Params["humidityRelativeWeight"].ToObject<int>();
            }

            // The new setpoint is the current value plus the step, and nothing here clamps the
            // sum. For example, a current value of 40 with humidityRelativePercent 5 writes 45,
            // and with -50 writes -10.
            var lHumidity = (int)HumiditySetpointReference.GetValue();
            HumiditySetpointReference.SetReferenceValue(lHumidity + iRelative);
        }

        return ExecuteStateEnum.SUCCESS;
    }

    protected override List<string> SupportedCommands =>
    [
        "action.devices.commands.SetHumidity",
        "action.devices.commands.HumidityRelative"
    ];
}

/*
 * Exposes locate and stop-locating actions to the Google smart-home Locator trait through two
 * function references, and IsSet requires only the locate function to be bound. The trait reports
 * no state, so GetStates adds nothing and no start or stop handlers are attached. Each Locate
 * command runs exactly one of the two functions.
 */
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits;

/// <summary>
/// https://developers.google.com/assistant/smarthome/traits/locator
/// </summary>
[Serializable]
public class LocatorTrait : TraitBase
{
    private FunctionReference _locateFunctionReference;
    private FunctionReference _stopLocatingFunctionReference;

    public LocatorTrait()
    {
        LocateFunctionReference = new FunctionReference();
        StopLocatingFunctionReference = new FunctionReference();
    }

    public LocatorTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo("Locate")]
    public FunctionReference LocateFunctionReference
    {
        get => _locateFunctionReference;
        set
        {
            _locateFunctionReference = value;
            OnPropertyChanged(nameof(LocateFunctionReference));
        }
    }

    [SettingInfo("Stop Locating", "[Optional]")]
    public FunctionReference StopLocatingFunctionReference
    {
        get => _stopLocatingFunctionReference;
        set
        {
            _stopLocatingFunctionReference = value;
            OnPropertyChanged(nameof(StopLocatingFunctionReference));
        }
    }

    public override void GetAttributes(GoogleDevice device)
    {
        if (!IsSet())
        {
            return;
        }

        device.Traits.Add("action.devices.traits.Locator");
    }

    public override void GetStates(JObject jStates)
    {
    }

    public override bool IsSet()
    {
        if (LocateFunctionReference.Empty)
        {
            return false;
        }

        return true;
    }

    protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
    {
        if (command.Command == "action.devices.commands.Locate")
        {
            // A Locate carrying silence set to true runs the stop function instead of the locate
            // function and returns at once. A missing silence parameter, or silence set to false,
            // falls through to locating.
            if (command.Params.ContainsKey("silence"))
            {
                var lSilent = command.Params["silence"].ToObject<bool>();
                if (lSilent)
                {
                    StopLocatingFunctionReference.ExecuteFunctionNewThread();
                    return ExecuteStateEnum.SUCCESS;
                }
            }
            LocateFunctionReference.ExecuteFunctionNewThread();
        }

        // SUCCESS is returned without checking any result of the function call; for any other
        // command, nothing runs.
        return ExecuteStateEnum.SUCCESS;
    }

    protected override List<string> SupportedCommands =>
    [
        "action.devices.commands.Locate"
    ];
}

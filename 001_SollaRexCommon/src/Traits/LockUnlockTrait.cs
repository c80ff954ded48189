/*
 * Exposes a lock to the Google smart-home LockUnlock trait through one boolean reference, which
 * IsSet requires to be bound before any attribute or state is produced. The only attribute is the
 * trait name. GetStates reports the boolean as isLocked, and FulfillCommand writes the requested
 * lock flag back.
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
/// https://developers.google.com/assistant/smarthome/traits/lockunlock
/// </summary>
[Serializable]
public class LockUnlockTrait : TraitBase
{
    private GoogleValueBoolean _lockedReference;

    public LockUnlockTrait()
    {
        LockedReference = new GoogleValueBoolean();
    }

    public LockUnlockTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo("Locked", "Indicates whether the device is currently locked.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
    public GoogleValueBoolean LockedReference
    {
        get => _lockedReference;
        set
        {
            _lockedReference = value;
            OnPropertyChanged(nameof(LockedReference));
        }
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // The handler is attached on start and removed on stop, so each start must be matched by a
        // stop or subscriptions stack up.
        LockedReference.PropertyChanged += PropertyChanged;
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        LockedReference.PropertyChanged -= PropertyChanged;
    }

    public override void GetAttributes(GoogleDevice device)
    {
        if (!IsSet())
        {
            return;
        }

        device.Traits.Add("action.devices.traits.LockUnlock");
    }

    public override void GetStates(JObject jStates)
    {
        if (!IsSet())
        {
            return;
        }
        AddState(jStates, "isLocked", (bool)LockedReference.GetValue());
    }

    public override bool IsSet()
    {
        if (LockedReference.Empty)
        {
            return false;
        }

        return true;
    }

    protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
    {
        if (command.Command == "action.devices.commands.LockUnlock")
        {
            bool bLocked = command.Params["lock"].ToObject<bool>();
            // Unlike the Fill and HumiditySetting traits, this one returns the result of
            // SetReferenceValue, so whatever state the write reports reaches the caller. Only
            // commands other than LockUnlock get a fixed SUCCESS.
            return LockedReference.SetReferenceValue(bLocked);
        }

        return ExecuteStateEnum.SUCCESS;
    }

    protected override List<string> SupportedCommands =>
    [
        "action.devices.commands.LockUnlock"
    ];
}

/*
 * Models a lock as a node with two required characteristics, current state and target state, both
 * editable as node settings. OnCreate creates them with Iids 9 and 10, OnStartAsync appends them
 * to ReferenceList, and GetAccessoryData returns the base accessory with one HAPService over that
 * list, or null until both states hold a value.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System.Runtime.Serialization;

namespace ZalraNor.Devices;

/// <summary>
/// Represents a Lock Mechanism.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Lock Mechanism", Icon = "LockMechanism.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class LockMechanism : HAPDevice
{
    /// <summary>
    /// Both fields are mandatory for the accessory check, unlike the sensors where only one
    /// reference gates output.
    /// </summary>
    private LockCurrentState _lockCurrentStateReference;
    private LockTargetState _lockTargetStateReference;

    /// <summary>
    /// Lock Current State <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Lock Current State", Category = "	Required",
        Description =
            "The current state of the physical security mechanism. Minimum value is 0, maximum value is 3. Meaning of values:\r\n0 - Unsecured\r\n1 - Secured\r\n2 - Jammed\r\n3 - Unknown")]
    public LockCurrentState LockCurrentStateReference
    {
        get => _lockCurrentStateReference;
        set
        {
            _lockCurrentStateReference = value;
            // The literal must track the property name for change listeners to match.
            OnPropertyChanged("LockCurrentStateReference");
        }
    }

    /// <summary>
    /// Lock Target State <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Lock Target State", Category = "	Required",
        Description =
            "The target state of the physical security mechanism. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Unsecured\r\n1 - Secured")]
    public LockTargetState LockTargetStateReference
    {
        get => _lockTargetStateReference;
        set
        {
            _lockTargetStateReference = value;
            OnPropertyChanged("LockTargetStateReference");
        }
    }

    /// <summary>
    /// New lock node. Both references stay null until OnCreate.
    /// </summary>
    public LockMechanism()
    {
    }

    /// <summary>
    /// Restoring constructor. It forwards to the base and builds nothing here.
    /// </summary>
    public LockMechanism(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        base.OnCreate();
        LockCurrentStateReference = new LockCurrentState();
        LockTargetStateReference = new LockTargetState();
        // The current state is numbered before the target state, the same order they are appended
        // in OnStartAsync.
        LockCurrentStateReference.Iid = 9;
        LockTargetStateReference.Iid = 10;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // Appended after the base start, current state first.
        ReferenceList.Add(LockCurrentStateReference);
        ReferenceList.Add(LockTargetStateReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // Both must be set. For example, a known current state with no target state still returns
        // null.
        if (LockCurrentStateReference.IsSet() == false ||
            LockTargetStateReference.IsSet() == false)
        {
            return null;
        }

        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // A single service carries both lock states from ReferenceList.
        var service = new HAPService("45", 8, ReferenceList);
        accessory.Services.Add(service);

        return accessory;
    }
}

/*
 * Models a battery as a HAP accessory with three required characteristics: level, charging state
 * and low-battery status. OnCreate creates them and gives them Iids 0x9 to 0xB. OnStartAsync adds
 * them to ReferenceList after the base start. GetAccessoryData returns null until all three report
 * IsSet(); once they do, it adds one service holding the list to the base accessory.
 */
#region

using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

#endregion

namespace ZalraNor.Devices;

[Serializable]
[NodeInfo(DisplayName = "Battery", Icon = "Battery.svg", Parents =
    "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class Battery : HAPDevice
{
    private BatteryLevel _batteryLevelReference;
    private ChargingState _chargingStateReference;
    private StatusLowBattery _statusLowBatteryReference;

    public Battery()
    {
    }

    public Battery(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// All three settings are in the \tRequired category, and GetAccessoryData checks each of them;
    /// there is no optional characteristic here.
    /// </summary>
    [NodeSetting(DisplayName = "Battery Level", Category = "\tRequired",
        Description = "This characteristic describes the current level of the battery. Minimum value is 0, maximum value is 100.")]
    public BatteryLevel BatteryLevelReference
    {
        get => _batteryLevelReference;
        set
        {
            // The setter has no equality check, so every assignment raises the notification.
            _batteryLevelReference = value;
            OnPropertyChanged(nameof(BatteryLevelReference));
        }
    }

    [NodeSetting(DisplayName = "Charging State", Category = "\tRequired",
        Description = "This characteristic describes the charging state of a battery. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Not Charging\r\n1 - Charging\r\n2 - Not Chargeable")]
    public ChargingState ChargingStateReference
    {
        get => _chargingStateReference;
        set
        {
            _chargingStateReference = value;
            OnPropertyChanged(nameof(ChargingStateReference));
        }
    }

    [NodeSetting(DisplayName = "Status Low Battery", Category = "\tRequired",
        Description = "This characteristic describes battery status. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
    public StatusLowBattery StatusLowBatteryReference
    {
        get => _statusLowBatteryReference;
        set
        {
            _statusLowBatteryReference = value;
            OnPropertyChanged(nameof(StatusLowBatteryReference));
        }
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        BatteryLevelReference = new BatteryLevel();
        ChargingStateReference = new ChargingState();
        StatusLowBatteryReference = new StatusLowBattery();

        // The Iids run in sequence from 0x9 to 0xB, above the 0x8 passed to HAPService.
        BatteryLevelReference.Iid = 0x9;
        ChargingStateReference.Iid = 0xA;
        StatusLowBatteryReference.Iid = 0xB;
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        ReferenceList.Add(BatteryLevelReference);
        ReferenceList.Add(ChargingStateReference);
        ReferenceList.Add(StatusLowBatteryReference);
    }

    public override Accessory GetAccessoryData()
    {
        // Example: a battery level that is set while ChargingState is unset makes the condition
        // true, so null is returned and no service is built.
        if (!BatteryLevelReference.IsSet() || !ChargingStateReference.IsSet() || !StatusLowBatteryReference.IsSet())
            return null;

        var result = base.GetAccessoryData();
        if (result == null)
            return null;

        // A null base result has already returned above, so result is non-null here.
        var service = new HAPService("96", 0x8, ReferenceList);
        result.Services.Add(service);

        return result;
    }
}

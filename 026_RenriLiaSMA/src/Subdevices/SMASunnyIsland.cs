/*
 * Exposes one Sunny Island battery inverter under a WebBox as node values for power, battery
 * charge level, voltage and charge mode. GetDataAsync requests the BatSoc, BatVtg, BatChrgOp and
 * Pac channels for DeviceKey through the parent's JSON-RPC client. The WebBox hands the response
 * back by key to FillData, which parses it and assigns the four values together.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SMA.Common;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.SMA.Subdevices;

[Serializable]
[NodeInfo(DisplayName = "SMA Sunny Island", Icon = "SunnyIsland.svg", Info = "This component displayes data from Sunny Island devices.", Description = "This component displayes data from Sunny Island devices. You have to enter the device key in order to work.", Parents = "RenriLia.SMA.SMAWebBox, RenriLia.SMA", DefaultTemplate = "SunnyIsland")]
public class SMASunnyIsland : SMASubdevice {

    public SMASunnyIsland() : base() { }
    public SMASunnyIsland(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    [NodeValue(DisplayName = "Power", Description = "The current power of the Sunny Island device in kW.", Template = "Power [W]", ReadOnly = true)]
    public double Power {
        get => _Power;
        set { _Power = value; OnPropertyChanged(nameof(Power)); }
    }
    private double _Power;

    [NodeValue(DisplayName = "Battery Charge Level", Description = "Current battery charge level of the Sunny Island device.", Template = "Percent [%]", ReadOnly = true)]
    public double BatteryChargeLevel {
        get => _BatteryChargeLevel;
        set { _BatteryChargeLevel = value; OnPropertyChanged(nameof(BatteryChargeLevel)); }
    }
    private double _BatteryChargeLevel;

    [NodeValue(DisplayName = "Battery Voltage", Description = "Current battery voltage of the Sunny Island device.", Template = "Voltage [V]", ReadOnly = true)]
    public double BatteryVoltage {
        get => _BatteryVoltage;
        set { _BatteryVoltage = value; OnPropertyChanged(nameof(BatteryVoltage)); }
    }
    private double _BatteryVoltage;

    [NodeValue(DisplayName = "Battery Charge Mode", Description = "Battery charge mode of the Sunny Island device.", ReadOnly = true)]
    public string BatteryChargeMode {
        get => _BatteryChargeMode;
        set { _BatteryChargeMode = value; OnPropertyChanged(nameof(BatteryChargeMode)); }
    }
    private string _BatteryChargeMode;

    protected override void OnInit() {
        base.OnInit();
        Init2();
    }

    public override void FillData(object data) {
        SMASunnyIslandProperties properties = Sma.SMADriver.JsonRpc.ParseSunnyIslandOverview(data);
        // A null parse result leaves the previous readings in place; this happens when the
        // response is not an object or has no devices array. Channels missing from a valid
        // response take whatever the new properties object holds.
        if (properties != null) {
            Power = properties.Power;
            BatteryChargeLevel = properties.BatteryChargeLevel;
            BatteryChargeMode = properties.BatteryChargeMode;
            BatteryVoltage = properties.BatteryVoltage;
        }
    }

    public override async Task GetDataAsync() {
        // The request goes out on every refresh, whatever Enabled holds, and the response is then
        // routed by key to FillData.
        await Sma.SMADriver.JsonRpc.RequestSunnyIslandOverviewAsync(DeviceKey);
    }
}

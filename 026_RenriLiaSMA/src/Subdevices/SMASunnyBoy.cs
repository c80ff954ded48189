/*
 * Exposes one Sunny Boy inverter under a WebBox as node values for power, total energy and
 * operating mode. On each refresh, GetDataAsync asks the parent's JSON-RPC client for the Pac,
 * Status and E-Total channels of DeviceKey. The WebBox then routes the response back by key into
 * FillData, which parses it and copies the values.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SMA.Common;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.SMA.Subdevices;

[Serializable]
[NodeInfo(DisplayName = "SMA Sunny Boy", Icon = "SunnyBoy.svg", Info = "This component displayes data from Sunny Boy devices.", Description = "This component displayes data from Sunny Boy devices. You have to enter the device key in order to work.", Parents =  "RenriLia.SMA.SMAWebBox, RenriLia.SMA", DefaultTemplate = "SunnyBoy")]
public class SMASunnyBoy : SMASubdevice {

    public SMASunnyBoy() : base() { }
    public SMASunnyBoy(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    [NodeValue(DisplayName = "Power", Description = "The current power of the Sunny Boy device in W.", Template = "Power [W]", ReadOnly = true)]
    public double Power {
        get => _Power;
        set { _Power = value; OnPropertyChanged(nameof(Power)); }
    }
    private double _Power;

    [NodeValue(DisplayName = "Energy Total", Description = "Total energy in kWh.", Template = "Energy [kWh]", ReadOnly = true)]
    public double EnergyTotal {
        get => mEnergyTotal;
        set { mEnergyTotal = value; OnPropertyChanged(nameof(EnergyTotal)); }
    }
    private double mEnergyTotal;

    [NodeValue(DisplayName = "Operating Mode", Description = "Operating mode of the Sunny Boy device.", ReadOnly = true)]
    public string OperatingMode {
        get => _OperatingMode;
        set { _OperatingMode = value; OnPropertyChanged(nameof(OperatingMode)); }
    }
    private string _OperatingMode;

    protected override void OnInit() {
        base.OnInit();
        Init2();
    }

    public override async Task GetDataAsync() {
        // Disabled instances send no request during a refresh, so their values keep the last
        // filled readings.
        if (Enabled) {
            await Sma.SMADriver.JsonRpc.RequestSunnyBoyOverviewAsync(DeviceKey);
        }
    }

    public override void FillData(object data) {
        SMASunnyBoyProperties properties = Sma.SMADriver.JsonRpc.ParseSunnyBoyOverview(data);
        // A null parse result leaves all three values untouched; this happens when the response is
        // not an object or lacks a devices array. The Status channel lands in OperatingMode.
        if (properties != null) {
            Power  = properties.Power;
            EnergyTotal = properties.EnergyTotal;
            OperatingMode = properties.Status;
        }
    }
}

/*
 * Represents a Sunny WebBox as a configurable node that owns the driver and holds the plant-level
 * readings. OnInit builds the driver from the IP and Password settings, and the driver's timer
 * then calls RefreshAsync, which asks each descendant subdevice in turn to request its data.
 * Responses return through UpdateDeviceData, which routes them by device key to each subdevice's
 * FillData. UpdatePlantData parses the plant overview into Power, DailyYield and TotalYield.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SMA.Common;
using RenriLia.SMA.Driver;
using RenriLia.SMA.Subdevices;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenriLia.SMA;

[Serializable]
[NodeInfo(DisplayName = "SMA", Icon = "SMA.svg", Info = "Driver for Sunny WebBox from SMA.", Parents = "DorroFen.Devices, DorroFen", DefaultTemplate = "SMA", InDevelopment = true)]
public class SMAWebBox : NodeBaseDevice {

    /// <summary>
    /// Evaluated on each access by asking the host for descendants of this type.
    /// </summary>
    public IEnumerable<SMASubdevice> Subdevices => Host.GetDescendantsNodeObjectsOfType<SMASubdevice>();

    public IEnumerable<SMASunnyBoy> SunnyBoys => Host.GetDescendantsNodeObjectsOfType<SMASunnyBoy>();

    public IEnumerable<SMASunnyIsland> SunnyIslands => Host.GetDescendantsNodeObjectsOfType<SMASunnyIsland>();

    private double mDailyYield;

    private double mTotalYield;

    private int mRefreshTime;

    public SMAWebBoxDriver SMADriver;

    public override IDriver Driver => SMADriver;

    public SMAWebBox() : base() { }
    public SMAWebBox(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    protected override void OnCreate() {
        base.OnCreate();
        IP = "";
        RefreshTime = 15000;
    }
        
    [NodeSetting(DisplayName = "Password", PasswordField = true, Description = "Password for accessing the interface.")]
    public string Password {
        get => _Password;
        set { _Password = value; OnPropertyChanged(nameof(Password)); }
    }
    private string _Password;

    [NodeSetting(DisplayName = "IP", Validator = "Common.IPAddressValidator", Description = "IP address of Sunny WebBox.")]
    public string IP {
        get => _IP;
        set { _IP = value; OnPropertyChanged(nameof(IP)); }
    }
    private string _IP;

    [NodeSetting(DisplayName = "Refresh Time", Description = "Interval for pooling data.")]
    public int RefreshTime {
        get => mRefreshTime;
        set {
            // Values of 1000 or below are stored as 0, so 15000 stays 15000 while 1000 or 500
            // become 0. The driver uses this value as its refresh timer interval.
            mRefreshTime = value > 1000 ? value : 0;
            OnPropertyChanged(nameof(RefreshTime));
        }
    }

    [NodeSetting(DisplayName = "Devices", Category = "Configuration", Editor = "Devices.SMA.SMAWebBoxImport")]
    public string Devices => "Get connected devices";

    [NodeValue(DisplayName = "Power", Description = "The power of the WebBox.", Template = "Power [W]", ReadOnly = true)]
    public double Power {
        get => _Power;
        set { _Power = value; OnPropertyChanged(nameof(Power)); }
    }
    private double _Power;

    [NodeValue(DisplayName = "Daily Yield", Description = "Daily yield in kWh.", Template = "Energy [kWh]", ReadOnly = true)]
    public double DailyYield {
        get => _DailyYield;
        set { _DailyYield = value; OnPropertyChanged(nameof(DailyYield)); }
    }
    private double _DailyYield;

    [NodeValue(DisplayName = "Total Yield", Description = "Total yield in kWh.", Template = "Energy [kWh]", ReadOnly = true)]
    public double TotalYield {
        get => _TotalYield;
        set { _TotalYield = value; OnPropertyChanged(nameof(TotalYield)); }
    }
    private double _TotalYield;

    protected override void OnInit() {
        base.OnInit();
        // The driver takes the IP and Password values current at this point. Its BaseUri, by
        // contrast, reads IP from this node each time.
        SMADriver = new SMAWebBoxDriver(this, IP ,Password);
    }

    public async Task RefreshAsync() {
        // Subdevices are polled one after another and each call is awaited, so one slow request
        // delays the rest of the cycle.
        foreach (var subdevice in Subdevices) {
            await subdevice.GetDataAsync();
        }
    }

    public void UpdateDeviceData(object data, string deviceKey) {
        foreach (var subdevice in Subdevices) {
            // Every subdevice whose key matches receives the data, so subdevices with duplicate
            // keys each get the same response.
            if (subdevice.DeviceKey == deviceKey) {
                subdevice.FillData(data);
            }
        }
    }
    public bool UpdatePlantData(object data) {
        SMAWebBoxProperties properties = SMADriver.JsonRpc.ParsePlantOverview(data);
        // A null result means the data was not a JSON object or had no overview array. In that
        // case the current readings are left unchanged.
        if (properties != null) {
            Power = properties.Power;
            DailyYield = properties.DailyYield;
            TotalYield = properties.TotalYield;
            return true;
        }
        else {
            return false;
        }
    }

    [NodeFunction(Hidden = true)]
    public object Call(string function) {
        return SMADriver.CallAsync(function);
    }
}

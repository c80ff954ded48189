using System;
using System.Collections;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.EnOcean.Common;
using RenriLia.EnOcean.Driver;

namespace RenriLia.EnOcean
{
  /// <summary>
  /// Root node of one EnOcean IP gateway: it owns the TCP driver, sends the devices' commands and
  /// hands every received telegram to the devices beneath it as a Hashtable (see EnOceanDriver).
  /// </summary>
  [Serializable]
  [NodeInfo(DisplayName = "EnOcean BB IP Gateway", Icon = "EnOcean.svg", Info = "EnOcean IP gateway for EnOcean switches, sensors and actuators.",
            Parents = "DorroFen.Devices, DorroFen")]
  public class EnOceanBBIPGateway : NodeBaseDeviceDemo
  {
    private string mIP;
    private int mPort;

    [NonSerialized]
    private EnOceanDriver mDriver;

    /// <summary>A telegram received from the EnOcean network (or the virtual reply to a sent command).</summary>
    public delegate void DataReceivedDelegate(Hashtable data);

    [field: NonSerialized]
    public event DataReceivedDelegate DataReceived;

    public EnOceanBBIPGateway() { }
    public EnOceanBBIPGateway(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    [NodeSetting(DisplayName = "IP", Validator = "Common.IPAddressValidator", Description = "IP address of the EnOcean gateway.")]
    public string IP
    {
      get => mIP;
      set
      {
        mIP = value;
        OnPropertyChanged("IP");
      }
    }

    [NodeSetting(DisplayName = "Port", Description = "TCP port of the EnOcean gateway.")]
    public int Port
    {
      get => mPort;
      set
      {
        mPort = value;
        OnPropertyChanged("Port");
      }
    }

    public override IDriver Driver => mDriver;

    protected override void OnCreate()
    {
      base.OnCreate();
      IP = "";
      Port = 2000;
    }

    protected override void OnInit()
    {
      base.OnInit();
      mDriver = new EnOceanDriver(this);
    }

    /// <summary>Queues a command for the gateway; refused while the gateway is not connected.</summary>
    public void SendCommand(EnOceanCommand command)
    {
      if(Connected)
      {
        mDriver.SendCommand(command);
        return;
      }

      throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
    }

    /// <summary>Hands a telegram to every device that listens.</summary>
    internal void OnDataReceived(Hashtable data)
    {
      DataReceived?.Invoke(data);
    }
  }
}

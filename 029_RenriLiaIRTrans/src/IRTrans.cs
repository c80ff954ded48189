/*
 * Top node for one IRTrans adapter: it holds the IP, creates the driver in OnInit and routes
 * traffic both ways. Outgoing queue items from IRDevice pass through SendCommand, which queues
 * them only while connected. Incoming receiver reports go through CommandReceived to every
 * IIRCommand node under each IRDevice whose Remote matches.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Exceptions;
using RenriLia.IRTrans.Driver;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Drivers.Common;
using RenriLia.IRTrans.Common;
using RenriLia.IRTrans.Devices;

namespace RenriLia.IRTrans;

[Serializable]
[NodeInfo(DisplayName = "IR Trans", Icon = "IRTrans.svg", Info = "IRTrans driver for IR network adapters. ", Parents = "DorroFen.Devices, DorroFen")]
public class IRTrans : NodeBaseDeviceDemo
{
    private string ip;
    private IRTransDriver mDriver;

    [NodeSetting(DisplayName = "IP", Validator = "Common.IPAddressValidator", Description = "IP address of the IRTrans device.")]
    public string IP
    {
        set
        {
            ip = value;
            OnPropertyChanged("IP");
        }
        get => ip;
    }

    public override IDriver Driver => mDriver;

    public IRTrans()
    {
    }

    public IRTrans(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        IP = "";
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The driver is given the IP value present at this point.
        mDriver = new IRTransDriver(this);
    }

    public void SendCommand(RenriLia.IRTrans.Driver.Common.IRTransQueueItem messageToEmitter)
    {
        if (Connected)
        {
            mDriver.SendCommand(messageToEmitter);
            return;
        }
        // When not connected nothing is queued, and the exception carries this node's path.
        throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
    }
    
    public void CommandReceived(string remote, string command)
    {
        foreach (IRDevice device in Host.GetDescendantsNodeObjectsOfType<IRDevice>())
        {
            // Devices are matched by remote name only, so several devices that share a Remote all
            // receive the command.
            if (device.Remote == remote)
            {
                foreach (NodeBase objectBase in device.Host.GetDescendantsNodeObjectsOfType<NodeBase>())
                {
                    // Each command node decides for itself whether the command name matches.
                    if (objectBase is IIRCommand iIRCommand)
                    {
                        iIRCommand.CommandReceived(command);
                    }
                }
            }
        }
    }
}

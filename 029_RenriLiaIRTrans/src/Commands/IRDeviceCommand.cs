/*
 * Sends one named IR command of the parent device on demand and reports it through the CommandSent
 * value. Run builds an Asnd addressed by the device's Remote and this node's Command. Either the
 * acknowledgement of that Asnd or hearing the same command from the receiver sets CommandSent.
 * Setting it raises a value change with true, while the getter always returns false.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RenriLia.IRTrans.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.IRTrans.Devices;
using RenriLia.IRTrans.Driver.Common;
using RenriLia.IRTrans.Driver.Commands;

namespace RenriLia.IRTrans.Commands;

[Serializable]
[NodeInfo(DisplayName = "Command", Icon = "IRDeviceCommand.svg", Info = "Sends IR code to the controlled device.", Description = "IRDeviceCommand represents the command in IRTrans database. This object has no parameters. The name of the object must match the name ob the command in IR database. Code is sent by calling the Run function from Tasks or Themes. CommandSent value is set to true when command is sent. For example this value can be used in Program task to reset a device state. ", Parents = "RenriLia.IRTrans.Devices.IRDevice, RenriLia.IRTrans")]
public class IRDeviceCommand : NodeBase, IIRCommand
{
    /// <summary>
    /// Set to the node's name in OnInit when it is still null.
    /// </summary>
    private string command;
    private IRDevice mIRDevice;

    [NodeSetting(DisplayName = "Command", Description = "Name of the IR command in database.")]
    public string Command
    {
        set
        {
            command = value;
            OnPropertyChanged("Command");
        }
        get => command;
    }

    [NodeValue(DisplayName = "Command Sent", Description = "CommandSent is toggled to true and back to false when sent IR code is acknowledged by the GC-100 device. This value can be used in a trigger for Program task.")]
    public bool CommandSent
    {
        set
        {
            // Only true raises the value-change event, so triggers see a pulse, and reading the
            // property afterwards still gives false.
            if (value)
                NodeValues.Single(x => x.Name == "CommandSent").ObjectValueChanged(true);
            OnPropertyChanged("CommandSent");
        }
        get => false;
    }

    public IRDeviceCommand()
    {
        Command = null;
    }

    public IRDeviceCommand(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        mIRDevice = (IRDevice) Host.GetParentObject(typeof(IRDevice));
        // Null is the value the parameterless constructor sets; in that case the node name becomes
        // the command name.
        if (Command == null)
        {
            Command = Host.Name;
        }
    }

    [NodeFunction(DisplayName = "Run", Description = "Sends the command defined by the Code property to the GC-100 interface.")]
    public void Run()
    {
        // Demo mode sends nothing and raises no CommandSent.
        if (mIRDevice.DemoMode)
        {
            return;
        }
        var asnd = new Asnd(new ConnectorAddress(mIRDevice.Remote, Command), this, true);
        mIRDevice.Send(asnd);
    }

    public void AckReceived(object stateAfterComplete)
    {
        // Run always queues its Asnd with true, so every acknowledgement pulses CommandSent.
        CommandSent = (bool)stateAfterComplete;
    }

    public void CommandReceived(string command)
    {
        // IRTrans calls this only for commands heard on this device's remote, so a matching name
        // pulses CommandSent.
        if (Command == command)
        {
            CommandSent = true;
        }
    }
}

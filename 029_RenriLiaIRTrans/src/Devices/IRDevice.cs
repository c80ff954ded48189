/*
 * Represents one controlled device under an IRTrans node. It holds the remote name that addresses
 * every child command and forwards their Asnd messages to the parent IRTrans. Settings reads and
 * writes a DeviceStates snapshot of every descendant boolean, list and menu state node, matched by
 * node name, so state can be shown or restored without sending IR. OnInit must run before Send or
 * DemoMode is used, because both go through the parent reference it looks up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RenriLia.IRTrans.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.IRTrans.Commands;
using RenriLia.IRTrans.Driver.Commands;

namespace RenriLia.IRTrans.Devices;

[Serializable]
[NodeInfo(DisplayName = "IR Device", Icon = "IRDevice.svg", Info = "Controls a device with IR codes.", Description = "Different child nodes representing IR commands can be added to the IRDevice object. IRDeviceCommand is used for simple sending of one IR command, while IRDeviceBooleanState, IRDeviceListState and IRDeviceMenuState objects send IR commands depending on internal state. <br><br>A Program Task can be used to send a sequence of IR commands, implement delays between sending or to reset device states.", Controls = "RenriLia.GC100.Controls.DeviceState, RenriLia.GC100", Parents = "RenriLia.IRTrans.IRTrans, RenriLia.IRTrans")]
public class IRDevice : NodeBase
{
    /// <summary>
    /// Set to the node name in OnInit when it is still null.
    /// </summary>
    private string remote;
    private IRTrans mHardwareInterface;

    [NodeSetting(DisplayName = "Remote", Description = "Name of the remote in database.")]
    public string Remote
    {
        set
        {
            remote = value;
            OnPropertyChanged("Remote");
        }
        get => remote;
    }

    public NodeBase HardwarePlugin
    {
        set
        {
            mHardwareInterface = (IRTrans) value;
            OnPropertyChanged("HardwarePlugin");
        }
        get => mHardwareInterface;
    }

    /// <summary>
    /// Reads the parent's demo flag; child nodes check it before sending.
    /// </summary>
    public bool DemoMode => mHardwareInterface.DemoMode;

    public DeviceStates Settings
    {
        set
        {
            DeviceStates deviceSettings = value;
            // Each entry is applied to every descendant whose node name equals CommandName, so
            // nodes that share a name get the same value; entries that name no node are ignored.
            foreach (ValueAndStateClass valueAndStateClass in deviceSettings.ValueAndStateList)
            {
                foreach (NodeBase subObject in Host.GetDescendantsNodeObjectsOfType<NodeBase>())
                {
                    if (subObject.Host.Name != valueAndStateClass.CommandName)
                        continue;

                    switch (subObject)
                    {
                        case IRDeviceBooleanState state1:
                        {
                            // Goes through CurrentState, so no IR is sent; any value other than 1
                            // gives false, so 2 also means off.
                            state1.CurrentState = valueAndStateClass.CurrentState == 1;
                            break;
                        }
                        case IRDeviceListState state2:
                        {
                            // The Mode is written in place on the CurrentState object, and State
                            // and CurrentState changes are then forced explicitly.
                            state2.CurrentState.Mode = valueAndStateClass.CurrentState;
                            state2.Host.ForcePropertyChange("State");
                            state2.Host.ForcePropertyChange("CurrentState");
                            break;
                        }
                        case IRDeviceMenuState state3:
                        {
                            state3.CurrentState.Mode = valueAndStateClass.CurrentState;
                            state3.Host.ForcePropertyChange("State");
                            state3.Host.ForcePropertyChange("CurrentState");
                            break;
                        }
                    }
                }
            }
            OnPropertyChanged("Settings");
        }
        get
        {
            // A new snapshot is built on each read; descendant nodes of other types, such as
            // IRDeviceCommand, are skipped.
            DeviceStates deviceSettings = new DeviceStates();
            foreach (var subObject1 in Host.GetDescendantsNodeObjectsOfType<NodeBase>())
            {
                switch (subObject1)
                {
                    case IRDeviceBooleanState state:
                        {
                            var valueAndStateClass1 = new ValueAndStateClass();
                            // Booleans are stored as 1 or 0 with the state names OFF and ON, so
                            // index 1 means ON.
                            valueAndStateClass1.CurrentState = state.State ? 1 : 0;
                            valueAndStateClass1.CommandName = state.Host.Name;
                            valueAndStateClass1.StateList = new List<string> { "OFF", "ON" };
                            deviceSettings.ValueAndStateList.Add(valueAndStateClass1);
                            break;
                        }
                    case IRDeviceListState state:
                        {
                            var valueAndStateClass = new ValueAndStateClass();
                            valueAndStateClass.CommandName = state.Host.Name;
                            // List and menu nodes store State.Mode as the index and their States
                            // as the names.
                            valueAndStateClass.CurrentState = state.State.Mode;
                            valueAndStateClass.StateList = state.States;
                            deviceSettings.ValueAndStateList.Add(valueAndStateClass);
                            break;
                        }
                    case IRDeviceMenuState state:
                        {
                            var valueAndStateClass = new ValueAndStateClass();
                            valueAndStateClass.CommandName = state.Host.Name;
                            valueAndStateClass.CurrentState = state.State.Mode;
                            valueAndStateClass.StateList = state.States;
                            deviceSettings.ValueAndStateList.Add(valueAndStateClass);
                            break;
                        }
                }
            }
            return deviceSettings;
        }
    }

    public IRDevice()
    {
        Remote = null;
    }

    public IRDevice(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        // An IRTrans ancestor is required; every Send goes to it.
        mHardwareInterface = (IRTrans)Host.GetParentObject(typeof(IRTrans));
        if (Remote == null)
        {
            Remote = Host.Name;
        }
    }

    public void Send(Asnd code)
    {
        // IRTrans.SendCommand throws NotConnectedException when the adapter is not connected, so
        // callers of Send can receive that exception.
        mHardwareInterface.SendCommand(code);
    }
}

/*
 * Represents one IR-controlled device under a GC100 driver node. Its state and command child nodes
 * send codes through Send, which forwards to the driver. GetStates snapshots every boolean, list
 * and menu state descendant into a DeviceStates. SetStates writes such a snapshot back by node
 * name through the CurrentState path, without sending IR codes. DemoMode is read from the parent
 * driver on each access.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Commands;
using RenriLia.GC100.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenriLia.GC100.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "IR Device", Icon = "IRDevice.svg", Info = "Controls a device with IR codes.", Description = "Different child nodes representing IR codes can be added to the IRDevice object. IRDeviceCommand is used for simple sending of one IR code, while IRDeviceBooleanState, IRDeviceListState and IRDeviceMenuState objects send IR codes depending on internal state. <br><br>Note that IR communication is one way only. Internal states of IRDeviceBooleanState, IRDeviceListState and IRDeviceMenuState objects can be incorrect if the device is operated by GC-100 and a classic remote control at the same time. DeviceState user interface can be used to synchronize the device states through bOS Client.<br><br>A Program Task can be used to send a sequence of IR codes, implement delays between sending or to reset device states.", Controls = @"RenriLia.GC100.Controls.DeviceState, RenriLia.GC100", Parents = @"RenriLia.GC100.GC100, RenriLia.GC100", ConfigStrip = @"Devices.GC100.DeviceStrip")]
	public class IRDevice : GCDeviceBase
    {
        #region Initialization
        public IRDevice() { }

        public IRDevice(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Read from the parent GC100 on every access through Driver, so the node must be attached
        /// under a driver.
        /// </summary>
        public bool DemoMode
        {
            get { return Driver.DemoMode; }
        }
        #endregion

        #region Functions
        [NodeFunction(Hidden = true)]
        public DeviceStates GetStates()
        {
            DeviceStates recStates = new DeviceStates();

            // Walks all descendants, not only direct children. Nodes that are none of the three
            // state types add no entry.
            foreach (NodeBase nodeObject in Host.GetDescendantsNodeObjectsOfType<NodeBase>())
            {
                var booleanState = nodeObject as IRDeviceBooleanState;
                if (booleanState != null)
                {
                    // A boolean node maps to index 0 or 1 against the list "OFF", "ON"; State true
                    // gives CurrentState 1, which reads as "ON".
                    ValueAndStateClass valueAndState = new ValueAndStateClass
                    {
                        CurrentState = booleanState.State ? 1 : 0,
                        CommandName = booleanState.Host.Name,
                        StateList = new List<string> { "OFF", "ON" }
                    };
                    
                    recStates.ValueAndStateList.Add(valueAndState);
                }

                var listState = nodeObject as IRDeviceListState;
                if (listState != null)
                {
                    // List and menu nodes report their State's Mode as the index into their own
                    // States list.
                    ValueAndStateClass valueAndState = new ValueAndStateClass
                    {
                        CommandName = listState.Host.Name,
                        CurrentState = listState.State.Mode,
                        StateList = listState.States
                    };
                    recStates.ValueAndStateList.Add(valueAndState);
                }

                var menuState = nodeObject as IRDeviceMenuState;
                if (menuState != null)
                {
                    ValueAndStateClass valueAndState = new ValueAndStateClass
                    {
                        CommandName = menuState.Host.Name,
                        CurrentState = menuState.State.Mode,
                        StateList = menuState.States
                    };
                    recStates.ValueAndStateList.Add(valueAndState);
                }
            }
            return recStates;
        }

        [NodeFunction(Hidden = true)]
        public void SetStates(DeviceStates recStates)
        {
            // Each entry scans every descendant. Every node whose name matches receives the value,
            // and entries that match no node are ignored.
            foreach (ValueAndStateClass item in recStates.ValueAndStateList)
            {
                foreach (NodeBase nodeObject in Host.GetDescendantsNodeObjectsOfType<NodeBase>())
                {
                    if (nodeObject.Host.Name == item.CommandName)
                    {
                        var booleanState = nodeObject as IRDeviceBooleanState;
                        if (booleanState != null)
                        {
                            // Only 1 maps to true; any other index gives false. CurrentState is
                            // used, so no IR code is sent.
                            booleanState.CurrentState = item.CurrentState == 1;
                        }

                        var listState = nodeObject as IRDeviceListState;
                        if (listState != null)
                        {
                            // Mode is written directly on the CurrentState object, then change
                            // notifications are forced for both State and CurrentState.
                            listState.CurrentState.Mode = item.CurrentState;
                            listState.Host.ForcePropertyChange("State");
                            listState.Host.ForcePropertyChange("CurrentState");
                        }

                        var menuState = nodeObject as IRDeviceMenuState;
                        if (menuState != null)
                        {
                            menuState.CurrentState.Mode = item.CurrentState;
                            menuState.Host.ForcePropertyChange("State");
                            menuState.Host.ForcePropertyChange("CurrentState");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Forwards straight to the driver with no demo-mode check; the shown callers, State and
        /// Run, check DemoMode before calling.
        /// </summary>
        public void Send(Driver.Commands.SendCode code)
        {
            Driver.SendCommand(code);
        }
        #endregion
    }
}

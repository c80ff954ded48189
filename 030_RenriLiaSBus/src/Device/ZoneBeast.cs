/*
 * Describes a mixed-I/O zone module. When built, it adds an HVAC subnode plus integer, boolean and
 * optional motor channels. Every received packet is handed to each SBusNode child to decode.
 * Changing the subnet or device ID while the node is started copies the new address to each HVAC2
 * child. The motor flag in ZoneBeastSettings decides whether channels 13 and 14 become one blinds
 * node or two boolean inputs.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System;

namespace RenriLia.SBus.Device
{
    [Serializable]
    public class ZoneBeastSettings
    {
        /// <summary>
        /// Read by BuildSubnodes to decide how channels 13 and 14 are built.
        /// </summary>
        public bool EnableMotorCh13Ch14 { get; set; }

        public override string ToString()
        {
            return "Set motor outputs";
        }
    }

    [Serializable]
    [NodeInfo(

      DisplayName = "Zone Beast",
           Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus",
           Icon = "Boolean.svg",
           Info = "Zone-Beast 23 port Mix Control Module (G4) ")]
    class ZoneBeast : SBusDevice
    {
        /// <summary>
        /// Backing fields for the overridden address properties.
        /// </summary>
        private int mSubnetID;
        private int mDeviceID;
        private ZoneBeastSettings mDeviceSettings;

        public ZoneBeast() : base() { }
        public ZoneBeast(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Created here so that BuildSubnodes can read DeviceSettings.EnableMotorCh13Ch14
            // without a null check.
            DeviceSettings = new ZoneBeastSettings();
        }

        public override void GetReceivedValue(SBusMessage retData)
        {
            // Each child decides whether the packet concerns it; the device itself does no opcode
            // filtering.
            foreach (var subNode in Host.GetChildrensNodeObjectsOfType<SBusNode>())
            {
                subNode.GetReceivedValue(retData);
            }
        }

        [NodeSetting(DisplayName = "Subnet ID",
                     Category = "Address",
                     Description = "Subnet ID of targeted device.")]
        public override int SubnetID
        {
            get => mSubnetID;
            set
            {
                mSubnetID = value;
                OnPropertyChanged();

                // Before the node has started, children are not updated here; BuildSubnodes gives
                // the HVAC node the current address when it creates it.
                if (Host?.State == NodeHost.NodeObjectState.Started)
                {
                    foreach (HVAC2 hvac in Host.GetChildrensNodeObjectsOfType<HVAC2>())
                    {
                        hvac.SubnetID = SubnetID;
                    }
                }
            }
        }

        [NodeSetting(DisplayName = "Device ID",
                     Category = "Address",
                     Description = "Device ID of targeted device.")]
        public override int DeviceID
        {
            get => mDeviceID;
            set
            {
                mDeviceID = value;
                OnPropertyChanged();

                // Uses the same started-state guard as SubnetID and pushes the new device ID to
                // each HVAC2 child.
                if (Host?.State == NodeHost.NodeObjectState.Started)
                {
                    foreach (HVAC2 hvac in Host.GetChildrensNodeObjectsOfType<HVAC2>())
                    {
                        hvac.DeviceID = DeviceID;
                    }
                }
            }
        }

        [NodeSetting(DisplayName = "Motors", Category = "Settings", Editor = "Devices.SBus.Configuration")]
        public ZoneBeastSettings DeviceSettings
        {
            get => mDeviceSettings;
            set
            {
                mDeviceSettings = value;
                OnPropertyChanged();
            }
        }

        [NodeFunction(Hidden = true)]
        public override void BuildSubnodes()
        {
            base.BuildSubnodes();

            //adding hvac node to zone-beast
            Host.AddSubnode("HVAC", new HVAC2()
            {
                SubnetID = this.SubnetID,
                DeviceID = this.DeviceID
            });

            //adding 3 analog inputs to zone-beast channels 1,2,3
            addIntegerChannels(3);

            //adding 9 generic inputs to zone-beast channels 4-12
            AddBooleanChannels(9, 4);

            //adding motor/switch to zone-beast channels 13,14
            ToggleMotor(13, 14, DeviceSettings.EnableMotorCh13Ch14);

            //adding generic input to zone-beast channel 15
            AddBooleanChannels(1, 15);
        }

        /// <summary>
        /// down serves as both the blinds node's Channel and its down channel. Example:
        /// ToggleMotor(13, 14, true) adds "MotorDown13Up14", while false adds two boolean channels
        /// starting at 13.
        /// </summary>
        public void ToggleMotor(int down, int up, bool motor)
        {
            if (motor)
            {
                var downUp = $"MotorDown{down}Up{up}";
                var motorNode = (BlindsNode)Host.AddSubnode(downUp, new BlindsNode()
                {
                    Channel = down,
                    ChannelDown = down,
                    ChannelUp = up,
                }).NodeObject;
                // The blinds node's own subnodes are built right after it is attached, through the
                // object that AddSubnode returns.
                motorNode.BuildSubNodes();
            }
            else
            {
                AddBooleanChannels(2, down);
            }


        }
    }
}

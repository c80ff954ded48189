/*
 * A node for a DALI group: it sends on, off and direct power level frames to a group address from
 * 0 to 15 through the Dali node's driver. Unlike the lamps, it sends no queries, so it keeps no
 * status of its own.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Dali.Common;

namespace RenriLia.Dali.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Dali Group", Icon = "Dali.svg", Parents = "RenriLia.Dali.Dali, RenriLia.Dali")]
    public class DaliGroup : DaliDevice
    {
        private byte mGroupAddress;

        public DaliGroup()
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public DaliGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Group Address", Description = "Group address.")]
        public override byte Address
        {
            get => mGroupAddress;
            set
            {
                // Values above 15 are clamped to 15, since DALI group numbers have four bits; e.g.
                // group 3 gives address byte 0x86 for power and 0x87 for commands.
                if (value > 15)
                {
                    mGroupAddress = 15;
                    OnPropertyChanged();
                }
                else
                {
                    mGroupAddress = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Makes DaliAddress add 0x80 to the shifted group number.
        /// </summary>
        public override DeviceAddressType AddressType => DeviceAddressType.Group;

        [NodeFunction(DisplayName = "Turn On")]
        public void TurnOn()
        {
            Driver.SendCommand(CommandType.RecallMaxLevel, new DaliAddress(AddressType, Address));
        }

        [NodeFunction(DisplayName = "Turn Off")]
        public void TurnOff()
        {
            Driver.SendCommand(CommandType.Off, new DaliAddress(AddressType, Address));
        }

        [NodeFunction(DisplayName = "Send Direct Power Level")]
        public void SendDirectPowerLevel(byte powerLevel)
        {
            // The driver caps the level at 254.
            Driver.SendDirectPowerLevel(powerLevel, new DaliAddress(AddressType, Address));
        }
    }
}

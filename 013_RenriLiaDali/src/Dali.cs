/*
 * Root DALI node: it holds the bus settings, builds the I2C driver from them in OnInit, and offers
 * broadcast and lamp-discovery functions. Lamp and group nodes below it fetch this node's driver
 * on their own init, and the driver's read loop polls the lamps listed in Lamps.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Dali.Common;
using RenriLia.Dali.Driver;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Dali
{
    [Serializable]
    [NodeInfo(DisplayName = "Dali", Icon = "Dali.svg", Info = "Dali Linux driver for LED-Warrior LW14.", Parents = "DorroFen.Devices, DorroFen", InDevelopment = true)]
    public class Dali : NodeBaseDeviceDemo
    {
        public override IDriver Driver => DaliDriver;

        internal DaliDriver DaliDriver;
        private int mReadInterval;
        private int mI2cAddress;
        private string mBusFileName;

        /// <summary>
        /// Queried from the node tree on each access, so lamps added by discovery show up on the
        /// read loop's next pass.
        /// </summary>
        public IEnumerable<DaliLamp> Lamps => Host.GetDescendantsNodeObjectsOfType<DaliLamp>();

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public Dali(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public Dali()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            I2CAddress = 0x23;
            BusFileName = "/dev/i2c-1";
            ReadInterval = 250;
        }

        [NodeSetting(DisplayName = "I2C Address", Description = "I2C address of DALI device.")]
        public int I2CAddress
        {
            get => mI2cAddress;
            set
            {
                mI2cAddress = value;
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Bus File Name", Description = "File name of bus in Linux where the DALI is connected.")]
        public string BusFileName
        {
            get => mBusFileName;
            set
            {
                mBusFileName = value;
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Read Interval", Description = "Read interval is defined in milliseconds. " +
            "When time interval passes, it requests status and actual level of ALL lamps that have cyclical " +
            "read setting set to true. Interval cannot be lower than number of all your lamps multiplied by 250.")]
        public int ReadInterval
        {
            get => mReadInterval;
            set
            {
                // Values of 250 or less become 250, e.g. 100 gives 250 and 400 stays 400; the read
                // loop waits this long after each lamp, so a full pass over n lamps takes about n
                // times this value.
                mReadInterval = value > 250 ? value : 250;
                OnPropertyChanged();
            }
        }

        [NodeFunction(DisplayName = "Send Broadcast Command")]
        public void SendBroadcast(CommandType cmd)
        {
            // Group 63 with the command bit builds address byte 0xFF, the DALI broadcast address,
            // so the command goes to all devices on the bus.
            DaliDriver.SendCommand(cmd, new DaliAddress(DeviceAddressType.Group, 63));
        }

        [NodeFunction(DisplayName = "Send Direct Power Level Broadcast")]
        public void SendDirectPowerLevelBroadcast(byte lampPower)
        {
            // Same broadcast address but with the selection bit clear, 0xFE, so the second byte is
            // taken as a power level.
            DaliDriver.SendDirectPowerLevel(lampPower, new DaliAddress(DeviceAddressType.Group, 63));
        }

        [NodeFunction(DisplayName = "Discover Lamps")]
        public void DiscoverLamps()
        {
            // Does nothing while the node is disabled; discovery only queues queries, and its
            // results arrive later as new lamp nodes.
            if (Enabled)
                DaliDriver.DiscoverLamps();
        }

        protected override void OnInit()
        {
            base.OnInit();
            DaliDriver = new DaliDriver(this, BusFileName, I2CAddress);
        }
    }
}

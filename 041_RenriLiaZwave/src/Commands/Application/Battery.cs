/*
 * Tracks a device's battery level and a low-battery flag, both read-only. Requests and polls send
 * Get and pass OnReport as the Report handler, and unsolicited Report frames reach the same
 * handler through OnStatusReceived. OnReport turns the single level byte into both properties and
 * logs an alert when the flag turns on.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.Zwave.Common;
using BOSCommon.Node.Attributes;

// ReSharper disable once CheckNamespace
namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Battery command class.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Battery",
        Icon = "DeviceBattery.svg",
        Info = "Battery Command Class.",
        PreventDelete = true)]
    public class Battery : CommandClassValue
    {
        internal enum BatteryCmd
        {
            Get = 0x02,
            Report = 0x03
        }

        private int mValue;
        /// <summary>
        /// Value holds the percentage, or 0 while the device reports low battery; mLowBattery is
        /// true only after a 0xff report.
        /// </summary>
        private bool mLowBattery;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Battery()
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public Battery(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Gets the command class id.
        /// </summary>
        public override byte CommandClassId
        {
            get { return (byte)CmdClsType.Battery; }
        }

        [NodeValue(DisplayName = "Value", Description = "Battery level.", ReadOnly = true, Template = "Battery [%]", Unit = "%")]
        public int Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        [NodeValue(DisplayName = "Low Battery", Description = "Battery level.", ReadOnly = true, Template = "Low Battery")]
        public bool LowBattery
        {
            get { return mLowBattery; }
            set
            {
                mLowBattery = value;
                OnPropertyChanged("LowBattery");
            }
        }

        /// <summary>
        /// Called by the system as the node is initialized.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // These are restored through the properties, so change notifications are raised during
            // initialization; the current values serve as the fallbacks.
            Value = (int)Host.GetSavedValue("Value", Value);
            LowBattery = (bool)Host.GetSavedValue("LowBattery", LowBattery);
        }

        /// <summary>
        /// Request a new value.
        /// </summary>
        public override void RequestValue()
        {
            GetCommand(BatteryCmd.Get, BatteryCmd.Report, OnReport);
        }

        /// <summary>
        /// Poll a new value.
        /// </summary>
        public override void PollValue()
        {
            PollCommand(BatteryCmd.Get, BatteryCmd.Report, OnReport);
        }

        /// <summary>
        /// Called from the network.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
            // Frames with any other command byte are ignored.
            if (data[0] == (byte)BatteryCmd.Report)
            {
                OnReport(data);
            }
        }

        /// <summary>
        /// Receive Report.
        /// </summary>
        private bool OnReport(byte[] data)
        {
            // 0xff marks low battery and is shown as level 0; any other byte is taken as the
            // percentage, so 0x55 gives 85.
            Value = data[1] != 0xff ? data[1] : 0;

            var lowBattery = data[1] == 0xff;
            // Only a change of the flag is acted on, so repeated low reports log the alert once,
            // until a normal level clears it.
            if (LowBattery != lowBattery)
            {
                LowBattery = lowBattery;
                if (LowBattery)
                {
                    Node.LogAlert("Low battery.");
                }
            }

            // The class is marked configured once a level has been read, whether it came from a
            // request or from an unsolicited report.
            SetConfigured();
            return true;
        }
    }
}

/*
 * Maps a device's single Basic level onto two bound values, an integer Value and a boolean State,
 * and keeps both in step. Each property setter either sends a Set command or, when setter actions
 * are off, just stores the value. Incoming Set and Report frames flow through
 * OnStatusReceivedWithInstance and OnReportWithInstance into the byte UpdateValue overload, which
 * rewrites both fields together. Changes on this instance are also passed to the node through
 * BasicStatusReceived as a rebuilt two-byte Report frame.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.Zwave.Common;
using BOSCommon.Node.Attributes;

// ReSharper disable once CheckNamespace
namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Basic command class.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Basic",
        Icon = "DeviceBoolean.svg",
        Info = "Basic Command Class",
        PreventDelete = true)]
    public class Basic : CommandClassValueSet
    {
        public enum BasicCmd
        {
            Set = 0x01,
            Get = 0x02,
            Report = 0x03
        }

        private int mValue;
        private bool mState;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Basic()
        {
        }

        /// <summary>
        /// Serialization contructor.
        /// </summary>
        public Basic(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Gets the command class id.
        /// </summary>
        public override byte CommandClassId
        {
            get { return (byte)CmdClsType.Basic; }
        }

        [NodeValue(DisplayName = "State", Template = "Enabled", Description = "Value for the Basic command class")]
        public bool State
        {
            get { return mState; }
            set
            {
                if (PropertiesSetterActionEnabled)
                {
                    // true is sent as 0xff and false as 0x00; the value is boxed as a byte because
                    // SetValue(object) unboxes it as one.
                    if (value) SetValue((byte)0xff);
                    else SetValue((byte)0x00);
                }
                else
                {
                    mState = value;
                    OnPropertyChanged("State");
                }
            }
        }

        [NodeValue(DisplayName = "Value", Template = "Setpoint", Description = "")]
        public int Value
        {
            get { return mValue; }
            set
            {
                // In an unchecked context the cast keeps only the low eight bits, so 300 is sent
                // as 44.
                if (PropertiesSetterActionEnabled) SetValue((byte)value);
                else
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Called by the system as the node is initialized.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // The fields are written directly, so restoring saved values neither sends a Set nor
            // raises property changes.
            mValue = (int)Host.GetSavedValue("Value", mValue);
            mState = (bool)Host.GetSavedValue("State", mState);
        }

        /// <summary>
        /// Request a new value.
        /// </summary>
        public override void RequestValue()
        {
            GetCommand(BasicCmd.Get, BasicCmd.Report, OnReport);
        }

        /// <summary>
        /// Poll a new value.
        /// </summary>
        public override void PollValue()
        {
            PollCommand(BasicCmd.Get, BasicCmd.Report, OnReport);
        }

        /// <summary>
        /// Called from the network.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
        }

        /// <summary>
        /// Called from the network.
        /// </summary>
        public override void OnStatusReceivedWithInstance(byte instance, byte[] data)
        {
            // Both Set and Report frames carry the level in data[1], so either one updates the
            // stored value.
            if (data[0] == (byte)BasicCmd.Report || data[0] == (byte)BasicCmd.Set)
            {
                OnReportWithInstance(instance, data);
            }
        }

        /// <summary>
        /// Receive Report.
        /// </summary>
        private bool OnReport(byte[] data)
        {
            // Because value is a byte, this calls the private UpdateValue(byte) overload, which
            // updates the fields without notifying the node.
            byte value = data[1];
            UpdateValue(value);

            SetConfigured();
            return true;
        }

        /// <summary>
        /// Receive Report.
        /// </summary>
        private void OnReportWithInstance(byte instance, byte[] data)
        {
            // Instance 0 is handled as a report without an instance.
            if (instance == 0)
            {
                OnReport(data);
                return;
            }
            byte value = data[1];

            if (Instance == instance)
            {
                UpdateValue(value);
            }

            // This runs for every non-zero instance, even one that does not match this object's
            // Instance.
            Node.BasicStatusReceived(instance, new byte[] { (byte)BasicCmd.Report, value });
        }


        /// <summary>
        /// Set Basic Value.
        /// </summary>
        private void SetValue(object value)
        {
            // value must be a boxed byte; a boxed int here would make the unboxing cast throw.
            SetValue(BasicCmd.Set, new[] { (byte)value }, value);
        }

        /// <summary>
        /// Update value.
        /// </summary>
        protected override void UpdateValue(object value)
        {
            // Values of any other type are ignored.
            if (value is byte)
            {
                byte basicValue = (byte)value;

                UpdateValue(basicValue);
                Node.BasicStatusReceived(Instance, new byte[] { (byte)BasicCmd.Report, basicValue });
            }
        }

        private void UpdateValue(byte value)
        {
            // Any non-zero level counts as on: 0x63 gives Value 99 and State true, and 0x00 gives
            // 0 and false.
            bool state = value != 0;

            mValue = value;
            mState = state;
            // The change is forced because the fields were set without going through the property
            // setters.
            Host.ForcePropertyChange("Value");
            Host.ForcePropertyChange("State");
        }
    }
}

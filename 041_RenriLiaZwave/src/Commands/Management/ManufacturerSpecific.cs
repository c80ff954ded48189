using BOSCommon.Helpers.Serialization;
using BOSCommon.Object.Attributes;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Management
{
    /// <summary>
    /// Reads the manufacturer id, product type and product id into Value.
    /// </summary>
    [Serializable]
    public class ManufacturerSpecific : CommandClassInternal
    {
        /// <summary>
        /// Different Command classes of the Manufacturer Specific
        /// </summary>
        private enum ManufacturerSpecificCmd : int
        {
            Get = 0x04,
            Report = 0x05,
        }

        private ManufacturerSpecificData mValue;

        public ManufacturerSpecific()
        {
            Value = new ManufacturerSpecificData();
        }

        public ManufacturerSpecific(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // Restores the saved report, so Value is set after deserialization without asking the
            // device again.
            Value = (ManufacturerSpecificData)SerCheck.GetValue(info, "Value", typeof(ManufacturerSpecificData));
        }

        /// <summary>
        /// Returns the Command Class Id
        /// </summary>
        public override byte CommandClassId { get { return (byte)CommandClasses.MANUFACTURER_SPECIFIC; } }

        /// <summary>
        /// Returns the manufacturer specific data
        /// </summary>
        [SettingInfo]
        public ManufacturerSpecificData Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        public override void ConfigureCommandClass()
        {
            // Configuration only completes once OnReport runs and calls SetConfigured.
            RequestValue();
        }

        /// <summary>
        /// Requests the manufacturer specific data
        /// </summary>
        public void RequestValue()
        {
            GetCommand(ManufacturerSpecificCmd.Get, ManufacturerSpecificCmd.Report, OnReport, null);
        }

        /// <summary>
        /// Parses the message buffer and updates the settings accordingly
        /// </summary>
        /// <param name="data">Message Buffer</param>

        public override void OnStatusReceived(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;

            switch (data[0])
            {
                case (int)ManufacturerSpecificCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        /// <summary>
        /// Parses the manufacturer specific report
        /// </summary>
        /// <param name="data">Message Buffer</param>
        /// <returns>True when Message is valid</returns>
        private bool OnReport(byte[] data)
        {
            // Each field is two bytes, high byte first, and is parsed only when both bytes are
            // present. For example, 0x01 0x0F gives 271. A field missing from a short report keeps
            // its previous value.
            if (data.Length > 2)
                Value.ManufacturerId = data[2] | data[1] << 8;

            if (data.Length > 4)
                Value.ProductType = data[4] | data[3] << 8;

            if (data.Length > 6)
                Value.ProductID = data[6] | data[5] << 8;

            // Update Node
            Node.ManufacturerValue = Value;

            SetConfigured();

            return true;
        }
    }
}

/*
 * Reads and writes a node's configuration parameters. SetParameter packs a ParamValues into a Set
 * command in big-endian order and then asks the node for the same parameter. RequestParameter
 * sends a Get whose report lands in OnReport. OnReport decodes the parameter number, size and
 * value into the shared Value object and hands it to the node. Configuring needs no exchange with
 * the device.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Object.Attributes;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class Configuration : CommandClassInternal
    {
        /// <summary>
        /// Different Command classes of the Configuration
        /// </summary>
        private enum ConfigurationCmd : int
        {
            Set = 0x04,
            Get = 0x05,
            Report = 0x06
        }

        private ParamValues mValue;

        public Configuration()
        {
            Value = new ParamValues();
        }
        public Configuration(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // Ensures Value is non-null after deserialization, so OnReport can write into it.
            mValue ??= new ParamValues();
        }
        /// <summary>
        /// Returns the Command Class Id
        /// </summary>
        public override byte CommandClassId { get { return (byte)CommandClasses.CONFIGURATION; } }


        [SettingInfo]
        public ParamValues Value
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
            SetConfigured();
        }
        /// <summary>
        /// Requests a configuration parameter value
        /// </summary>

        public void RequestParameter(int param)
        {
            // Only the low byte of param is sent; the report is handled by OnReport.
            GetCommand(ConfigurationCmd.Get, ConfigurationCmd.Report, OnReport, [(byte)param]);
        }

        public void SetParameter(ParamValues value)
        {
            // Array of items to compute by defined commandClassValue Type
            List<byte> items =
            [
                (byte)value.Parameter,
                (byte)value.Size
            ];

            // Value bytes are written most significant first. For Size 4 and Value 0x01020304 the
            // frame is Parameter, 4, 01, 02, 03, 04. For Size 2 only the low 16 bits go out, as
            // 03, 04.
            byte[] bytes = new byte[value.Size];
            int index = 0;

            if (value.Size > 2)
            {
                bytes[index++] = (byte)(value.Value >> 24);
                bytes[index++] = (byte)(value.Value >> 16);
            }
            if (value.Size > 1)
                bytes[index++] = (byte)(value.Value >> 8);

            bytes[index] = (byte)(value.Value);

            items.AddRange(bytes);

            SetCommand(ConfigurationCmd.Set, [.. items]);
            // Value is not updated here; it changes only when a report arrives through OnReport.
            Node.GetConfigurationValue(value.Parameter);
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
                case (int)ConfigurationCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        private bool OnReport(byte[] data)
        {
            if (data == null || data.Length < 3)
                return false;

            byte Parameter = data[1];
            // Only the low three bits of data[2] hold the size, so the value spans data[3] through
            // data[2 + Size].
            byte Size = (byte)(data[2] & 0x07);

            if (data.Length < 3 + Size)
                return false;

            int value = 0;
            // Bytes are combined most significant first: data 06 05 02 01 2C gives Parameter 5,
            // Size 2, Value 300. A four-byte value with its top bit set comes out negative in the
            // int.
            for (byte i = 0; i < Size; i++)
            {
                value <<= 8;
                value |= data[3 + i];
            }

            // The existing Value object is changed in place, so the Value setter's property change
            // notification is not raised here.
            Value.Parameter = Parameter;
            Value.Size = Size;
            Value.Value = value;

            // Update Node
            Node.ParameterValue = Value;
            return true;
        }
    }
}

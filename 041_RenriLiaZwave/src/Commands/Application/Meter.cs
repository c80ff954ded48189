/*
 * Represents one Z-Wave meter reading as a node value: a meter type, a scale and the last decoded
 * value. ConfigureCommandClass either asks the device which scales it supports or reads the value
 * directly. OnSupportedReport gives the first supported scale to this node and adds a sibling
 * Meter node for each further scale. Reports, whether answers to RequestValue/PollValue or
 * unsolicited status, pass through OnMeterCmdReport. That method keeps only a report whose type
 * and scale match this node, and ExtractValue decodes the number.
 */
using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using RenriLia.Zwave.Common;


namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo(DisplayName = "Meter", Icon = "DeviceMeter.svg", Info = "Meter Command Class.", PreventDelete = true)]
    public class Meter : CommandClassValue
    {
        /// <summary>
        /// Values match the meter type in the low four bits of byte 1 of Supported Report and
        /// Report frames.
        /// </summary>
        public enum MeterTypes
        {
            Unknown = 0,
            Electric = 1,
            Gas = 2,
            Water = 3,
            Heating = 4,
            Cooling = 5
        }

        /// <summary>
        /// Command bytes of the Meter command class; incoming frames are matched on data[0] against
        /// these.
        /// </summary>
        private enum MeterCmd
        {
            Get = 0x01,
            Report = 0x02,
            SupportedGet = 0x03,
            SupportedReport = 0x04,
            Reset = 0x05
        }

        private MeterTypes mMeterType;
        private int mMeterScale;
        private double mValue;

        public Meter() : base() { }

        public Meter(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override byte CommandClassId => (byte)SupportedCommandClass.Meter;

        [NodeSetting(DisplayName = "Meter Type", Category = "Settings", Description = "Meter type.", ReadOnly = true)]
        public MeterTypes MeterType
        {
            get { return mMeterType; }
            set
            {
                mMeterType = value;
                OnPropertyChanged("MeterType");
            }
        }

        [NodeSetting(DisplayName = "Meter Scale", Category = "Settings", Description = "Meter scale.", ReadOnly = true)]
        public int MeterScale
        {
            get { return mMeterScale; }
            set
            {
                mMeterScale = value;
                OnPropertyChanged("MeterScale");
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Sensor level.", Template = "Label", ReadOnly = true)]
        public double Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        [NodeFunction(DisplayName = "Reset Meter", Description = "")]
        public void ResetValue()
        {
            SetCommand(MeterCmd.Reset);
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restores the last saved reading when the node starts, falling back to the current
            // field value.
            Value = (double)Host.GetSavedValue("Value", Value);
        }

        /// <summary>
        /// Slave instances also take the direct-read path, even at version 2 or higher.
        /// </summary>
        public override void ConfigureCommandClass()
        {
            // Supported Get came with version 2; a version 1 meter is only read.
            if (!Slave && Version >= 2)
            {
                GetCommand(MeterCmd.SupportedGet, MeterCmd.SupportedReport, OnSupportedReport);
            }
            else
            {
                RequestValue();
            }
        }

        public override void RequestValue()
        {
            // The scale goes into bits 3-4 of the Get parameter, e.g. scale 2 gives 0x10.
            byte[] param = { (byte)(MeterScale << 3) };
            GetCommand(MeterCmd.Get, MeterCmd.Report, OnMeterCmdReport, param);
        }

        public override void PollValue()
        {
            byte[] param = { (byte)(MeterScale << 3) };
            PollCommand(MeterCmd.Get, MeterCmd.Report, OnMeterCmdReport, param);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // data[0] is the command byte; any frame other than Report is ignored here.
            byte status = data[0];
            if ((byte)MeterCmd.Report == status)
            {
                OnMeterCmdReport(data);
            }
        }

        /// <summary>
        /// Byte 2 is a bit mask of supported scales, bit i meaning scale i. For mask 0x05, bit 0
        /// configures this node as scale 0 ("Energy kWh", unit kWh) and bit 2 adds a sibling node
        /// for scale 2 ("Power", unit W). Always returns true.
        /// </summary>
        private bool OnSupportedReport(byte[] data)
        {
            MeterTypes meterType = (MeterTypes)(data[1] & 0x0F);
            byte supportedScales = data[2];
            bool emptyNode = true;

            for (int i = 0; i < 8; i++)
            {
                // Math.Pow(2, i) is the mask bit for scale i, the same as 1 << i.
                if ((supportedScales & (int)Math.Pow(2, i)) > 0)
                {
                    if (emptyNode)
                    {
                        MeterType = meterType;
                        MeterScale = i;

                        // Renaming and setting the unit happen only while the host name still
                        // starts with Name; a host with another name is left as it is.
                        if (Host.Name.StartsWith(Name))
                        {
                            string newName = GetName(meterType, i);
                            if (Instance > 0)
                            {
                                newName = newName + " " + Instance.ToString();
                            }
                            Host.Rename(newName);
                            Host.SetValueSetting("Value", "Unit", GetMeterUnits(meterType, i));
                        }

                        emptyNode = false;

                        // Only the first supported scale triggers a read from this node.
                        RequestValue();
                    }
                    else
                    {
                        bool exists = false;

                        // A sibling is added only if no Meter on the node already has this type,
                        // scale and instance, so a repeated Supported Report adds no duplicates.
                        foreach (CommandClassValue node in Node.ValueNodes)
                        {
                            if (node is Meter)
                            {
                                Meter meterNode = node as Meter;
                                if (meterNode.MeterType == meterType && meterNode.MeterScale == i && meterNode.Instance == Instance)
                                {
                                    exists = true;
                                }
                            }
                        }

                        if (!exists)
                        {
                            var stringNode = new Meter
                            {
                                MeterType = meterType, MeterScale = i
                            };
                            var newMeterNode = AddCommand(stringNode, GetName(meterType, i));
                            newMeterNode.SetValueSetting("Value", "Unit", GetMeterUnits(meterType, i));
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a report of another type or scale, so a sibling's report does not
        /// overwrite this value. Only a matching report marks the value configured.
        /// </summary>
        private bool OnMeterCmdReport(byte[] data)
        {
            int meterType = (data[1] & 0x0F);
            byte scaleHighBit = (byte)((data[1] & 0x80) >> 7);
            // The scale is split over two bytes: bits 3-4 of byte 2 give bits 0-1, and bit 7 of
            // byte 1 gives bit 2. For data[1] = 0x81 and data[2] = 0x08 the type is Electric and
            // the scale is 1 | 4 = 5.
            int meterScale = ((data[2] & 0x18) >> 3) | (scaleHighBit << 2);

            if (meterType == (int)MeterType && meterScale == MeterScale)
            {
                double value = ExtractValue(data);
                Value = value;
                SetConfigured();
                return true;
            }
            return false;
        }

        private double ExtractValue(byte[] inData)
        {
            // Drops the command and type bytes, so data[0] is the precision/scale/size byte and
            // the value bytes follow it.
            byte[] data = new byte[inData.Length - 2];
            int k = 0;
            for (int i = 2; i < inData.Length; i++)
            {
                data[k] = inData[i];
                k++;
            }

            // Bits 0-2 hold the value size in bytes and bits 5-7 hold the number of decimal
            // places.
            byte valueSize = (byte)(data[0] & 0x07);
            int precision = (data[0] & 0xE0) >> 5;
            byte offset = 1;
            uint iValue = 0;


            // Big-endian assembly; the loop stops early if the frame is shorter than the stated
            // size.
            for (int i = 0; i < valueSize; i++)
            {
                iValue <<= 8;
                if (i + offset >= data.Length)
                    break;
                iValue |= data[i + offset];
            }
            // signed value
            if ((data[offset] & 0x80) != 0)
            {
                // If the top bit of the first value byte is set, 1- and 2-byte values are
                // sign-extended to 32 bits. For example, size 1 with byte 0xFF becomes 0xFFFFFFFF,
                // which is -1.
                if (valueSize == 1)
                {
                    iValue |= 0xFFFFFF00;
                }
                else if (valueSize == 2)
                {
                    iValue |= 0xFFFF0000;
                }
            }
            // Worked case: byte 0x22 (precision 1, size 2) with value bytes 0x01 0x2C gives 300,
            // returned as 30.0.
            if (precision == 0)
                return (double)(int)iValue;
            return (double)(int)iValue / Math.Pow((double)10, (double)precision);
        }

        /// <summary>
        /// Maps a type and scale index to a display name; any type without a case returns the enum
        /// name.
        /// </summary>
        private string GetName(MeterTypes type, int scale)
        {
            string[] electric = { "Energy kWh", "Energy kAVh", "Power", "Pulse Count", "Voltage", "Current", "Power Factor", "MST" };
            string[] gass = { "Cubic Meters", "Cubic Feet", "Reserved 0x02", "Pulse Count", "Reserved 0x04", "Reserved 0x05", "Reserved 0x06", "MST" };
            string[] water = { "Cubic Meters", "Cubic Feet", "US Gallons", "Pulse Gount", "Reserved 0x04", "Reserved 0x05", "Reserved 0x06", "MST" };
            string[] heating = { "Energy kWh" };
            string[] cooling = { "Energy kWh" };

            switch (type)
            {
                case MeterTypes.Electric:
                    return electric[scale];
                case MeterTypes.Gas:
                    return gass[scale];
                case MeterTypes.Water:
                    return water[scale];
                case MeterTypes.Heating:
                    return heating[scale];
                case MeterTypes.Cooling:
                    return cooling[scale];
            }
            return type.ToString();
        }

        /// <summary>
        /// Unit text for the Value setting, indexed by scale; types other than Electric, Gas and
        /// Water get an empty unit.
        /// </summary>
        private string GetMeterUnits(MeterTypes type, int poz)
        {
            string[] electric = { "kWh", "kVAh", "W", "pulses", "V", "A", "pf", "" };
            string[] gass = { "cubic meters", "cubic feet", "", "pulses", "", "", "", "" };
            string[] water = { "cubic meters", "cubic feet", "gallons", "pulses", "", "", "", "" };

            switch (type)
            {
                case MeterTypes.Electric:
                    return electric[poz];
                case MeterTypes.Gas:
                    return gass[poz];
                case MeterTypes.Water:
                    return water[poz];
            }
            return "";
        }
    }
}

/*
 * Maps a 6-byte serial number value onto two properties and back. The first two bytes hold
 * ManufacturerCode and the last four hold IncrementedNumber, each most significant byte first.
 * GetReceivedValue passes the received bytes through unchanged, and DataChanged splits them.
 * GetSendData rebuilds the frame from the two properties, not from its argument. ValueType only
 * records the chosen sub type and takes no part in the conversion.
 */
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 221.xxx Serial number
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "221.000 Serial Number", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTSerialNumberType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSerialNumber : EIBDataPoint
    {
        private DPTSerialNumberType valueType;
        private UInt16 manufacturerCode;
        private UInt32 incrementedNumber;

        #region Constructors
        public DPTSerialNumber()
        {
        }

        public DPTSerialNumber(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Fresh nodes default to the SerialNumber sub type.
            ValueType = DPTSerialNumberType.SerialNumber;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the data point
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSerialNumberType ValueType
        {
            get { return valueType; }
            set
            {
                valueType = value;
                OnPropertyChanged(nameof(ValueType));
            }
        }
        #endregion

        #region Value Properties
        /// <summary>
        /// Gets or sets the Manufacturer Code for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Manufacturer Code", Description = "Manufacturer code.")]
        public UInt16 ManufacturerCode
        {
            get { return manufacturerCode; }
            set
            {
                manufacturerCode = value;
                OnPropertyChanged(nameof(ManufacturerCode));
            }
        }

        /// <summary>
        /// Gets or sets the Incremented Number for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Incremented Number", Description = "Incremented number.")]
        public UInt32 IncrementedNumber
        {
            get { return incrementedNumber; }
            set
            {
                incrementedNumber = value;
                OnPropertyChanged(nameof(IncrementedNumber));
            }
        }
        #endregion

        #region Methods
        public override void DataChanged(object newValue)
        {
            // The cast expects the raw byte array that GetReceivedValue hands back unchanged.
            byte[] data = (byte[])newValue;

            // Reversing turns the most-significant-first wire order into the order BitConverter
            // reads on a little-endian host. For the 6-byte frame {00 83 00 00 01 02}, buffMC
            // becomes {83 00} and reads as 0x0083 = 131, and buffIN becomes {02 01 00 00} and
            // reads as 0x00000102 = 258.
            byte[] buffMC = data.Take(2).Reverse().ToArray();
            // Skip(2) takes every byte after the code, so the number comes out as shown only when
            // exactly four bytes follow. With fewer than four, ToUInt32 throws ArgumentException.
            byte[] buffIN = data.Skip(2).Reverse().ToArray();

            UInt16 mc = BitConverter.ToUInt16(buffMC, 0);
            UInt32 indnum = BitConverter.ToUInt32(buffIN, 0);

            ManufacturerCode = mc;
            IncrementedNumber = indnum;
        }

        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        public override byte[] GetSendData(object value)
        {
            // The frame starts as six zero bytes: two for the code, then four for the number.
            byte[] databytes = new byte[6];

            // Both values are reversed into most-significant-first order, so 131 and 258 give {00
            // 83 00 00 01 02}.
            byte[] mcBytes = BitConverter.GetBytes(ManufacturerCode).Reverse().ToArray();

            byte[] indNumBytes = BitConverter.GetBytes(IncrementedNumber).Reverse().ToArray();

            mcBytes.CopyTo(databytes, 0);
            indNumBytes.CopyTo(databytes, 2);

            return databytes;
        }

        public override void SetValueType(int typeNumber)
        {
            // A number that is not defined in DPTSerialNumberType is ignored, and the current sub
            // type stays.
            if (Enum.IsDefined(typeof(DPTSerialNumberType), typeNumber))
            {
                ValueType = (DPTSerialNumberType)typeNumber;
            }
        }
        #endregion
    }
}

using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Represents a KNX device access data, sub types.
    /// </summary>
    [Serializable]
    [NodeInfo(Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;",
        DisplayName = "015.000 Access Data",
        Info = "Object for exchanging data with values of type DPTAccessDataType.",
        Icon = "DeviceMode.svg")]
    public sealed class DPTAccessData : EIBDataPoint
    {
        private DPTAccessDataType valueType;

        private int accessIdentificationCode;
        private bool error;
        private DPTAccessDataPermission permission;
        private DPTAccessDataReadDirection readDirection;
        private bool encryption;
        private int index;

        public DPTAccessData() : base() { }

        public DPTAccessData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = new byte[4];
            ValueType = DPTAccessDataType.AccessData;
        }

        /// <summary>
        /// Gets or sets the sub type of the data point.
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTAccessDataType ValueType { get => valueType; set { valueType = value; OnPropertyChanged("ValueType"); } }

        /// <summary>
        /// Gets or sets the identification code value.
        /// </summary>
        [NodeValue(DisplayName = "Access Identification Code", Description = "Identification code value.")]
        public int AccessIdentificationCode { get => accessIdentificationCode; set { accessIdentificationCode = value; OnPropertyChanged("AccessIdentificationCode"); } }

        /// <summary>
        /// Gets or sets the detection error.
        /// True if detection error.
        /// False if no detection error or not available.
        /// </summary>
        [NodeValue(DisplayName = "Error", Description = "Detection error.")]
        public bool Error { get => error; set { error = value; OnPropertyChanged("Error"); } }

        /// <summary>
        /// Gets or sets the access decision made by the controlling device.
        /// True = “Access granted”
        /// False = “Access denied”
        /// </summary>
        [NodeValue(DisplayName = "Permission", Description = "Informs about the access decision made by the controlling device.")]
        public DPTAccessDataPermission Permission { get => permission; set { permission = value; OnPropertyChanged("Permission"); } }

        /// <summary>
        /// Gets or sets the read direction (e.g. of badge) If not used (e.g. electronic key) set to zero.
        /// </summary>
        [NodeValue(DisplayName = "Read Direction", Description = "Read direction (e.g. of badge) If not used (e.g. electronic key) set to zero.")]
        public DPTAccessDataReadDirection ReadDirection { get => readDirection; set { readDirection = value; OnPropertyChanged("ReadDirection"); } }

        /// <summary>
        /// Gets or sets the encryption of access information.
        /// True = encrypted.
        /// False = not encrypted.
        /// </summary>
        [NodeValue(DisplayName = "Encryption", Description = "Encryption of access information.")]
        public bool Encryption { get => encryption; set { encryption = value; OnPropertyChanged("Encryption"); } }

        /// <summary>
        /// Gets or sets the index of access identification code.
        /// </summary>
        [NodeValue(DisplayName = "Index", Description = "Index of access identification code.")]
        public int Index { get => index; set { index = value; OnPropertyChanged("Index"); } }

        /// <summary>
        /// Converts the received data from the message into a specific 4 byte and return. 
        /// </summary>
        /// <param name="data">The received data from the messages.</param>
        /// <returns>The received value for this object.</returns>
        public override object GetReceivedValue(byte[] data) => data;

        /// <summary>
        /// Processes the changed data based on the provided new value.
        /// </summary>
        /// <param name="newValue">The new value to be processed.</param>
        public override void DataChanged(object newValue)
        {
            // convert data received (object) in a byte array
            byte[] dataByte = (byte[])newValue;

            // Access Identification Code ------------------------------------------------------
            int[] decimals = new int[6];

            // The first three bytes hold six BCD digits, high nibble first.
            decimals[0] = dataByte[0] >> 4;
            decimals[1] = dataByte[0] & 0x0F;

            decimals[2] = dataByte[1] >> 4;
            decimals[3] = dataByte[1] & 0x0F;

            decimals[4] = dataByte[2] >> 4;
            decimals[5] = dataByte[2] & 0x0F;

            int accessIdCode = 0;

            for (int i = 0; i < decimals.Length; i++)
            {
                // Nibbles above 9 are skipped rather than treated as digits, so the remaining
                // digits shift left. Example: 12 3F 45 decodes to 12345.
                if ((decimals[i] >= 0) && (decimals[i] <= 9))
                {
                    accessIdCode = accessIdCode * 10 + decimals[i];
                }
            }

            //---------------------------------------------------------------------------------
            // Access Data
            //---------------------------------------------------------------------------------
            bool err = (dataByte[3] & 0x80) > 0;
            bool per = (dataByte[3] & 0x40) > 0;
            bool dir = (dataByte[3] & 0x20) > 0;
            bool enc = (dataByte[3] & 0x10) > 0;
            int ind = dataByte[3] & 0x0F;

            // Enum.ToObject with a bool produces the enum member 0 or 1, depending on whether the
            // flag bit is set.
            DPTAccessDataPermission perm = (DPTAccessDataPermission)Enum.ToObject(typeof(DPTAccessDataPermission), per);
            DPTAccessDataReadDirection rd = (DPTAccessDataReadDirection)Enum.ToObject(typeof(DPTAccessDataReadDirection), dir);

            // Assigning through the properties raises a property change for each field.
            AccessIdentificationCode = accessIdCode;
            Error = err;
            Permission = perm;
            ReadDirection = rd;
            Encryption = enc;
            Index = ind;
        }

        /// <summary>
        /// Retrieves the send data based on the provided value.
        /// </summary>
        /// <param name="value">The value to be processed.</param>
        /// <returns>The send data.</returns>
        public override byte[] GetSendData(object value)
        {
            int accessIdCode = AccessIdentificationCode;

            //---------------------------------------------------------------------------------
            // Access Identification Code
            //---------------------------------------------------------------------------------
            int d1 = accessIdCode / 100000;
            var odsig = accessIdCode - d1 * 100000;
            int d2 = odsig / 10000;
            var ods = odsig - d2 * 10000;
            int d3 = ods / 1000;
            var from4 = ods - d3 * 1000;
            int d4 = from4 / 100;
            var from5 = from4 - d4 * 100;
            int d5 = from5 / 10;
            int d6 = (from5 - d5 * 10) / 1;

            byte[] dataByte = new byte[4];
            dataByte[0] = (Byte)(d1 << 4);
            dataByte[0] = (Byte)(dataByte[0] | d2);
            dataByte[1] = (Byte)(d3 << 4);
            dataByte[1] = (Byte)(dataByte[1] | d4);
            dataByte[2] = (Byte)(d5 << 4);
            dataByte[2] = (Byte)(dataByte[2] | d6);

            //---------------------------------------------------------------------------------
            // Access Data
            //---------------------------------------------------------------------------------
            byte acData = 0x00;

            if (Error == true)
            {
                acData = (Byte)(acData | 0x80);
            }

            if (Permission == DPTAccessDataPermission.Accepted)
            {
                acData = (Byte)(acData | 0x40);
            }

            if (ReadDirection == DPTAccessDataReadDirection.RightToLeft)
            {
                acData = (Byte)(acData | 0x20);
            }

            if (Encryption == true)
            {
                acData = (Byte)(acData | 0x10);
            }

            // The index must fit in 4 bits. Values above 15 are clamped and written back through
            // the property, which raises a change notification.
            if (Index > 15)
            {
                Index = 15;
            }

            // A negative index would set the flag bits as well, because it is OR-ed without
            // masking.
            acData = (Byte)(acData | Index);

            dataByte[3] = acData;

            return dataByte;
        }

        /// <summary>
        /// Sets the value type of the DPTAccessData based on the provided type number.  
        /// The method checks if the provided type number defined in the <see cref="DPTAccessDataType"/> enumeration.  
        /// If defined, the method sets the value type of this object to the corresponding enumeration value.
        /// </summary>
        /// <param name="typeNumber">
        /// The type number representing the desired sub type of the <see cref="DPTAccessData"/> object.
        /// </param>
        public override void SetValueType(int typeNumber)
        {
            // Ensure we check for enum values defined in the class instead of numeric range.
            if (Enum.IsDefined(typeof(DPTAccessDataType), typeNumber))
                ValueType = (DPTAccessDataType)typeNumber;
        }
    }
}

using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 235.xxx Signed Value with Classification and Validity
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "235.000 Signed Value With Classification And Validity", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPTSignedValueWithClassificationAndValidityType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSignedValueWithClassificationAndValidity : EIBDataPoint
    {
        private DPTSignedValueWithClassificationAndValidityType valueType;
        private int signedValue;
        private byte classification;
        private bool b0;
        private bool b1;

        #region Constructors
        public DPTSignedValueWithClassificationAndValidity()
        {
        }

        public DPTSignedValueWithClassificationAndValidity(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPTSignedValueWithClassificationAndValidityType.TariffActiveEnergy;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the data point
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSignedValueWithClassificationAndValidityType ValueType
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
        /// Gets or sets the Signed Value for current object's value type
        /// </summary>
        /// <remarks>I.e. in case of ...TariffActiveEnergy the corresponding datapoint 229.xxx ActiveElectricalEnergy is transmitted within the SignedValue field.</remarks>
        [NodeValue(DisplayName = "Signed Value", Description = "Signed value (i.e. ActiveElectricalEnergy).")]
        public int SignedValue
        {
            get { return signedValue; }
            set
            {
                signedValue = value;
                OnPropertyChanged(nameof(SignedValue));
            }
        }

        /// <summary>
        /// Gets or sets the Signified Classification for current object's value type
        /// </summary>
        /// <remarks>I.e. in case of ...TariffActiveEnergy the corresponding datapoint 010.xxx TimeOfDay is transmitted within the Classification field.</remarks>
        [NodeValue(DisplayName = "Classification", Description = "Classification of signed value (i.e. Tariff).")]
        public byte Classification
        {
            get { return classification; }
            set
            {
                classification = value;
                OnPropertyChanged(nameof(Classification));
            }
        }

        /// <summary>
        /// Gets or sets the B0 for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Validity Of Classification", Description = "Validity of classification.")]
        public bool B0
        {
            get { return b0; }
            set
            {
                b0 = value;
                OnPropertyChanged(nameof(B0));
            }
        }

        /// <summary>
        /// Gets or sets the B1 for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Validity Of Signed Value", Description = "Validity of the signed value.")]
        public bool B1
        {
            get { return b1; }
            set
            {
                b1 = value;
                OnPropertyChanged(nameof(B1));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Needs at least 6 bytes; anything shorter throws an IndexOutOfRangeException. Any bytes
        /// after index 5 are ignored.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            byte[] data = (byte[])newValue;

            // The bytes are assembled big-endian. Shifting data[0] into the top byte brings the
            // sign along, so 0xFF 0xFF 0xFF 0xFE gives -2.
            int sValue = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
            byte classif = data[4];
            // In byte 5, bit 0 carries the classification validity and bit 1 carries the
            // signed-value validity. The other bits are ignored.
            bool btstB0 = (data[5] & 1) > 0;
            bool btstB1 = (data[5] & 2) > 0;

            SignedValue = sValue;
            Classification = classif;
            B0 = btstB0;
            B1 = btstB1;
        }

        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// The value argument is ignored and the six bytes are built from the current properties.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            byte[] databytes = new byte[6];

            // BitConverter returns little-endian bytes on common platforms, so they are copied out
            // in reverse to give the bus's big-endian order.
            byte[] sValueBytes = BitConverter.GetBytes(SignedValue);

            databytes[0] = sValueBytes[3];
            databytes[1] = sValueBytes[2];
            databytes[2] = sValueBytes[1];
            databytes[3] = sValueBytes[0];

            databytes[4] = Classification;

            // Byte 5 starts at 0 in a new array. Bit 0 is set first and then bit 1 added, so both
            // flags set give 3.
            if (B0)
                databytes[5] = 1;
            if (B1)
                databytes[5] += 2;

            return databytes;
        }

        /// <summary>
        /// Undefined type numbers leave the current subtype unchanged.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTSignedValueWithClassificationAndValidityType), typeNumber))
            {
                ValueType = (DPTSignedValueWithClassificationAndValidityType)typeNumber;
            }
        }
        #endregion
    }
}

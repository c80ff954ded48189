/*
 * Packs a 2-byte version value into three integer properties and back. The top five bits of the
 * first byte are MagicNumber, the next five bits across both bytes are VersionNumber, and the low
 * six bits of the second byte are RevisionNumber. DataChanged splits the raw frame that
 * GetReceivedValue passes through unchanged. GetSendData builds a frame from the properties rather
 * than from its argument. Sending clamps each property to its field range and writes the clamped
 * value back.
 */
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;
using System.Collections;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 217.xxx Version
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "217.000 Version", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPTVersionType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTVersion : EIBDataPoint
    {
        private DPTVersionType valueType;
        private int magicNumber;
        private int versionNumber;
        private int revisionNumber;

        #region Constructors
        public DPTVersion()
        {
        }

        public DPTVersion(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPTVersionType.Version;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the data point
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTVersionType ValueType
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
        /// Gets or sets the MagicNumber for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Magic Number", Description = "This field of the version information is used for compatibility checks.")]
        public int MagicNumber
        {
            get { return magicNumber; }
            set
            {
                magicNumber = value;
                OnPropertyChanged(nameof(MagicNumber));
            }
        }

        /// <summary>
        /// Gets or sets the VersionNumber for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Version Number", Description = "Version Number is 'incremented' (i.e. higher number) if a new version has new features.")]
        public int VersionNumber
        {
            get { return versionNumber; }
            set
            {
                versionNumber = value;
                OnPropertyChanged(nameof(VersionNumber));
            }
        }

        /// <summary>
        /// Gets or sets the RevisionNumber for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Revision Number", Description = "Revision Number is 'incremented' (i.e. higher number) because of minor changes without effects on forward and backward functional compatibility between newer and older version.")]
        public int RevisionNumber
        {
            get { return revisionNumber; }
            set
            {
                revisionNumber = value;
                OnPropertyChanged(nameof(RevisionNumber));
            }
        }
        #endregion

        #region Methods
        public override void DataChanged(object newValue)
        {
            byte[] data = (byte[])newValue;

            // The version's high three bits sit in the first byte's low bits, and its low two bits
            // in the second byte's top bits. For {0A 45}, magic is 0x0A >> 3 = 1 and revision is
            // 0x45 & 0x3F = 5. The version is (0x45 >> 6) + ((0x0A & 7) << 2) = 1 + 8 = 9.
            int resMagicNumber = data[0] >> 3;
            int resRevisionNumber = data[1] & 0b00111111;
            int versionNumber = data[1] >> 6;
            versionNumber += ((data[0] & 7) << 2);

            MagicNumber = resMagicNumber;
            VersionNumber = versionNumber;
            RevisionNumber = resRevisionNumber;
        }

        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        public override byte[] GetSendData(object value)
        {
            byte[] sendData = new byte[2];

            // Clamping assigns through the property, so the object itself changes, not just the
            // sent byte. A MagicNumber of 40 is stored back as 31 and its change notification
            // fires.
            if (MagicNumber < 0)
                MagicNumber = 0;

            if (MagicNumber > 31)
                MagicNumber = 31;

            sendData[0] = (byte)(MagicNumber << 3);

            if (RevisionNumber < 0)
                RevisionNumber = 0;

            // The revision fills the six low bits of the second byte, hence the range 0 to 63.
            if (RevisionNumber > 63)
                RevisionNumber = 63;

            sendData[1] = (byte)RevisionNumber;

            if (VersionNumber < 0)
                VersionNumber = 0;

            if (VersionNumber > 31)
                VersionNumber = 31;

            // BitArray index 0 is the least significant bit of the byte. Version bits 0 and 1 go
            // to the second byte's bits 6 and 7, and bits 2 to 4 go to the first byte's bits 0 to
            // 2. Version 9 (01001) adds 0x40 to the second byte and 2 to the first, so magic 1,
            // version 9 and revision 5 give {0A 45}.
            BitArray ba = new BitArray(new byte[] { (byte)VersionNumber });

            if (ba[0])
                sendData[1] += 0b01000000;

            if (ba[1])
                sendData[1] += 0b10000000;

            if (ba[2])
                sendData[0] += 1;

            if (ba[3])
                sendData[0] += 2;

            if (ba[4])
                sendData[0] += 4;

            return sendData;
        }

        public override void SetValueType(int typeNumber)
        {
            // Sub type numbers not defined in DPTVersionType are ignored.
            if (Enum.IsDefined(typeof(DPTVersionType), typeNumber))
            {
                ValueType = (DPTVersionType)typeNumber;
            }
        }
        #endregion
    }
}

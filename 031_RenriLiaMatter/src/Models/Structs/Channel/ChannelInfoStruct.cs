using RenriLia.Matter.Models.Enums.Channel;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    /// <summary>
    /// Channel details as received from a device, with strings defaulting to empty rather than
    /// null.
    /// </summary>
    [Serializable]
    public class ChannelInfoStruct : StructBase
    {
        /// <summary>
        /// Values are the wire attribute ids and must match the ids the device sends.
        /// </summary>
        private enum AttributeId : uint
        {
            MajorNumber = 0,
            MinorNumber = 1,
            Name = 2,
            CallSign = 3,
            AffiliateCallSign = 4,
            Identifier = 5,
            Type = 6
        }

        private UInt16 majorNumber;
        private UInt16 minorNumber;
        private string name = String.Empty;
        private string callSign = String.Empty;
        private string affiliateCallSign = String.Empty;
        private string identifier = String.Empty;
        private ChannelTypeEnum type;

        public ChannelInfoStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ChannelInfoStruct() { }
        public ChannelInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region BOSctrl Internal Logic

        /// <summary>
        /// Falls back to the numbers when no name is set. Major 7 and minor 2 give "7.2".
        /// </summary>
        protected override string Summary => !String.IsNullOrEmpty(Name) ? Name : $"{MajorNumber}.{MinorNumber}";

        #endregion BOSctrl Internal Logic

        #region Matter Variables

        /// <summary>
        /// Indicates the major number of the channel.
        /// </summary>
        /// <remarks>
        /// When Identifier is Location-based, this MajorNumber SHOULD be mapped to the channel’s gridPosition.
        /// </remarks>
        [NodeSetting(DisplayName = "Major Number", ReadOnly = true)]
        public UInt16 MajorNumber
        {
            get { return majorNumber; }
            // Summary is raised too because it can be built from the major number.
            set { majorNumber = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(MajorNumber)); }
        }

        /// <summary>
        /// Indicates the minor number of the channel.
        /// </summary>
        /// <remarks>
        /// Mandatory when ChannelInfoStruct.Identifier field is Location-based. The minor number SHOULD NOT be assigned when ChannelInfoStruct.Identifier is Zone-based. 
        /// When Location-based, this MinorNumber SHOULD be mapped to the osdPosition.
        /// </remarks>
        [NodeSetting(DisplayName = "Minor Number", ReadOnly = true)]
        public UInt16 MinorNumber
        {
            get { return minorNumber; }
            // Summary is raised too because it can be built from the minor number.
            set { minorNumber = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(MinorNumber)); }
        }

        /// <summary>
        /// Indicates the name of the channel.
        /// </summary>
        [NodeSetting(DisplayName = "Name", ReadOnly = true)]
        public string Name
        {
            get { return name; }
            // Summary is raised too because the name takes priority in the summary text.
            set { name = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Indicates the call sign of the channel.
        /// </summary>
        [NodeSetting(DisplayName = "Call Sign", ReadOnly = true)]
        public string CallSign
        {
            get { return callSign; }
            // Not part of Summary, so only this property is raised.
            set { callSign = value; this.OnPropertyChanged(nameof(CallSign)); }
        }

        /// <summary>
        /// Indicates the affiliate call sign of the channel.
        /// </summary>
        [NodeSetting(DisplayName = "Affiliate Call Sign", ReadOnly = true)]
        public string AffiliateCallSign
        {
            get { return affiliateCallSign; }
            set { affiliateCallSign = value; this.OnPropertyChanged(nameof(AffiliateCallSign)); }
        }

        /// <summary>
        /// Indicates the identifier type information for the channel.
        /// </summary>
        [NodeSetting(DisplayName = "Identifier", ReadOnly = true)]
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; this.OnPropertyChanged(nameof(Identifier)); }
        }

        /// <summary>
        /// Indicates the channel type of the channel.
        /// </summary>
        [NodeSetting(DisplayName = "Type", ReadOnly = true)]
        public ChannelTypeEnum Type
        {
            get { return type; }
            set { type = value; this.OnPropertyChanged(nameof(Type)); }
        }
        
        #endregion Matter Variables

        /// <summary>
        /// A null string value is stored as empty, which keeps the rule that string fields are
        /// never null. Numeric values go through Convert and throw if they are out of range.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.MajorNumber:
                    MajorNumber = Convert.ToUInt16(value);
                    break;
                case AttributeId.MinorNumber:
                    MinorNumber = Convert.ToUInt16(value);
                    break;
                case AttributeId.Name:
                    Name = (string?)value ?? String.Empty;
                    break;
                case AttributeId.CallSign:
                    CallSign = (string?)value ?? String.Empty;
                    break;
                case AttributeId.AffiliateCallSign:
                    AffiliateCallSign = (string?)value ?? String.Empty;
                    break;
                case AttributeId.Identifier:
                    Identifier = (string?)value ?? String.Empty;
                    break;
                case AttributeId.Type:
                    // Out-of-range bytes still cast to the enum without any check.
                    Type = (ChannelTypeEnum)Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }  
    }
}

/*
 * Describes a channel lineup: the operator, the lineup's name, a postal code and a lineup type.
 * Values reach the properties through SetAttribute, which maps each numeric id of the private
 * AttributeId enum to one property. Each setter then raises a change notification for its own
 * property. LineupName also supplies the overridden Summary, so its setter notifies Summary as
 * well.
 */
using RenriLia.Matter.Models.Enums.Channel;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class LineupInfoStruct : StructBase
    {
        private enum AttributeId : uint
        {
            OperatorName = 0,
            LineupName = 1,
            PostalCode = 2,
            LineupInfoType = 3
        }

        private LineupInfoTypeEnum lineupInfoType;
        private string operatorName = String.Empty;
        private string lineupName = String.Empty;
        private string postalCode = String.Empty;

        public LineupInfoStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public LineupInfoStruct() { }
        public LineupInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region BOSctrl Internal Logic

        /// <summary>
        /// Summary is just LineupName, so a lineup without a name yields the empty string the field
        /// starts with.
        /// </summary>
        protected override string Summary => LineupName;

        #endregion BOSctrl Internal Logic

        #region Matter Variables

        /// <summary>
        /// Indicates the operator name.
        /// </summary>
        [NodeSetting(DisplayName = "Operator Name", ReadOnly = true)]
        public string OperatorName
        {
            get { return operatorName; }
            set { operatorName = value; this.OnPropertyChanged(nameof(OperatorName)); }
        }

        /// <summary>
        /// Indicates the lineup name.
        /// </summary>
        [NodeSetting(DisplayName = "Lineup Name", ReadOnly = true)]
        public string LineupName
        {
            get { return lineupName; }
            // Summary is notified first because its text comes from this value; without that call,
            // listeners of Summary would not learn of a rename.
            set { lineupName = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(LineupName)); }
        }

        /// <summary>
        /// Indicates the postal code.
        /// </summary>
        [NodeSetting(DisplayName = "Postal Code", ReadOnly = true)]
        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; this.OnPropertyChanged(nameof(PostalCode)); }
        }

        /// <summary>
        /// Indicates the lineup info type.
        /// </summary>
        [NodeSetting(DisplayName = "Lineup Info Type", ReadOnly = true)]
        public LineupInfoTypeEnum LineupInfoType
        {
            get { return lineupInfoType; }
            set { lineupInfoType = value; this.OnPropertyChanged(nameof(LineupInfoType)); }
        }  
        
        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.OperatorName:
                    // A null value becomes String.Empty, so this path never stores null in the
                    // string properties.
                    OperatorName = (string?)value ?? String.Empty;
                    break;
                case AttributeId.LineupName:
                    LineupName = (string?)value ?? String.Empty;
                    break;
                case AttributeId.PostalCode:
                    PostalCode = (string?)value ?? String.Empty;
                    break;
                case AttributeId.LineupInfoType:
                    // The type arrives as a number and is narrowed with Convert.ToByte before the
                    // enum cast. Null gives 0, a value above 255 throws OverflowException, and a
                    // byte with no matching enum member is kept as an unnamed value.
                    LineupInfoType = (LineupInfoTypeEnum)Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }  
    }
}
